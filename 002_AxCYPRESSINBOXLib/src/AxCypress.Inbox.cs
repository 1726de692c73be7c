/*
 * Bridges a COM event source to .NET: each callback from the inbox control is wrapped in a
 * matching event-arguments object and raised on the owning AxCypressInbox, with that control as
 * the sender. Callbacks that return a code let handlers set a field on the arguments object, and
 * the method copies that field back out once the raise call returns. The only state is the parent
 * reference, which every callback uses.
 */
#pragma warning disable 1591

namespace AxCYPRESSINBOXLib {
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    
    
    /// <summary>
    /// ClassInterfaceType.None stops COM from generating a class interface, so COM clients see this
    /// type only through the event interface it implements.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class AxCypressInboxEventMulticaster : CYPRESSINBOXLib._DCypressInboxEvents {
        /// <summary>
        /// Every callback dereferences this reference, so a null parent given to the constructor
        /// surfaces as a NullReferenceException on the first event rather than at construction.
        /// </summary>
        private AxCypressInbox parent;
        public AxCypressInboxEventMulticaster(AxCypressInbox parent) {
            this.parent = parent;
        }
        /// <summary>
        /// Notification only: there is no return channel, so handlers can read the button ID but
        /// cannot send anything back to the control.
        /// </summary>
        public virtual void OnButtonClicked(int lButtonID) {
            _DCypressInboxEvents_OnButtonClickedEvent e = new _DCypressInboxEvents_OnButtonClickedEvent(lButtonID);
            parent.RaiseOnOnButtonClicked(parent, e);
        }
        /// <summary>
        /// The arguments object starts with no return code; the value handed back to COM is
        /// whatever pvRetCode holds after every handler has run, so handlers must set it before
        /// they return.
        /// </summary>
        public virtual void OnRoute(out object pvRetCode) {
            _DCypressInboxEvents_OnRouteEvent e = new _DCypressInboxEvents_OnRouteEvent();
            parent.RaiseOnOnRoute(parent, e);
            pvRetCode = e.pvRetCode;
        }
        public virtual void OnEmail(out object pvRetCode) {
            _DCypressInboxEvents_OnEmailEvent e = new _DCypressInboxEvents_OnEmailEvent();
            parent.RaiseOnOnEmail(parent, e);
            pvRetCode = e.pvRetCode;
        }
        public virtual void OnPrint(out object pvRetCode) {
            _DCypressInboxEvents_OnPrintEvent e = new _DCypressInboxEvents_OnPrintEvent();
            parent.RaiseOnOnPrint(parent, e);
            pvRetCode = e.pvRetCode;
        }
        /// <summary>
        /// lCanCancel goes to handlers as given, and pvlRetCode is read back afterwards, giving
        /// handlers their only way to answer before the change happens.
        /// </summary>
        public virtual void BeforeDocumentChange(string bsDBName, int lDocID, int lCanCancel, out object pvlRetCode) {
            _DCypressInboxEvents_BeforeDocumentChangeEvent e = new _DCypressInboxEvents_BeforeDocumentChangeEvent(bsDBName, lDocID, lCanCancel);
            parent.RaiseOnBeforeDocumentChange(parent, e);
            pvlRetCode = e.pvlRetCode;
        }
        public virtual void AfterDocumentChange(string bsDBName, int lDocID) {
            _DCypressInboxEvents_AfterDocumentChangeEvent e = new _DCypressInboxEvents_AfterDocumentChangeEvent(bsDBName, lDocID);
            parent.RaiseOnAfterDocumentChange(parent, e);
        }
        /// <summary>
        /// Same read-back pattern: handlers see the database name, document ID and stamp type, and
        /// the code they leave in pvlRetCode goes back to the control.
        /// </summary>
        public virtual void OnStampActivate(string bsDBName, int lDocID, int lStampType, out object pvlRetCode) {
            _DCypressInboxEvents_OnStampActivateEvent e = new _DCypressInboxEvents_OnStampActivateEvent(bsDBName, lDocID, lStampType);
            parent.RaiseOnOnStampActivate(parent, e);
            pvlRetCode = e.pvlRetCode;
        }
        public virtual void AfterPageChange(string bsDBName, int lDocID, int lPageNum) {
            _DCypressInboxEvents_AfterPageChangeEvent e = new _DCypressInboxEvents_AfterPageChangeEvent(bsDBName, lDocID, lPageNum);
            parent.RaiseOnAfterPageChange(parent, e);
        }
        public virtual void OnFax(out object pvlRetCode) {
            _DCypressInboxEvents_OnFaxEvent e = new _DCypressInboxEvents_OnFaxEvent();
            parent.RaiseOnOnFax(parent, e);
            pvlRetCode = e.pvlRetCode;
        }
        /// <summary>
        /// Forwards the selection type, database name and document ID unchanged; nothing comes back
        /// from handlers.
        /// </summary>
        public virtual void OnSelectionChanged(int lCurrSelType, string bsDBName, int lDocID) {
            _DCypressInboxEvents_OnSelectionChangedEvent e = new _DCypressInboxEvents_OnSelectionChangedEvent(lCurrSelType, bsDBName, lDocID);
            parent.RaiseOnOnSelectionChanged(parent, e);
        }
        public virtual void OnInactiveStampDblClicked(int lStampType, out object pvRetCode) {
            _DCypressInboxEvents_OnInactiveStampDblClickedEvent e = new _DCypressInboxEvents_OnInactiveStampDblClickedEvent(lStampType);
            parent.RaiseOnOnInactiveStampDblClicked(parent, e);
            pvRetCode = e.pvRetCode;
        }
        public virtual void OnStampAllowed(int lStampAllowed) {
            _DCypressInboxEvents_OnStampAllowedEvent e = new _DCypressInboxEvents_OnStampAllowedEvent(lStampAllowed);
            parent.RaiseOnOnStampAllowed(parent, e);
        }
        /// <summary>
        /// Unlike the out-style callbacks, the incoming pvlRetCode seeds the arguments object, so
        /// handlers see the control's value and may change it; the final value is written back
        /// through the ref parameter.
        /// </summary>
        public virtual void RequestActivatingStamp(int lStampType, ref object pvlRetCode) {
            _DCypressInboxEvents_RequestActivatingStampEvent e = new _DCypressInboxEvents_RequestActivatingStampEvent(lStampType, pvlRetCode);
            parent.RaiseOnRequestActivatingStamp(parent, e);
            pvlRetCode = e.pvlRetCode;
        }
        /// <summary>
        /// Same ref round-trip as RequestActivatingStamp: a handler that leaves pvlRetCode alone
        /// returns the control's original value.
        /// </summary>
        public virtual void OnInactiveStampClicked(int lStampType, ref object pvlRetCode) {
            _DCypressInboxEvents_OnInactiveStampClickedEvent e = new _DCypressInboxEvents_OnInactiveStampClickedEvent(lStampType, pvlRetCode);
            parent.RaiseOnOnInactiveStampClicked(parent, e);
            pvlRetCode = e.pvlRetCode;
        }
        /// <summary>
        /// Passes the new view type to handlers; no result flows back to the control.
        /// </summary>
        public virtual void AfterTicketViewChange(int lViewType) {
            _DCypressInboxEvents_AfterTicketViewChangeEvent e = new _DCypressInboxEvents_AfterTicketViewChangeEvent(lViewType);
            parent.RaiseOnAfterTicketViewChange(parent, e);
        }
    }
}
#pragma warning restore 1591
