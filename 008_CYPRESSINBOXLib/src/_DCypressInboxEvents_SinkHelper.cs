/*
 * Receives events through the _DCypressInboxEvents interface and passes each one to the public
 * delegate field of matching type, doing nothing when that field is null. Because of
 * ClassInterfaceType.None, COM clients reach the class only through that interface. Whoever
 * creates the helper chooses the handlers by assigning the fields directly, and it holds no state
 * beyond them. Methods with out parameters set null before calling the handler, so a value always
 * comes back; methods with ref parameters return the caller's value unchanged when no handler is
 * set.
 */
namespace CYPRESSINBOXLib {
    using System.Runtime.InteropServices;
    using System;
    
    
    /// <summary>
    /// Event sink helper for _DCypressInboxEvents
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _DCypressInboxEvents_SinkHelper : _DCypressInboxEvents {
        
        /// <summary>
        /// Each handler is a plain public field, not an event, so assigning one replaces the
        /// handler that was there. If a combined multicast delegate is stored, every target runs,
        /// and an out or ref value comes from the last target to assign it.
        /// </summary>
        public _DCypressInboxEvents_OnButtonClickedEventHandler m_OnButtonClickedDelegate;
        
        public _DCypressInboxEvents_OnRouteEventHandler m_OnRouteDelegate;
        
        public _DCypressInboxEvents_OnEmailEventHandler m_OnEmailDelegate;
        
        public _DCypressInboxEvents_OnPrintEventHandler m_OnPrintDelegate;
        
        public _DCypressInboxEvents_BeforeDocumentChangeEventHandler m_BeforeDocumentChangeDelegate;
        
        public _DCypressInboxEvents_AfterDocumentChangeEventHandler m_AfterDocumentChangeDelegate;
        
        public _DCypressInboxEvents_OnStampActivateEventHandler m_OnStampActivateDelegate;
        
        public _DCypressInboxEvents_AfterPageChangeEventHandler m_AfterPageChangeDelegate;
        
        public _DCypressInboxEvents_OnFaxEventHandler m_OnFaxDelegate;
        
        public _DCypressInboxEvents_OnSelectionChangedEventHandler m_OnSelectionChangedDelegate;
        
        public _DCypressInboxEvents_OnInactiveStampDblClickedEventHandler m_OnInactiveStampDblClickedDelegate;
        
        public _DCypressInboxEvents_OnStampAllowedEventHandler m_OnStampAllowedDelegate;
        
        public _DCypressInboxEvents_RequestActivatingStampEventHandler m_RequestActivatingStampDelegate;
        
        public _DCypressInboxEvents_OnInactiveStampClickedEventHandler m_OnInactiveStampClickedDelegate;
        
        public _DCypressInboxEvents_AfterTicketViewChangeEventHandler m_AfterTicketViewChangeDelegate;
        
        /// <summary>
        /// Set to 0 by the constructor; nothing else in this class reads or changes it.
        /// </summary>
        public int m_dwCookie;
        
        public void OnButtonClicked(System.Int32 a) {
            // A null field means no handler is attached, and the event is dropped without error.
            if ((this.m_OnButtonClickedDelegate != null)) {
                this.m_OnButtonClickedDelegate(a);
            }
        }
        
        /// <summary>
        /// a is out, as the event interface declares it: the handler never sees an incoming value,
        /// and whatever it assigns is returned. With no handler, a goes back as null.
        /// </summary>
        public void OnRoute(out object a) {
            a = null;
            if ((this.m_OnRouteDelegate != null)) {
                this.m_OnRouteDelegate(out a);
            }
        }
        
        /// <summary>
        /// Follows the same out pattern as OnRoute: a is null unless the handler assigns it.
        /// </summary>
        public void OnEmail(out object a) {
            a = null;
            if ((this.m_OnEmailDelegate != null)) {
                this.m_OnEmailDelegate(out a);
            }
        }
        
        public void OnPrint(out object a) {
            a = null;
            if ((this.m_OnPrintDelegate != null)) {
                this.m_OnPrintDelegate(out a);
            }
        }
        
        /// <summary>
        /// a, b and c are passed to the handler only as inputs; d is the handler's one result, and
        /// it stays null when no handler is set.
        /// </summary>
        public void BeforeDocumentChange(string a, System.Int32 b, System.Int32 c, out object d) {
            d = null;
            if ((this.m_BeforeDocumentChangeDelegate != null)) {
                this.m_BeforeDocumentChangeDelegate(a, b, c, out d);
            }
        }
        
        public void AfterDocumentChange(string a, System.Int32 b) {
            if ((this.m_AfterDocumentChangeDelegate != null)) {
                this.m_AfterDocumentChangeDelegate(a, b);
            }
        }
        
        /// <summary>
        /// Works like BeforeDocumentChange: the first three arguments go to the handler unchanged,
        /// and d is null unless a handler sets it.
        /// </summary>
        public void OnStampActivate(string a, System.Int32 b, System.Int32 c, out object d) {
            d = null;
            if ((this.m_OnStampActivateDelegate != null)) {
                this.m_OnStampActivateDelegate(a, b, c, out d);
            }
        }
        
        public void AfterPageChange(string a, System.Int32 b, System.Int32 c) {
            if ((this.m_AfterPageChangeDelegate != null)) {
                this.m_AfterPageChangeDelegate(a, b, c);
            }
        }
        
        public void OnFax(out object a) {
            a = null;
            if ((this.m_OnFaxDelegate != null)) {
                this.m_OnFaxDelegate(out a);
            }
        }
        
        public void OnSelectionChanged(System.Int32 a, string b, System.Int32 c) {
            if ((this.m_OnSelectionChangedDelegate != null)) {
                this.m_OnSelectionChangedDelegate(a, b, c);
            }
        }
        
        /// <summary>
        /// b starts as null and is replaced only by a handler's assignment, so the caller gets null
        /// back when no handler is set.
        /// </summary>
        public void OnInactiveStampDblClicked(System.Int32 a, out object b) {
            b = null;
            if ((this.m_OnInactiveStampDblClickedDelegate != null)) {
                this.m_OnInactiveStampDblClickedDelegate(a, out b);
            }
        }
        
        public void OnStampAllowed(System.Int32 a) {
            if ((this.m_OnStampAllowedDelegate != null)) {
                this.m_OnStampAllowedDelegate(a);
            }
        }
        
        /// <summary>
        /// b is ref, not out: the handler sees the caller's incoming value and may replace it, and
        /// with no handler that value goes back unchanged.
        /// </summary>
        public void RequestActivatingStamp(System.Int32 a, ref object b) {
            if ((this.m_RequestActivatingStampDelegate != null)) {
                this.m_RequestActivatingStampDelegate(a, ref b);
            }
        }
        
        /// <summary>
        /// Same ref rule as RequestActivatingStamp: b keeps the caller's value unless a handler
        /// assigns a new one.
        /// </summary>
        public void OnInactiveStampClicked(System.Int32 a, ref object b) {
            if ((this.m_OnInactiveStampClickedDelegate != null)) {
                this.m_OnInactiveStampClickedDelegate(a, ref b);
            }
        }

        public void AfterTicketViewChange(System.Int32 a)
        {
            // Uses the same null check as the other methods, here without the this prefix.
            if ((m_AfterTicketViewChangeDelegate != null))
            {
                this.m_AfterTicketViewChangeDelegate(a);
            }
        }

        /// <summary>
        /// Internal, so only code in this assembly can create the helper. The explicit null and
        /// zero assignments give the same values the fields would hold by default.
        /// </summary>
        internal _DCypressInboxEvents_SinkHelper() {
            this.m_dwCookie = 0;
            this.m_OnButtonClickedDelegate = null;
            this.m_OnRouteDelegate = null;
            this.m_OnEmailDelegate = null;
            this.m_OnPrintDelegate = null;
            this.m_BeforeDocumentChangeDelegate = null;
            this.m_AfterDocumentChangeDelegate = null;
            this.m_OnStampActivateDelegate = null;
            this.m_AfterPageChangeDelegate = null;
            this.m_OnFaxDelegate = null;
            this.m_OnSelectionChangedDelegate = null;
            this.m_OnInactiveStampDblClickedDelegate = null;
            this.m_OnStampAllowedDelegate = null;
            this.m_RequestActivatingStampDelegate = null;
            this.m_OnInactiveStampClickedDelegate = null;
            this.m_AfterTicketViewChangeDelegate = null;
        }
    }
}
