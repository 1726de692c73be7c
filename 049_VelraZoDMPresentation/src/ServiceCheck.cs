/*
 * Decides whether an A/P invoice may be opened in the invoice editor for a document and, when the
 * user agrees, links the document to that invoice. The constructor seeds a DocStateWithInvoice
 * with the named files. Initialize must then run to fill its invoice-state and security flags,
 * because CanLaunchAP bases every decision on those flags. User prompts, security denials and
 * failures are reported through events rather than thrown, and both methods return false on
 * failure. A small event-args class carries a permission item together with a cancel flag.
 */
using System;
using VelraZo.DMBusiness;
using Interop.Sage.Business.STO.RulesBasedRouting;
using Sage.Data.AOF;
using Sage.Data.CRE;
using VelraZo.DMCommon;
using VelraZo.DMServiceManager;
using VelraZo.DMItems;
using Sage.Windows.Forms.Controls;

namespace VelraZo.DMPresentation
{
    public class APLaunchConditions
    {
		#region Private Data Members
		VelraZo.DMBusiness.APDocument _apDoc;
		/// <summary>
		/// Initialize fills this state and CanLaunchAP reads it and updates its link flags. Callers
		/// see it through DocState.
		/// </summary>
		DocStateWithInvoice _docState;
		#endregion //Private Data Members

		#region Public Events

		/// <summary>
		/// Handlers answer through the out parameters. With several subscribers, the values left by
		/// the last handler invoked are the ones returned.
		/// </summary>
		public delegate void PromptToLinkDelegate(string vendorId, string InvoiceId, bool PromptToEdit, out bool Link, out bool EditInvoice);
		public event PromptToLinkDelegate PromptToLink;
        public delegate void InvoiceAlreadyLinkedMsgDelegate(string vendorId, string InvoiceId);
        public event InvoiceAlreadyLinkedMsgDelegate InvoiceAlreadyLinkedMsg;

        public delegate void CreateSecurityErrorDelegate();
        public event CreateSecurityErrorDelegate CreateSecurityError;

        public delegate void EditSecurityErrorDelegate();
        public event EditSecurityErrorDelegate EditSecurityError;

        public delegate void LinkSecurityErrorDelegate(string sVendorID, string sInvoiceNum);
        public event LinkSecurityErrorDelegate LinkSecurityError;

        public delegate void DataNeedsUpgradingDelegate();
        public event DataNeedsUpgradingDelegate DataNeedsUpgrading;

        public delegate void UnknownExceptionDelegate(string message, string stacktrace);
        public event UnknownExceptionDelegate UnknownException;

        #endregion //Public Events
        #region Public properties
        public DocStateWithInvoice DocState 
        { 
            get
            {
                return _docState;
            }
        } 

        #endregion //Public properties

        #region Constructor

        public APLaunchConditions(VelraZo.DMBusiness.APDocument apDoc, string newNamedFile, string historyNamedFile)
        {
            this._apDoc = apDoc;
            this._docState = new DocStateWithInvoice();
            _docState.NewNamedFile = newNamedFile;
            _docState.HistoryNamedFile = historyNamedFile;
        }

        #endregion //Constructor

        #region Public Methods

