using System;

using System.Windows.Forms;
using Sage.Diagnostics;
using VelraZo.DMBusiness;
using VelraZo.DMIndex;
using Forms = System.Windows.Forms;
using VelraZo.DMItemLists;
using VelraZo.DMCommon;
using VelraZo.DMServiceManager;
using VelraZo.CypressUIAdapters;
using VelraZo.DMPresentation.Utils;
using System.Drawing;

namespace VelraZo.DMPresentation
{
    /// <summary>
    /// This abstract base class provides basic functionality for any 
    /// index controls.
    /// </summary>
    public abstract class IndexControlBase : IIndexControl, IDisposable
    {
        #region private member variables

        private IndexDataReader _indexDataReader;
        private Control _control;
        private Index _indexRef;
        private DocumentManager _documentManager;
        private DMIndexesCollection _paramIndexes;
        private ToolTip _controlToolTip;

        #endregion

        #region abstract property

        /// <summary>
        /// Each type of control implementing this abstract class needs to provide specific 
        /// implementation for this property.
        /// </summary>
        public abstract string Value { get;set;}

        /// <summary>
        /// Each type of control implementing this abstract class needs to provide specific 
        /// implementation for this property.
        /// </summary>
        public abstract object CypressValue { get; }

        /// <summary>
        /// Indicates whether the control allows the document to be marked as dirty, i.e. _bAllowDocumentDirty
        /// is set to true
        /// </summary>
        private bool _bAllowDocumentDirty = true;
        #endregion

        #region Constructors

        // Default constructor to be not used
        private IndexControlBase()
        {
        }

        /// <summary>
        /// Contructor that sets the index and the data manager.
        /// </summary>
        /// <param name="index">Index represented by the control.</param>
        /// <param name="dm">Data manager specified for the control.</param>
        protected IndexControlBase(Index index, DocumentManager dm)
        {
            // Only dm is checked here. A null index is passed straight on to IndexDataReader, so
            // derived classes that need it must check it themselves.
            ArgumentValidator.ValidateNonNullReference(dm, "dm", "IndexControlBase.IndexControlBase");
            _indexRef = index;
            _documentManager = dm;
            // The reader is bound to the document that is active at construction time. If the
            // active document changes afterwards, the reader still holds the earlier one, while
            // ActiveDocument follows the manager.
            _indexDataReader = new IndexDataReader(index, dm.ServiceManager, dm.ActiveDocument);
        }

        #endregion

        #region protected properties

        /// <summary>
        /// Provides access to the current active document in the data manager
        /// </summary>
        protected DMDocument ActiveDocument
        {
            get
            {
                return _documentManager.ActiveDocument;
            }
        }

         /// <summary>
        /// Sets the active document as dirty, if necessary
        /// </summary>
        protected void SetActiveDocumentDirty()
        {
            // Both conditions must hold. With no active document this does nothing, and
            // AllowDocumentDirty = false suppresses the dirty mark for this control only.
            if (ActiveDocument != null && AllowDocumentDirty)
            {
                ActiveDocument.IsDirty = true;
            }
        }

        /// <summary>
        /// Sets the active document as dirty
        /// </summary>
        internal void OnSetActiveDocumentDirty(object sender, EventArgs args)
        {
            SetActiveDocumentDirty();
        }

        /// <summary>
        /// Provides access to index data reader managed by this class
        /// </summary>
        protected IndexDataReader IndexDataReader
        {
            get
            {
                return _indexDataReader;
            }
        }

         /// <summary>
        /// Provides access to the tooltip handler for this class
        /// </summary>
        protected ToolTip ControlToolTip
        {
            get
            {
                // The tooltip is created on first hover, so controls that are never hovered own no
                // ToolTip. Dispose checks for null for the same reason.
                if (_controlToolTip == null)
                {
                    _controlToolTip = new ToolTip();
                    _controlToolTip.InitialDelay = 200;
                }

                return _controlToolTip;
            }

        }

