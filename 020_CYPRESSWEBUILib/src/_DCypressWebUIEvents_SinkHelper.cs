/*
 * Receives the events of a COM component through the _DCypressWebUIEvents interface and passes
 * each one on to a .NET delegate. Each event method reads its matching public delegate field and
 * calls it only when a delegate is attached, so events with no handler do nothing. Values go back
 * to the component through out and ref parameters. Out parameters start at null, while ref
 * parameters keep the component's value unless a handler changes it. The constructor is internal
 * and leaves every delegate null and m_dwCookie at zero, so code in the same assembly has to fill
 * the fields.
 */
namespace CYPRESSWEBUILib {
    
    
    /// <summary>
    /// FHidden marks the type as hidden in type library views. ClassInterfaceType.None stops a
    /// class interface from being made for COM, so COM callers reach the object only through the
    /// event interface it implements.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class _DCypressWebUIEvents_SinkHelper : _DCypressWebUIEvents {
        
        /// <summary>
        /// Each delegate field is public so the owner can assign or combine handlers. While a field
        /// is null, its event method returns without doing anything.
        /// </summary>
        public _DCypressWebUIEvents_ReadyStateChangeEventHandler m_ReadyStateChangeDelegate;
        
        public _DCypressWebUIEvents_OnButtonClickedEventHandler m_OnButtonClickedDelegate;
        
        public _DCypressWebUIEvents_OnRouteEventHandler m_OnRouteDelegate;
        
        public _DCypressWebUIEvents_OnEmailEventHandler m_OnEmailDelegate;
        
        public _DCypressWebUIEvents_OnPrintEventHandler m_OnPrintDelegate;
        
        public _DCypressWebUIEvents_BeforeDocumentChangeEventHandler m_BeforeDocumentChangeDelegate;
        
        public _DCypressWebUIEvents_AfterDocumentChangeEventHandler m_AfterDocumentChangeDelegate;
        
        public _DCypressWebUIEvents_OnStampActivateEventHandler m_OnStampActivateDelegate;
        
        public _DCypressWebUIEvents_AfterPageChangeEventHandler m_AfterPageChangeDelegate;
        
        public _DCypressWebUIEvents_OnFaxEventHandler m_OnFaxDelegate;
        
        public _DCypressWebUIEvents_OnInactiveStampDblClickedEventHandler m_OnInactiveStampDblClickedDelegate;
        
        public _DCypressWebUIEvents_OnStampAllowedEventHandler m_OnStampAllowedDelegate;
        
        public _DCypressWebUIEvents_RequestActivatingStampEventHandler m_RequestActivatingStampDelegate;
        
        public _DCypressWebUIEvents_OnInactiveStampClickedEventHandler m_OnInactiveStampClickedDelegate;
        
        /// <summary>
        /// Starts at zero, and nothing shown here reads or changes it after construction, so its
        /// value is whatever the owner stores.
        /// </summary>
        public int m_dwCookie;
        
        public void ReadyStateChange() {
            // Calling a null delegate throws NullReferenceException, so this check turns an event
            // with no handler into a no-op.
            if ((this.m_ReadyStateChangeDelegate != null)) {
                this.m_ReadyStateChangeDelegate();
            }
        }
        
        public void OnButtonClicked(int a) {
            if ((this.m_OnButtonClickedDelegate != null)) {
                this.m_OnButtonClickedDelegate(a);
            }
        }
        
        public void OnRoute(out object a) {
            // C# requires an out parameter to be assigned on every path, so it is set to null
            // before the handler check.
            a = null;
            if ((this.m_OnRouteDelegate != null)) {
                // The argument is out, as the event interface declares it, so the handler must
                // assign it. With no handler attached, it goes back to the component as null.
                this.m_OnRouteDelegate(out a);
            }
        }
        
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
        /// If several handlers are combined into the delegate, each runs in order with the same out
        /// variable. The value that goes back to the component is the one written last, so with two
        /// handlers the second one's value wins.
        /// </summary>
        public void BeforeDocumentChange(string a, int b, int c, out object d) {
            d = null;
            if ((this.m_BeforeDocumentChangeDelegate != null)) {
                this.m_BeforeDocumentChangeDelegate(a, b, c, out d);
            }
        }
        
        /// <summary>
        /// Events without out or ref parameters pass their arguments straight through and return
        /// nothing to the component.
        /// </summary>
        public void AfterDocumentChange(string a, int b) {
            if ((this.m_AfterDocumentChangeDelegate != null)) {
                this.m_AfterDocumentChangeDelegate(a, b);
            }
        }
        
        public void OnStampActivate(string a, int b, int c, out object d) {
            d = null;
            if ((this.m_OnStampActivateDelegate != null)) {
                this.m_OnStampActivateDelegate(a, b, c, out d);
            }
        }
        
        public void AfterPageChange(string a, int b, int c) {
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
        
        public void OnInactiveStampDblClicked(int a, out object b) {
            b = null;
            if ((this.m_OnInactiveStampDblClickedDelegate != null)) {
                this.m_OnInactiveStampDblClickedDelegate(a, out b);
            }
        }
        
        public void OnStampAllowed(int a) {
            if ((this.m_OnStampAllowedDelegate != null)) {
                this.m_OnStampAllowedDelegate(a);
            }
        }
        
        /// <summary>
        /// Unlike the out events, b is not reset. With no handler, the component's value comes back
        /// unchanged. With combined handlers, each one sees the value the previous handler left.
        /// </summary>
        public void RequestActivatingStamp(int a, ref object b) {
            if ((this.m_RequestActivatingStampDelegate != null)) {
                this.m_RequestActivatingStampDelegate(a, ref b);
            }
        }
        
        public void OnInactiveStampClicked(int a, ref object b) {
            if ((this.m_OnInactiveStampClickedDelegate != null)) {
                this.m_OnInactiveStampClickedDelegate(a, ref b);
            }
        }
        
        /// <summary>
        /// These assignments match the fields' default values. They leave every event detached
        /// until the owner sets a delegate.
        /// </summary>
        internal _DCypressWebUIEvents_SinkHelper() {
            this.m_dwCookie = 0;
            this.m_ReadyStateChangeDelegate = null;
            this.m_OnButtonClickedDelegate = null;
            this.m_OnRouteDelegate = null;
            this.m_OnEmailDelegate = null;
            this.m_OnPrintDelegate = null;
            this.m_BeforeDocumentChangeDelegate = null;
            this.m_AfterDocumentChangeDelegate = null;
            this.m_OnStampActivateDelegate = null;
            this.m_AfterPageChangeDelegate = null;
            this.m_OnFaxDelegate = null;
            this.m_OnInactiveStampDblClickedDelegate = null;
            this.m_OnStampAllowedDelegate = null;
            this.m_RequestActivatingStampDelegate = null;
            this.m_OnInactiveStampClickedDelegate = null;
        }
    }
}