        /// <summary>
        /// Returns false when the named-file dialog is cancelled, when data needs upgrading, or on
        /// any other exception. Each failure except the cancel first raises its event.
        /// </summary>
        public bool Initialize(string vendorId, string InvoiceId)
        {
            bool retVal = true;
            try
            {
                VelraZo.DMCommon.APDMSecurity _security = new VelraZo.DMCommon.APDMSecurity();
                VelraZo.DMBusiness.APEntityHelper entityHelper = new VelraZo.DMBusiness.APEntityHelper(vendorId, InvoiceId, _docState.NewNamedFile, _docState.HistoryNamedFile, false);
                Sage.Business.CRE.Entities.PayableInvoices.InvoiceTable.StateType apInvoiceState = entityHelper.GetAPInvoiceState();

                #region Prompt to set Named File
                // Cancelling the named-file prompt stops here, so this call sets none of the
                // invoice-state or rights flags.
                if (entityHelper.NamedFileDialogCancel == true )
                {
                    retVal = false;
                    return retVal;
                }
                // Copies the named files back from the helper, so a later link in CanLaunchAP uses
                // the helper's values instead of the constructor's.
                _docState.NewNamedFile = entityHelper.NewNamedFile;
                _docState.HistoryNamedFile = entityHelper.HistoryNamedFile;
                #endregion

                _docState.IsNewInvoice = (apInvoiceState == Sage.Business.CRE.Entities.PayableInvoices.InvoiceTable.StateType.NewInvoice);
                // Three states count as pending: plain pending, pending that requires approval,
                // and pending duplicate. CanLaunchAP uses this flag to decide whether an invoice
                // may be edited.
                _docState.IsPendingInvoice = (apInvoiceState == Sage.Business.CRE.Entities.PayableInvoices.InvoiceTable.StateType.PendingInvoice || apInvoiceState == Sage.Business.CRE.Entities.PayableInvoices.InvoiceTable.StateType.PendingInvoiceRequiresApproval || apInvoiceState == Sage.Business.CRE.Entities.PayableInvoices.InvoiceTable.StateType.PendingInvoiceDuplicate);
                // Without a loaded document, the linked flag keeps whatever value it already had.
                if (_apDoc.Document != null)
                    _docState.IsInvoiceLinked = _apDoc.Document.Linked;
                _docState.HasCreateRights = _security.HasCreatePendingClearance;
                _docState.HasEditRights = _security.HasEditPendingClearance;

                // Set A/P specific state variables
                _docState.HasLinkRights = _security.HasTaskLinkClearance;

            }
            catch (DMUpgradeDataException)
            {
                FireDataNeedsUpgrading();
                retVal = false;
            }
            catch (Exception ex)
            {
                string messageText = string.Empty;
                // The inner exception's message is preferred when present, while the stack trace
                // always comes from the outer exception.
                if (ex.InnerException != null)
                {
                    messageText = ex.InnerException.Message;
                }
                else
                {
                    messageText = ex.Message;
                }
                FireUnknownException(messageText, ex.StackTrace);
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// CanLaunchAP determines whether the AP Invoice Editor should be launched
        /// </summary>
        /// <param name="vendorId">The vendor id used in the Invoice editor</param>
        /// <param name="InvoiceId">The invoice id used in the Invoice editor</param>
        /// <returns></returns>
        public bool CanLaunchAP(string vendorId, string InvoiceId)
        {
            // Checks run in a fixed order. A new invoice needs create rights. An already linked
            // invoice opens only if it is pending and the user has edit rights; otherwise an
            // already-linked message is raised. An unlinked invoice needs link rights, and then
            // the user is asked whether to link.
            bool retVal = false;
            try
            {
                if (_docState.IsNewInvoice)
                {
                    if (_docState.HasCreateRights)
                    {
                        retVal = true;
                    }
                    else
                    {
                        FireCreateSecurityError();
                        retVal = false;
                    }

                }
                else if (_docState.IsInvoiceLinked)
                {
                    if (_docState.IsPendingInvoice)
                    {
                        if (_docState.HasEditRights)
                        {
                            retVal = true;
                        }
                        else
                        {
                            FireEditSecurityError();
                            retVal = false;
                        }
                    }
                    else
                    {
                        FireInvoiceAlreadyLinkedMsg(vendorId, InvoiceId);
                        retVal = false;
                    }
                }
                else if (_docState.HasLinkRights)
                {
                    // Editing is offered only when it can actually happen afterwards. A pending
                    // invoice with edit rights gives true, while a non-pending invoice gives
                    // false.
                    bool promptToEdit = _docState.HasEditRights && _docState.IsPendingInvoice;
                    bool editInvoice = false;
                    bool Link = FirePromptToLink(vendorId, InvoiceId, promptToEdit, out editInvoice);


                    // Link is false when no handler is subscribed, so in that case the method
                    // returns false without linking.
                    if (Link)
                    {

                        // The link flags change only when there is a document to link, but the
                        // result below is decided either way.
                        if (_apDoc != null && _apDoc.Document != null)
                        {
                            _apDoc.Link(vendorId, InvoiceId, _docState.NewNamedFile, _docState.HistoryNamedFile);
                            _docState.IsInvoiceNewlyLinked = true;
                            _docState.IsInvoiceLinked = true;
                        }
                        // Example: a pending invoice, edit rights, and a user who agrees both to
                        // link and to edit gives true. Declining the edit leaves the document
                        // linked but returns false.
                        if (_docState.IsPendingInvoice)
                        {
                            if (_docState.HasEditRights && editInvoice != false)
                            {
                                retVal = true;
                            }
                            else
                            {
                                retVal = false;
                            }
                        }
                        else
                        {
                            // A non-pending invoice is linked but never opened. The extra flag
                            // records that the link was made to a non-pending invoice.
                            retVal = false;
                            _docState.IsInvoiceNewlyLinkedWithRealInvoice = true;
                        }
                    }
                    else
                    {
                        retVal = false;
                    }
                }
                else
                {
                    FireLinkSecurityError(vendorId, InvoiceId);
                    retVal = false;
                }
            }
            catch (DMUpgradeDataException)
            {
                FireDataNeedsUpgrading();
                retVal = false;
            }
            catch (Exception e)
            {
                // Unlike Initialize, only the outer exception's message is reported here.
                FireUnknownException(e.Message, e.StackTrace);
                retVal = false;
            }


            return retVal;
        }

        #endregion //Public Methods



        #region Private methods

		/// <summary>
		/// With no subscriber both outputs stay false, so linking is treated as declined and no
		/// edit is requested.
		/// </summary>
		private bool FirePromptToLink(string vendorId, string InvoiceId, bool promptToEdit, out bool editInvoice)
		{
			bool link = false;
			editInvoice = false;
			if (PromptToLink != null)
				PromptToLink(vendorId, InvoiceId, promptToEdit, out link, out editInvoice);
			return link;
		}
        /// <summary>
        /// Each Fire helper raises its event only when someone has subscribed; with no handler the
        /// notice is silently dropped.
        /// </summary>
        private void FireInvoiceAlreadyLinkedMsg(string vendorId, string InvoiceId)
        {
            if (InvoiceAlreadyLinkedMsg != null)
                InvoiceAlreadyLinkedMsg(vendorId, InvoiceId);
        }
        private void FireCreateSecurityError()
        {
            if (CreateSecurityError != null)
                CreateSecurityError();
        }
        private void FireEditSecurityError()
        {
            if (EditSecurityError != null)
                EditSecurityError();
        }
        private void FireLinkSecurityError(string sVendorID, string sInvoiceNum)
        {
            if (LinkSecurityError != null)
                LinkSecurityError(sVendorID, sInvoiceNum);
        }
        private void FireDataNeedsUpgrading()
        {
            if (DataNeedsUpgrading != null)
                DataNeedsUpgrading();
        }
        private void FireUnknownException(string message, string stacktrace)
        {
            if (UnknownException != null)
                UnknownException(message, stacktrace);
        }
        #endregion 
    }


    /// <summary>
    /// Hands a permission item to handlers together with a Cancel flag that they can set. Both
    /// values can be replaced after construction.
    /// </summary>
    public class OnPermCheckEventArgs : EventArgs
    {
        private PermissionItem _permItem;

        private bool _cancel; // default is false

        public OnPermCheckEventArgs(PermissionItem permItem, bool cancel)
        {
            _permItem = permItem;
            _cancel = cancel;
        }

        public bool Cancel
        {
            get
            {
                return _cancel;
            }

            set
            {
                _cancel = value;
            }
        }
        public PermissionItem PermissionItem
        {
            get
            {
                return _permItem;
            }

            set
            {
                _permItem = value;
            }
        }

    }
}