        /// <summary>
        /// Provides access to the Document Manager in this class
        /// </summary>
        protected DocumentManager DocumentManager
        {
            get
            {
                return _documentManager;
            }
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Provide the control that is associated with this form.
        /// </summary>
        public virtual Control InnerControl
        {
            get
            {
                return _control;
            }
            set
            {
                _control = value;
            }
        }

        /// <summary>
        /// Used to get/set whether this particular IndexControl
        /// should mark the current document as being changed (dirty)
        /// </summary>
        public virtual bool AllowDocumentDirty
        {
            get
            {
                return _bAllowDocumentDirty;
            }
            set
            {
                _bAllowDocumentDirty = value;
            }
        }

        /// <summary>
        /// Provided for the layout purpose.
        /// </summary>
        public virtual Point Location
        {
            get
            {
                return _control.Location;
            }
            set
            {
                _control.Location = value;
            }
        }

        /// <summary>
        /// Provide the index that this control is associated to.
        /// </summary>
        public Index IndexRef
        {
            get
            {
                return _indexRef;
            }
        }
       
        /// <summary>
        /// Provided for the layout purpose.
        /// </summary>
        public virtual Size Size
        {
            get
            {
                return _control.Size;
            }
            set
            {
                _control.Size = value;
            }
        }

        /// <summary>
        /// If the control has any parameter indexes associated with it then this property
        /// would be able to pass in that so that additional restricted settings could be 
        /// obtained.
        /// </summary>
        public DMIndexesCollection ParameterIndexes
        {
            get { return _paramIndexes; }
            set { _paramIndexes = value; }
        }


        #endregion

        /// <summary>
        /// Event that is provided for marking client handlers that is registered to
        /// this custom ontrol.  Any change in the internal visual implementation of 
        /// this control should fire this event.
        /// </summary>
        public event EventHandler<IndexChangeEventArgs> IndexChangeEvent;
        

        /// <summary>
        /// Any subclass of this abstract class should use this to set the 
        /// reference of the instance variable to the real custom index
        /// control.  
        /// </summary>
        /// <param name="ctl">Custom index control represented by this abstract class.</param>
        protected void SetInnerControl(Control ctl)
        {
            // The order matters here. _control must be set before defaults are loaded, because the
            // derived Value setter writes through InnerControl. Events are registered last, so
            // that loading the default does not trigger LostFocus handling.
            _control = ctl;
            SetControlValueFromDefault();
            RegisterEvents();
        }

        /// <summary>
        /// Invokes the IndexChangeEvent
        /// </summary>
        /// <param name="value">Value of the index</param>
        protected void RaiseOnIndexChangeEvent( object value)
        {
            // Nothing is raised when no handler is subscribed. The value is passed through as
            // given, so it may be null.
            if (IndexChangeEvent != null)
            {
                IndexChangeEventArgs eventArgs = new IndexChangeEventArgs();
                eventArgs.IndexRef = this.IndexRef;
                eventArgs.IndexValue = value;
                IndexChangeEvent(this, eventArgs);
            }
        }

        /// <summary>
        /// Handles the low level event registration.
        /// </summary>
        private void RegisterEvents()
        {
            _control.LostFocus += new EventHandler(LostFocusHandler);
            _control.MouseHover += new EventHandler(OnMouseHover);
        }

        /// <summary>
        /// Handles the low level event unregistration.
        /// </summary>
        private void UnregisterEvents()
        {
            if (_control != null)
            {
                // A new delegate built from the same instance method compares equal to the one
                // that was added, so this does remove the earlier subscription.
                _control.LostFocus -= new EventHandler(LostFocusHandler);
                _control.MouseHover -= new EventHandler(OnMouseHover);
            }
        }

        /// <summary>
        /// Handles the low level event unregistration.
        /// </summary>
        protected void UnregisterEvents2()
        {
            this.UnregisterEvents();
        }

        /// <summary>
        /// Method to handle mouse hover events.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event args.</param>
        private void OnMouseHover(object sender, EventArgs e)
        {
            // The tooltip shows the trimmed text. An empty field gets an empty tooltip.
            ControlToolTip.SetToolTip(this.InnerControl, InnerControl.Text.Trim());
        }

        /// <summary>
        /// Focus event handler which will save out the value.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="args">Event arguments.</param>
        private void LostFocusHandler(object sender, EventArgs args)
        {
            OnFocusChangeEvent();
        }

        /// <summary>
        /// Ask the derived controls to override this method so they could put their own Focus change event.
        /// <remarks>
        /// The default behavior of this event handling is to set document index value from the control.
        /// </remarks>
        /// </summary>
        protected virtual void OnFocusChangeEvent()
        {
            // Passing false marks the write as a user change, unlike the default load, which
            // passes true.
            SetDocIndexValueFromControl(false);
        }

        /// <summary>
        /// Sets the document index value from the control.
        /// </summary>
        private void SetDocIndexValueFromControl(bool setFromDefault)
        {
            try
            {
                // If _documentManager.ActiveDocument is null, then no need to set active index value
                if (ActiveDocument != null && CypressValue != null )
                {
                    // While the document collection is switching documents, the title index is not
                    // written. This keeps a losing-focus title field from writing into the wrong
                    // document.
                    if(DocumentManager.Documents.IsDocumentChanging && IndexRef.Id == "TS_DM_Title")
                        return;

                    // CypressValue is read again here and in the event args. Derived getters parse
                    // the control text on each read, so the value is taken from the current text
                    // each time.
                    ActiveDocument.SetIndexValue(IndexRef.Id, CypressValue, !setFromDefault);

                    if (IndexChangeEvent != null)
                    {
                        IndexChangeEventArgs eventArgs = new IndexChangeEventArgs();
                        eventArgs.IndexRef = this.IndexRef;
                        eventArgs.IndexValue = CypressValue;
                        IndexChangeEvent(this, eventArgs);
                    }
                }
            }
            // If SetOfflineValue fails for certain invalid index values
            catch (DMCypressAdapterException ex)
            {
                // Adapter rejections of a value are shown to the user rather than thrown. In that
                // case no change event is raised.
                CommonUIFunctions.ShowMessageOnCypressAdapterException(null, ex.Message);
            }
        }

        /// <summary>
        /// Sets the control value from the document index value.
        /// </summary>
        private void SetControlValueFromDefault()
        {
            // If _documentManager.ActiveDocument is null, then no need to set control value to default
            if (ActiveDocument != null)
            {
                // If there is a document
                object value = ActiveDocument.GetIndexValue(IndexRef.Id);
                if (value != null)
                {
                    // A string is used as-is. Any other type is formatted in the current thread
                    // culture, so that it round-trips through a culture-aware Value setter.
                    string str = value as string;
                    if (str != null)
                    {
                        Value = str;
                    }
                    else
                    {
                        Value = Convert.ToString(value, System.Threading.Thread.CurrentThread.CurrentCulture);
                    }
                }
                else if (!ActiveDocument.IsClassified)
                {
                   
                    //Populate documentmanager with configuration Mediator.
                    DocumentManager.ServiceManager.ServiceState.AddOrUpdateValue("ConfigurationMediator", DocumentManager.Settings, ServiceStateScope.Global);
                    // Try to see if there is a default value
                    string defaultIndexValue = IndexDataReader.GetDefaultIndexValue();
                    if (null != defaultIndexValue)
                    {
                        Value = defaultIndexValue;
                    }
                    // The default is written back even when there is no default value, so the
                    // document receives whatever the control currently parses to. Passing true
                    // flags this as not being a user change.
                    SetDocIndexValueFromControl(true);
                }
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Implements IDisposable interface.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Handles the disposing of the internal objects.
        /// </summary>
        /// <param name="disposing">Indicates if the internal object's resources should be released (true) or not (false) </param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Events are unhooked before the control is disposed, so that a LostFocus raised
                // during disposal cannot reach a half-disposed instance.
                UnregisterEvents();
                if (_controlToolTip != null)
                {
                    _controlToolTip.RemoveAll();
                    _controlToolTip.Dispose();
                    _controlToolTip = null;
                }
                if (_control != null)
                {
                    _control.Dispose();
                    _control = null;
                }
            }
        }

        #endregion
    }
}
