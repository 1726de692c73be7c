namespace CYPRESSINBOXLib {
#if DUPLICATE_TYPES // built once: Interop.CYPRESSINBOXLib.cs and _DCypressInboxEvents_SinkHelper.cs hold the shapes 002 and 040 use
    /// <summary>
    /// The outgoing interface the sink helper implements. ComVisible(false) keeps it out of type
    /// library export, and InterfaceIsIDispatch declares it as the dispatch interface the control fires through.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.GuidAttribute("579ABFAA-8486-11D3-8C1B-0060085A03E4")]
    public interface _DCypressInboxEvents {
    }
#endif

    /// <summary>
    /// The event surface of the control. ComEventInterface names this interface and the provider
    /// class, so the interop layer creates a provider for the COM object and routes each add and
    /// remove to it.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(16)))]
    [System.Runtime.InteropServices.GuidAttribute("579ABF98-8486-11D3-8C1B-0060085A03E4")]
    [System.Runtime.InteropServices.ComEventInterfaceAttribute(typeof(_DCypressInboxEvents_Event), typeof(_DCypressInboxEvents_EventProvider))]
    public interface _DCypressInboxEvents_Event {
        
        // Event _DCypressInboxEvents_OnButtonClickedEventHandler. 
        event _DCypressInboxEvents_OnButtonClickedEventHandler OnButtonClicked;
        
        // Event _DCypressInboxEvents_OnRouteEventHandler. 
        event _DCypressInboxEvents_OnRouteEventHandler OnRoute;
        
        // Event _DCypressInboxEvents_OnEmailEventHandler. 
        event _DCypressInboxEvents_OnEmailEventHandler OnEmail;
        
        // Event _DCypressInboxEvents_OnPrintEventHandler. 
        event _DCypressInboxEvents_OnPrintEventHandler OnPrint;
        
        // Event _DCypressInboxEvents_BeforeDocumentChangeEventHandler. 
        event _DCypressInboxEvents_BeforeDocumentChangeEventHandler BeforeDocumentChange;
        
        // Event _DCypressInboxEvents_AfterDocumentChangeEventHandler. 
        event _DCypressInboxEvents_AfterDocumentChangeEventHandler AfterDocumentChange;
        
        // Event _DCypressInboxEvents_OnStampActivateEventHandler. 
        event _DCypressInboxEvents_OnStampActivateEventHandler OnStampActivate;
        
        // Event _DCypressInboxEvents_AfterPageChangeEventHandler. 
        event _DCypressInboxEvents_AfterPageChangeEventHandler AfterPageChange;
        
        // Event _DCypressInboxEvents_OnFaxEventHandler. 
        event _DCypressInboxEvents_OnFaxEventHandler OnFax;
        
        // Event _DCypressInboxEvents_OnSelectionChangedEventHandler. 
        event _DCypressInboxEvents_OnSelectionChangedEventHandler OnSelectionChanged;
        
        // Event _DCypressInboxEvents_OnInactiveStampDblClickedEventHandler. 
        event _DCypressInboxEvents_OnInactiveStampDblClickedEventHandler OnInactiveStampDblClicked;
        
        // Event _DCypressInboxEvents_OnStampAllowedEventHandler. 
        event _DCypressInboxEvents_OnStampAllowedEventHandler OnStampAllowed;
        
        // Event _DCypressInboxEvents_RequestActivatingStampEventHandler. 
        event _DCypressInboxEvents_RequestActivatingStampEventHandler RequestActivatingStamp;
        
        // Event _DCypressInboxEvents_OnInactiveStampClickedEventHandler. 
        event _DCypressInboxEvents_OnInactiveStampClickedEventHandler OnInactiveStampClicked;
        
        // Event _DCypressInboxEvents_AfterTicketViewChangeEventHandler. 
        event _DCypressInboxEvents_AfterTicketViewChangeEventHandler AfterTicketViewChange;
    }

    /// <summary>
    /// These delegates carry the control's event arguments to host handlers. Only parameters passed
    /// by ref or out flow back to the control.
    /// </summary>
#if DUPLICATE_TYPES
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _DCypressInboxEvents_OnButtonClickedEventHandler(int buttonID);

#endif
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _DCypressInboxEvents_OnRouteEventHandler([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvRetCode);

#if DUPLICATE_TYPES
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _DCypressInboxEvents_OnEmailEventHandler(string to, string subject, string body, object vAnnos);

#endif
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _DCypressInboxEvents_OnPrintEventHandler([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvRetCode);

#if DUPLICATE_TYPES
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _DCypressInboxEvents_BeforeDocumentChangeEventHandler(object filePath);

    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _DCypressInboxEvents_AfterDocumentChangeEventHandler(object returnValue, object vAnnos);

#endif
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _DCypressInboxEvents_OnStampActivateEventHandler(string bsDBName, int lDocID, int lStampType, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvlRetCode);

#if DUPLICATE_TYPES
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _DCypressInboxEvents_AfterPageChangeEventHandler(int pageIndex, int pageCount, int ticketCount);

    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _DCypressInboxEvents_OnFaxEventHandler(string faxNumbers, string faxAccount, object vAnexos);

#endif
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _DCypressInboxEvents_OnSelectionChangedEventHandler(int lCurrSelType, string bsDBName, int lDocID);

    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _DCypressInboxEvents_OnInactiveStampDblClickedEventHandler(int lStampType, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvRetCode);

    /// <summary>
    /// lStampAllowed is passed by value, so nothing a handler assigns is returned to the
    /// control.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _DCypressInboxEvents_OnStampAllowedEventHandler(int lStampAllowed);

    /// <summary>
    /// pvlRetCode is passed by ref, so a handler may replace the object and the new value is
    /// returned to the control.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _DCypressInboxEvents_RequestActivatingStampEventHandler(int lStampType, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object pvlRetCode);

    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _DCypressInboxEvents_OnInactiveStampClickedEventHandler(int lStampType, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] ref object pvlRetCode);

#if DUPLICATE_TYPES
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public delegate void _DCypressInboxEvents_AfterTicketViewChangeEventHandler(int oldTicketView, int newTicketView);
#endif

#if DUPLICATE_TYPES
    /// <summary>
    /// One instance is handed to Advise per subscription. It carries the cookie and exactly one
    /// non-null delegate, the one for the event it was created for. ClassInterfaceType.None keeps
    /// the runtime from exposing a class interface, so COM sees only the interfaces implemented.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    internal sealed class _DCypressInboxEvents_SinkHelper : _DCypressInboxEvents {
        
        /// <summary>
        /// The cookie returned by Advise, passed back to Unadvise when the matching handler is
        /// removed.
        /// </summary>
        public int m_dwCookie;
        
        // Delegate to wrap the client's event handler, if any. 
        public _DCypressInboxEvents_OnButtonClickedEventHandler m_OnButtonClickedDelegate;

        // Delegate to wrap the client's event handler, if any. 
        public _DCypressInboxEvents_OnRouteEventHandler m_OnRouteDelegate;

        // Delegate to wrap the client's event handler, if any. 
        public _DCypressInboxEvents_OnEmailEventHandler m_OnEmailDelegate;

        // Delegate to wrap the client's event handler, if any. 
        public _DCypressInboxEvents_OnPrintEventHandler m_OnPrintDelegate;

        // Delegate to wrap the client's event handler, if any. 
        public _DCypressInboxEvents_BeforeDocumentChangeEventHandler m_BeforeDocumentChangeDelegate;

        // Delegate to wrap the client's event handler, if any. 
        public _DCypressInboxEvents_AfterDocumentChangeEventHandler m_AfterDocumentChangeDelegate;

        // Delegate to wrap the client's event handler, if any. 
        public _DCypressInboxEvents_OnStampActivateEventHandler m_OnStampActivateDelegate;

        // Delegate to wrap the client's event handler, if any. 
        public _DCypressInboxEvents_AfterPageChangeEventHandler m_AfterPageChangeDelegate;

        // Delegate to wrap the client's event handler, if any. 
        public _DCypressInboxEvents_OnFaxEventHandler m_OnFaxDelegate;

        // Delegate to wrap the client's event handler, if any. 
        public _DCypressInboxEvents_OnSelectionChangedEventHandler m_OnSelectionChangedDelegate;

        // Delegate to wrap the client's event handler, if any. 
        public _DCypressInboxEvents_OnInactiveStampDblClickedEventHandler m_OnInactiveStampDblClickedDelegate;

        // Delegate to wrap the client's event handler, if any. 
        public _DCypressInboxEvents_OnStampAllowedEventHandler m_OnStampAllowedDelegate;

        // Delegate to wrap the client's event handler, if any. 
        public _DCypressInboxEvents_RequestActivatingStampEventHandler m_RequestActivatingStampDelegate;

        // Delegate to wrap the client's event handler, if any. 
        public _DCypressInboxEvents_OnInactiveStampClickedEventHandler m_OnInactiveStampClickedDelegate;

        // Delegate to wrap the client's event handler, if any. 
        public _DCypressInboxEvents_AfterTicketViewChangeEventHandler m_AfterTicketViewChangeDelegate;
    }
#endif

    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    internal sealed partial class _DCypressInboxEvents_EventProvider : _DCypressInboxEvents_Event, System.IDisposable {
        
        // Connection point container 
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;

        // Connection point 
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        // Helper object that encapsulates the sink and handlers to invoke when sinking events. 
        private System.Collections.ArrayList m_aEventSinkHelpers;

        /// <summary>
        /// Called only under the lock and only while m_ConnectionPoint is null, so no held
        /// connection point is overwritten here.
        /// </summary>
        private void Init() {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tempConnectionPoint = null;
            // The Guid(byte[]) constructor needs exactly 16 bytes and throws otherwise.
            System.Guid tempGUID = new System.Guid(new byte[] {
                        87,
                        169,
                        115,
                        159,
                        132,
                        48,
                        211,
                        17,
                        140,
                        27,
                        0,
                        96,
                        8,
                        176,
                        89,
                        255});
            // Asks the control for the connection point of its outgoing event interface, using the
            // IID built above. Through this interop interface a failing HRESULT surfaces as an
            // exception. m_ConnectionPoint then stays null, so the next add tries again.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref tempGUID, out tempConnectionPoint);
            this.m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(tempConnectionPoint));
            // The list is created only after the connection point is found, so a failed lookup
            // leaves both fields unset.
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Each add advises a fresh sink on the shared connection point. Remove unadvises the first
        /// sink whose OnButtonClicked delegate equals the one given.
        /// </summary>
        public event _DCypressInboxEvents_OnButtonClickedEventHandler OnButtonClicked {
            add {
                // One lock on the provider covers add and remove of all events, because they share
                // the connection point and the sink list.
                System.Threading.Monitor.Enter(this);
                try {
                    // The connection point is fetched lazily: on the first subscription, and again
                    // after the last one was removed.
                    if ((this.m_ConnectionPoint == null)) {
                        this.Init();
                    }
                    // Every add creates its own sink and its own Advise, even for a delegate that
                    // is already subscribed. Adding the same handler twice gives two sinks, and
                    // two removes are needed to take both off.
                    _DCypressInboxEvents_SinkHelper helper = new _DCypressInboxEvents_SinkHelper();
                    int cookie = 0;
                    // Advise runs before the helper is filled in or added to the list. If it
                    // throws, the subscription is not recorded, the list stays as it was, and the
                    // finally still releases the lock.
                    this.m_ConnectionPoint.Advise(helper, out cookie);
                    // The cookie is the only handle Unadvise accepts, so it must stay with the
                    // helper that was advised.
                    helper.m_dwCookie = cookie;
                    helper.m_OnButtonClickedDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove {
                System.Threading.Monitor.Enter(this);
                try {
                    // Null means no subscription was ever made or the last one was removed, so
                    // removing is then a no-op.
                    if ((this.m_aEventSinkHelpers != null)) {
                        int index = 0;
                        // The list holds sinks for every event of this provider, not just this
                        // one. So count is the total before removal, and the connection point
                        // stays live while any subscription of any kind remains.
                        int count = this.m_aEventSinkHelpers.Count;
                        // An empty list skips the loop. This happens when Init succeeded but the
                        // Advise that followed threw.
                        if ((0 < count)) {
                            do  {
                                _DCypressInboxEvents_SinkHelper helper = ((_DCypressInboxEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                                // Helpers created for other events have this field null and are
                                // skipped. Delegate.Equals matches on target and method, so a new
                                // delegate built from the same method and target removes an
                                // earlier one. Each call removes only the first match. A null or
                                // unknown handler matches nothing, and the call changes nothing.
                                if (((null != helper.m_OnButtonClickedDelegate) 
                                            && (true == helper.m_OnButtonClickedDelegate.Equals(value)))) {
                                    // The helper leaves the list before Unadvise, so an exception
                                    // from Unadvise still leaves it out of the list.
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    // count was read before RemoveAt, so count > 1 means at least
                                    // one sink is still advised. With two subscriptions, the first
                                    // removal breaks here and leaves one. The second removal sees
                                    // count 1 and tears the connection down.
                                    if ((count > 1)) {
                                        break;
                                    }
                                    else {
                                        // The last sink is gone: release the connection point and
                                        // null both fields. The next add then sees a null
                                        // connection point and runs Init again for a fresh one.
                                        // The container is kept for that.
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                        break;
                                    }
                                }
                                // The index advances only when there is no match, and a match
                                // always breaks. So RemoveAt never shifts an element the loop has
                                // yet to visit.
                                index = (index + 1);
                            }
                            while ((index < count));
                        }
                    }
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same wiring as OnButtonClicked, matched on m_OnRouteDelegate. Removing the last sink of
        /// any event releases the shared connection point.
        /// </summary>
        public event _DCypressInboxEvents_OnRouteEventHandler OnRoute {
            add {
                System.Threading.Monitor.Enter(this);
                try {
                    if ((this.m_ConnectionPoint == null)) {
                        this.Init();
                    }
                    _DCypressInboxEvents_SinkHelper helper = new _DCypressInboxEvents_SinkHelper();
                    int cookie = 0;
                    this.m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_OnRouteDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove {
                System.Threading.Monitor.Enter(this);
                try {
                    if ((this.m_aEventSinkHelpers != null)) {
                        int index = 0;
                        int count = this.m_aEventSinkHelpers.Count;
                        if ((0 < count)) {
                            do  {
                                _DCypressInboxEvents_SinkHelper helper = ((_DCypressInboxEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                                if (((null != helper.m_OnRouteDelegate) 
                                            && (true == helper.m_OnRouteDelegate.Equals(value)))) {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if ((count > 1)) {
                                        break;
                                    }
                                    else {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                        break;
                                    }
                                }
                                index = (index + 1);
                            }
                            while ((index < count));
                        }
                    }
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same wiring as OnButtonClicked, matched on m_OnEmailDelegate.
        /// </summary>
        public event _DCypressInboxEvents_OnEmailEventHandler OnEmail {
            add {
                System.Threading.Monitor.Enter(this);
                try {
                    if ((this.m_ConnectionPoint == null)) {
                        this.Init();
                    }
                    _DCypressInboxEvents_SinkHelper helper = new _DCypressInboxEvents_SinkHelper();
                    int cookie = 0;
                    this.m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_OnEmailDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove {
                System.Threading.Monitor.Enter(this);
                try {
                    if ((this.m_aEventSinkHelpers != null)) {
                        int index = 0;
                        int count = this.m_aEventSinkHelpers.Count;
                        if ((0 < count)) {
                            do  {
                                _DCypressInboxEvents_SinkHelper helper = ((_DCypressInboxEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                                if (((null != helper.m_OnEmailDelegate) 
                                            && (true == helper.m_OnEmailDelegate.Equals(value)))) {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if ((count > 1)) {
                                        break;
                                    }
                                    else {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                        break;
                                    }
                                }
                                index = (index + 1);
                            }
                            while ((index < count));
                        }
                    }
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same wiring as OnButtonClicked, matched on m_OnPrintDelegate.
        /// </summary>
        public event _DCypressInboxEvents_OnPrintEventHandler OnPrint {
            add {
                System.Threading.Monitor.Enter(this);
                try {
                    if ((this.m_ConnectionPoint == null)) {
                        this.Init();
                    }
                    _DCypressInboxEvents_SinkHelper helper = new _DCypressInboxEvents_SinkHelper();
                    int cookie = 0;
                    this.m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_OnPrintDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove {
                System.Threading.Monitor.Enter(this);
                try {
                    if ((this.m_aEventSinkHelpers != null)) {
                        int index = 0;
                        int count = this.m_aEventSinkHelpers.Count;
                        if ((0 < count)) {
                            do  {
                                _DCypressInboxEvents_SinkHelper helper = ((_DCypressInboxEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                                if (((null != helper.m_OnPrintDelegate) 
                                            && (true == helper.m_OnPrintDelegate.Equals(value)))) {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if ((count > 1)) {
                                        break;
                                    }
                                    else {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                        break;
                                    }
                                }
                                index = (index + 1);
                            }
                            while ((index < count));
                        }
                    }
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same wiring as OnButtonClicked, matched on m_BeforeDocumentChangeDelegate.
        /// </summary>
        public event _DCypressInboxEvents_BeforeDocumentChangeEventHandler BeforeDocumentChange {
            add {
                System.Threading.Monitor.Enter(this);
                try {
                    if ((this.m_ConnectionPoint == null)) {
                        this.Init();
                    }
                    _DCypressInboxEvents_SinkHelper helper = new _DCypressInboxEvents_SinkHelper();
                    int cookie = 0;
                    this.m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_BeforeDocumentChangeDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove {
                System.Threading.Monitor.Enter(this);
                try {
                    if ((this.m_aEventSinkHelpers != null)) {
                        int index = 0;
                        int count = this.m_aEventSinkHelpers.Count;
                        if ((0 < count)) {
                            do  {
                                _DCypressInboxEvents_SinkHelper helper = ((_DCypressInboxEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                                if (((null != helper.m_BeforeDocumentChangeDelegate) 
                                            && (true == helper.m_BeforeDocumentChangeDelegate.Equals(value)))) {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if ((count > 1)) {
                                        break;
                                    }
                                    else {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                        break;
                                    }
                                }
                                index = (index + 1);
                            }
                            while ((index < count));
                        }
                    }
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same wiring as OnButtonClicked, matched on m_AfterDocumentChangeDelegate.
        /// </summary>
        public event _DCypressInboxEvents_AfterDocumentChangeEventHandler AfterDocumentChange {
            add {
                System.Threading.Monitor.Enter(this);
                try {
                    if ((this.m_ConnectionPoint == null)) {
                        this.Init();
                    }
                    _DCypressInboxEvents_SinkHelper helper = new _DCypressInboxEvents_SinkHelper();
                    int cookie = 0;
                    this.m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_AfterDocumentChangeDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove {
                System.Threading.Monitor.Enter(this);
                try {
                    if ((this.m_aEventSinkHelpers != null)) {
                        int index = 0;
                        int count = this.m_aEventSinkHelpers.Count;
                        if ((0 < count)) {
                            do  {
                                _DCypressInboxEvents_SinkHelper helper = ((_DCypressInboxEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                                if (((null != helper.m_AfterDocumentChangeDelegate) 
                                            && (true == helper.m_AfterDocumentChangeDelegate.Equals(value)))) {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if ((count > 1)) {
                                        break;
                                    }
                                    else {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                        break;
                                    }
                                }
                                index = (index + 1);
                            }
                            while ((index < count));
                        }
                    }
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same wiring as OnButtonClicked, matched on m_OnStampActivateDelegate.
        /// </summary>
        public event _DCypressInboxEvents_OnStampActivateEventHandler OnStampActivate {
            add {
                System.Threading.Monitor.Enter(this);
                try {
                    if ((this.m_ConnectionPoint == null)) {
                        this.Init();
                    }
                    _DCypressInboxEvents_SinkHelper helper = new _DCypressInboxEvents_SinkHelper();
                    int cookie = 0;
                    this.m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_OnStampActivateDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove {
                System.Threading.Monitor.Enter(this);
                try {
                    if ((this.m_aEventSinkHelpers != null)) {
                        int index = 0;
                        int count = this.m_aEventSinkHelpers.Count;
                        if ((0 < count)) {
                            do  {
                                _DCypressInboxEvents_SinkHelper helper = ((_DCypressInboxEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                                if (((null != helper.m_OnStampActivateDelegate) 
                                            && (true == helper.m_OnStampActivateDelegate.Equals(value)))) {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if ((count > 1)) {
                                        break;
                                    }
                                    else {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                        break;
                                    }
                                }
                                index = (index + 1);
                            }
                            while ((index < count));
                        }
                    }
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same wiring as OnButtonClicked, matched on m_AfterPageChangeDelegate.
        /// </summary>
        public event _DCypressInboxEvents_AfterPageChangeEventHandler AfterPageChange {
            add {
                System.Threading.Monitor.Enter(this);
                try {
                    if ((this.m_ConnectionPoint == null)) {
                        this.Init();
                    }
                    _DCypressInboxEvents_SinkHelper helper = new _DCypressInboxEvents_SinkHelper();
                    int cookie = 0;
                    this.m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_AfterPageChangeDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove {
                System.Threading.Monitor.Enter(this);
                try {
                    if ((this.m_aEventSinkHelpers != null)) {
                        int index = 0;
                        int count = this.m_aEventSinkHelpers.Count;
                        if ((0 < count)) {
                            do  {
                                _DCypressInboxEvents_SinkHelper helper = ((_DCypressInboxEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                                if (((null != helper.m_AfterPageChangeDelegate) 
                                            && (true == helper.m_AfterPageChangeDelegate.Equals(value)))) {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if ((count > 1)) {
                                        break;
                                    }
                                    else {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                        break;
                                    }
                                }
                                index = (index + 1);
                            }
                            while ((index < count));
                        }
                    }
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same wiring as OnButtonClicked, matched on m_OnFaxDelegate.
        /// </summary>
        public event _DCypressInboxEvents_OnFaxEventHandler OnFax {
            add {
                System.Threading.Monitor.Enter(this);
                try {
                    if ((this.m_ConnectionPoint == null)) {
                        this.Init();
                    }
                    _DCypressInboxEvents_SinkHelper helper = new _DCypressInboxEvents_SinkHelper();
                    int cookie = 0;
                    this.m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_OnFaxDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove {
                System.Threading.Monitor.Enter(this);
                try {
                    if ((this.m_aEventSinkHelpers != null)) {
                        int index = 0;
                        int count = this.m_aEventSinkHelpers.Count;
                        if ((0 < count)) {
                            do  {
                                _DCypressInboxEvents_SinkHelper helper = ((_DCypressInboxEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                                if (((null != helper.m_OnFaxDelegate) 
                                            && (true == helper.m_OnFaxDelegate.Equals(value)))) {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if ((count > 1)) {
                                        break;
                                    }
                                    else {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                        break;
                                    }
                                }
                                index = (index + 1);
                            }
                            while ((index < count));
                        }
                    }
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same wiring as OnButtonClicked, matched on m_OnSelectionChangedDelegate.
        /// </summary>
        public event _DCypressInboxEvents_OnSelectionChangedEventHandler OnSelectionChanged {
            add {
                System.Threading.Monitor.Enter(this);
                try {
                    if ((this.m_ConnectionPoint == null)) {
                        this.Init();
                    }
                    _DCypressInboxEvents_SinkHelper helper = new _DCypressInboxEvents_SinkHelper();
                    int cookie = 0;
                    this.m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_OnSelectionChangedDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove {
                System.Threading.Monitor.Enter(this);
                try {
                    if ((this.m_aEventSinkHelpers != null)) {
                        int index = 0;
                        int count = this.m_aEventSinkHelpers.Count;
                        if ((0 < count)) {
                            do  {
                                _DCypressInboxEvents_SinkHelper helper = ((_DCypressInboxEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                                if (((null != helper.m_OnSelectionChangedDelegate) 
                                            && (true == helper.m_OnSelectionChangedDelegate.Equals(value)))) {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if ((count > 1)) {
                                        break;
                                    }
                                    else {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                        break;
                                    }
                                }
                                index = (index + 1);
                            }
                            while ((index < count));
                        }
                    }
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same wiring as OnButtonClicked, matched on m_OnInactiveStampDblClickedDelegate.
        /// </summary>
        public event _DCypressInboxEvents_OnInactiveStampDblClickedEventHandler OnInactiveStampDblClicked {
            add {
                System.Threading.Monitor.Enter(this);
                try {
                    if ((this.m_ConnectionPoint == null)) {
                        this.Init();
                    }
                    _DCypressInboxEvents_SinkHelper helper = new _DCypressInboxEvents_SinkHelper();
                    int cookie = 0;
                    this.m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_OnInactiveStampDblClickedDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove {
                System.Threading.Monitor.Enter(this);
                try {
                    if ((this.m_aEventSinkHelpers != null)) {
                        int index = 0;
                        int count = this.m_aEventSinkHelpers.Count;
                        if ((0 < count)) {
                            do  {
                                _DCypressInboxEvents_SinkHelper helper = ((_DCypressInboxEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                                if (((null != helper.m_OnInactiveStampDblClickedDelegate) 
                                            && (true == helper.m_OnInactiveStampDblClickedDelegate.Equals(value)))) {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if ((count > 1)) {
                                        break;
                                    }
                                    else {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                        break;
                                    }
                                }
                                index = (index + 1);
                            }
                            while ((index < count));
                        }
                    }
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same wiring as OnButtonClicked, matched on m_OnStampAllowedDelegate. Every subscribed
        /// handler gets its own sink, so each one sees the ref argument separately.
        /// </summary>
        public event _DCypressInboxEvents_OnStampAllowedEventHandler OnStampAllowed {
            add {
                System.Threading.Monitor.Enter(this);
                try {
                    if ((this.m_ConnectionPoint == null)) {
                        this.Init();
                    }
                    _DCypressInboxEvents_SinkHelper helper = new _DCypressInboxEvents_SinkHelper();
                    int cookie = 0;
                    this.m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_OnStampAllowedDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove {
                System.Threading.Monitor.Enter(this);
                try {
                    if ((this.m_aEventSinkHelpers != null)) {
                        int index = 0;
                        int count = this.m_aEventSinkHelpers.Count;
                        if ((0 < count)) {
                            do  {
                                _DCypressInboxEvents_SinkHelper helper = ((_DCypressInboxEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                                if (((null != helper.m_OnStampAllowedDelegate) 
                                            && (true == helper.m_OnStampAllowedDelegate.Equals(value)))) {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if ((count > 1)) {
                                        break;
                                    }
                                    else {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                        break;
                                    }
                                }
                                index = (index + 1);
                            }
                            while ((index < count));
                        }
                    }
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same wiring as OnButtonClicked, matched on m_RequestActivatingStampDelegate.
        /// </summary>
        public event _DCypressInboxEvents_RequestActivatingStampEventHandler RequestActivatingStamp {
            add {
                System.Threading.Monitor.Enter(this);
                try {
                    if ((this.m_ConnectionPoint == null)) {
                        this.Init();
                    }
                    _DCypressInboxEvents_SinkHelper helper = new _DCypressInboxEvents_SinkHelper();
                    int cookie = 0;
                    this.m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_RequestActivatingStampDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove {
                System.Threading.Monitor.Enter(this);
                try {
                    if ((this.m_aEventSinkHelpers != null)) {
                        int index = 0;
                        int count = this.m_aEventSinkHelpers.Count;
                        if ((0 < count)) {
                            do  {
                                _DCypressInboxEvents_SinkHelper helper = ((_DCypressInboxEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                                if (((null != helper.m_RequestActivatingStampDelegate) 
                                            && (true == helper.m_RequestActivatingStampDelegate.Equals(value)))) {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if ((count > 1)) {
                                        break;
                                    }
                                    else {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                        break;
                                    }
                                }
                                index = (index + 1);
                            }
                            while ((index < count));
                        }
                    }
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same wiring as OnButtonClicked, matched on m_OnInactiveStampClickedDelegate.
        /// </summary>
        public event _DCypressInboxEvents_OnInactiveStampClickedEventHandler OnInactiveStampClicked {
            add {
                System.Threading.Monitor.Enter(this);
                try {
                    if ((this.m_ConnectionPoint == null)) {
                        this.Init();
                    }
                    _DCypressInboxEvents_SinkHelper helper = new _DCypressInboxEvents_SinkHelper();
                    int cookie = 0;
                    this.m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_OnInactiveStampClickedDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove {
                System.Threading.Monitor.Enter(this);
                try {
                    if ((this.m_aEventSinkHelpers != null)) {
                        int index = 0;
                        int count = this.m_aEventSinkHelpers.Count;
                        if ((0 < count)) {
                            do  {
                                _DCypressInboxEvents_SinkHelper helper = ((_DCypressInboxEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                                if (((null != helper.m_OnInactiveStampClickedDelegate) 
                                            && (true == helper.m_OnInactiveStampClickedDelegate.Equals(value)))) {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if ((count > 1)) {
                                        break;
                                    }
                                    else {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                        break;
                                    }
                                }
                                index = (index + 1);
                            }
                            while ((index < count));
                        }
                    }
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same wiring as OnButtonClicked, matched on m_AfterTicketViewChangeDelegate.
        /// </summary>
        public event _DCypressInboxEvents_AfterTicketViewChangeEventHandler AfterTicketViewChange {
            add {
                System.Threading.Monitor.Enter(this);
                try {
                    if ((this.m_ConnectionPoint == null)) {
                        this.Init();
                    }
                    _DCypressInboxEvents_SinkHelper helper = new _DCypressInboxEvents_SinkHelper();
                    int cookie = 0;
                    this.m_ConnectionPoint.Advise(helper, out cookie);
                    helper.m_dwCookie = cookie;
                    helper.m_AfterTicketViewChangeDelegate = value;
                    this.m_aEventSinkHelpers.Add(helper);
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
            remove {
                System.Threading.Monitor.Enter(this);
                try {
                    if ((this.m_aEventSinkHelpers != null)) {
                        int index = 0;
                        int count = this.m_aEventSinkHelpers.Count;
                        if ((0 < count)) {
                            do  {
                                _DCypressInboxEvents_SinkHelper helper = ((_DCypressInboxEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                                if (((null != helper.m_AfterTicketViewChangeDelegate) 
                                            && (true == helper.m_AfterTicketViewChangeDelegate.Equals(value)))) {
                                    this.m_aEventSinkHelpers.RemoveAt(index);
                                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                    if ((count > 1)) {
                                        break;
                                    }
                                    else {
                                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                        this.m_ConnectionPoint = null;
                                        this.m_aEventSinkHelpers = null;
                                        break;
                                    }
                                }
                                index = (index + 1);
                            }
                            while ((index < count));
                        }
                    }
                }
                finally {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException if the object does not implement
        /// IConnectionPointContainer. Nothing is advised here; the first add does that.
        /// </summary>
        public _DCypressInboxEvents_EventProvider(object ConnectionPointContainer) {
            this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(ConnectionPointContainer));
        }

        public void Dispose() {
            // MethodInfo.Invoke dispatches virtually, so this runs the instance's own Finalize
            // now. If that throws, the exception arrives wrapped in TargetInvocationException and
            // the next line is skipped.
            typeof(object).GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
            // Stops the garbage collector from running the finalizer a second time after Dispose
            // already ran it.
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer that Dispose runs: unadvises every sink still connected and releases the
        /// connection point. Failures are ignored, as the control may already be gone.
        /// </summary>
        ~_DCypressInboxEvents_EventProvider() {
            System.Threading.Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint != null)) {
                    foreach (_DCypressInboxEvents_SinkHelper helper in this.m_aEventSinkHelpers) {
                        this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                    }
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
            catch (System.Exception) {
            }
            finally {
                System.Threading.Monitor.Exit(this);
            }
        }
    }
}
