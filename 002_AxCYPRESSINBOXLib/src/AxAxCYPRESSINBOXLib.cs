using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.ComponentModel;

namespace AxCYPRESSINBOXLib
{
    #region _DCypressInboxEvents Stubs
#if DUPLICATE_TYPES // built once: AxInterop.CYPRESSINBOXLib.cs holds the shapes that 008's event interface and 040 read
    public delegate void _DCypressInboxEvents_OnButtonClickedEventHandler(object sender, _DCypressInboxEvents_OnButtonClickedEvent e);
    /// <summary>
    /// ClassInterface(None) means COM gets no generated class interface for these args; they are
    /// used only on the managed side. The setters are public, but only the bCancel and
    /// bStampAllowed values are ever copied back to the control.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _DCypressInboxEvents_OnButtonClickedEvent : System.EventArgs
    {
        private int _ButtonID;

        private int _ButtonState;

        public  int ButtonID
        {
            get
            {
                return _ButtonID;
            }
            set
            {
                _ButtonID = value;
            }
        }

        public  int ButtonState
        {
            get
            {
                return _ButtonState;
            }
            set
            {
                _ButtonState = value;
            }
        }

        public _DCypressInboxEvents_OnButtonClickedEvent(
           int ButtonID
          ,int ButtonState
          )
        {
            this._ButtonID = ButtonID;
            this._ButtonState = ButtonState;
        }
    }

    public delegate void _DCypressInboxEvents_OnRouteEventHandler(object sender, _DCypressInboxEvents_OnRouteEvent e);
    /// <summary>
    /// A snapshot of the values the control passed. Changing DBName, DocID or Retention in a
    /// handler does not affect the route.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _DCypressInboxEvents_OnRouteEvent : System.EventArgs
    {
        private string _DBName;

        private int _DocID;

        private int _Retention;

        public  string DBName
        {
            get
            {
                return _DBName;
            }
            set
            {
                _DBName = value;
            }
        }

        public  int DocID
        {
            get
            {
                return _DocID;
            }
            set
            {
                _DocID = value;
            }
        }

        public  int Retention
        {
            get
            {
                return _Retention;
            }
            set
            {
                _Retention = value;
            }
        }

        public _DCypressInboxEvents_OnRouteEvent(
           string DBName
          ,int DocID
          ,int Retention
          )
        {
            this._DBName = DBName;
            this._DocID = DocID;
            this._Retention = Retention;
        }
    }

    public delegate void _DCypressInboxEvents_OnEmailEventHandler(object sender, _DCypressInboxEvents_OnEmailEvent e);
    /// <summary>
    /// Snapshot values only. Handler changes are not returned to the control.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _DCypressInboxEvents_OnEmailEvent : System.EventArgs
    {
        private string _DBName;

        private int _DocID;

        private int _Retention;

        public  string DBName
        {
            get
            {
                return _DBName;
            }
            set
            {
                _DBName = value;
            }
        }

        public  int DocID
        {
            get
            {
                return _DocID;
            }
            set
            {
                _DocID = value;
            }
        }

        public  int Retention
        {
            get
            {
                return _Retention;
            }
            set
            {
                _Retention = value;
            }
        }

        public _DCypressInboxEvents_OnEmailEvent(
           string DBName
          ,int DocID
          ,int Retention
          )
        {
            this._DBName = DBName;
            this._DocID = DocID;
            this._Retention = Retention;
        }
    }

    public delegate void _DCypressInboxEvents_OnPrintEventHandler(object sender, _DCypressInboxEvents_OnPrintEvent e);
    /// <summary>
    /// bCancel is the only field whose handler-set value reaches the control. The other properties
    /// are copies, and changing them has no effect.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _DCypressInboxEvents_OnPrintEvent : System.EventArgs
    {
        private string _DBName;

        private int _DocID;

        private int _Retention;

        private bool _bCancel;

        public  string DBName
        {
            get
            {
                return _DBName;
            }
            set
            {
                _DBName = value;
            }
        }

        public  int DocID
        {
            get
            {
                return _DocID;
            }
            set
            {
                _DocID = value;
            }
        }

        public  int Retention
        {
            get
            {
                return _Retention;
            }
            set
            {
                _Retention = value;
            }
        }

        public  bool bCancel
        {
            get
            {
                return _bCancel;
            }
            set
            {
                _bCancel = value;
            }
        }

        /// <summary>
        /// bCancel is taken by ref only to match the event signature. The constructor never writes
        /// to it.
        /// </summary>
        public _DCypressInboxEvents_OnPrintEvent(
           string DBName
          ,int DocID
          ,int Retention
          ,ref bool bCancel
          )
        {
            this._DBName = DBName;
            this._DocID = DocID;
            this._Retention = Retention;
            // The ref parameter is only read here. The args keep a plain copy, so the caller must
            // copy bCancel back after raising for any change to take effect.
            this._bCancel = bCancel;
        }
    }

    public delegate void _DCypressInboxEvents_BeforeDocumentChangeEventHandler(object sender, _DCypressInboxEvents_BeforeDocumentChangeEvent e);
    /// <summary>
    /// Carries no data. Handlers must query the control, for example with GetActiveDocument, to
    /// learn what changed.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _DCypressInboxEvents_BeforeDocumentChangeEvent : System.EventArgs
    {
        public _DCypressInboxEvents_BeforeDocumentChangeEvent()
        {
        }
    }

    public delegate void _DCypressInboxEvents_AfterDocumentChangeEventHandler(object sender, _DCypressInboxEvents_AfterDocumentChangeEvent e);
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _DCypressInboxEvents_AfterDocumentChangeEvent : System.EventArgs
    {
        public _DCypressInboxEvents_AfterDocumentChangeEvent()
        {
        }
    }

    public delegate void _DCypressInboxEvents_OnStampActivateEventHandler(object sender, _DCypressInboxEvents_OnStampActivateEvent e);
    /// <summary>
    /// A snapshot of what the control reported. None of these values are sent back.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _DCypressInboxEvents_OnStampActivateEvent : System.EventArgs
    {
        private int _StampType;

        private string _StampSource;

        private string _DBName;

        private int _DocID;

        public  int StampType
        {
            get
            {
                return _StampType;
            }
            set
            {
                _StampType = value;
            }
        }

        public  string StampSource
        {
            get
            {
                return _StampSource;
            }
            set
            {
                _StampSource = value;
            }
        }

        public  string DBName
        {
            get
            {
                return _DBName;
            }
            set
            {
                _DBName = value;
            }
        }

        public  int DocID
        {
            get
            {
                return _DocID;
            }
            set
            {
                _DocID = value;
            }
        }

        public _DCypressInboxEvents_OnStampActivateEvent(
           int StampType
          ,string StampSource
          ,string DBName
          ,int DocID
          )
        {
            this._StampType = StampType;
            this._StampSource = StampSource;
            this._DBName = DBName;
            this._DocID = DocID;
        }
    }

    public delegate void _DCypressInboxEvents_AfterPageChangeEventHandler(object sender, _DCypressInboxEvents_AfterPageChangeEvent e);
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _DCypressInboxEvents_AfterPageChangeEvent : System.EventArgs
    {
        public _DCypressInboxEvents_AfterPageChangeEvent()
        {
        }
    }

    public delegate void _DCypressInboxEvents_OnFaxEventHandler(object sender, _DCypressInboxEvents_OnFaxEvent e);
    /// <summary>
    /// Same pattern as the print args: only bCancel is written back after the handlers run.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _DCypressInboxEvents_OnFaxEvent : System.EventArgs
    {
        private string _DBName;

        private int _DocID;

        private int _Retention;

        private bool _bCancel;

        public  string DBName
        {
            get
            {
                return _DBName;
            }
            set
            {
                _DBName = value;
            }
        }

        public  int DocID
        {
            get
            {
                return _DocID;
            }
            set
            {
                _DocID = value;
            }
        }

        public  int Retention
        {
            get
            {
                return _Retention;
            }
            set
            {
                _Retention = value;
            }
        }

        public  bool bCancel
        {
            get
            {
                return _bCancel;
            }
            set
            {
                _bCancel = value;
            }
        }

        public _DCypressInboxEvents_OnFaxEvent(
           string DBName
          ,int DocID
          ,int Retention
          ,ref bool bCancel
          )
        {
            this._DBName = DBName;
            this._DocID = DocID;
            this._Retention = Retention;
            // Read-only use of the ref parameter. The copy stored here is detached from the
            // caller's variable, so later writes reach the control only through the copy-back in
            // the multicaster.
            this._bCancel = bCancel;
        }
    }

    public delegate void _DCypressInboxEvents_OnSelectionChangedEventHandler(object sender, _DCypressInboxEvents_OnSelectionChangedEvent e);
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _DCypressInboxEvents_OnSelectionChangedEvent : System.EventArgs
    {
        public _DCypressInboxEvents_OnSelectionChangedEvent()
        {
        }
    }

    public delegate void _DCypressInboxEvents_OnInactiveStampDblClickedEventHandler(object sender, _DCypressInboxEvents_OnInactiveStampDblClickedEvent e);
    /// <summary>
    /// X and Y are passed on exactly as the control reported them. The wrapper does not convert
    /// them to form coordinates.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _DCypressInboxEvents_OnInactiveStampDblClickedEvent : System.EventArgs
    {
        private int _StampType;

        private int _X;

        private int _Y;

        public  int StampType
        {
            get
            {
                return _StampType;
            }
            set
            {
                _StampType = value;
            }
        }

        public  int X
        {
            get
            {
                return _X;
            }
            set
            {
                _X = value;
            }
        }

        public  int Y
        {
            get
            {
                return _Y;
            }
            set
            {
                _Y = value;
            }
        }

        public _DCypressInboxEvents_OnInactiveStampDblClickedEvent(
           int StampType
          ,int X
          ,int Y
          )
        {
            this._StampType = StampType;
            this._X = X;
            this._Y = Y;
        }
    }

    public delegate void _DCypressInboxEvents_OnStampAllowedEventHandler(object sender, _DCypressInboxEvents_OnStampAllowedEvent e);
    /// <summary>
    /// Only bStampAllowed is returned to the control. StampType is informational, and changing it
    /// has no effect.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _DCypressInboxEvents_OnStampAllowedEvent : System.EventArgs
    {
        private int _StampType;

        private bool _bStampAllowed;

        public  int StampType
        {
            get
            {
                return _StampType;
            }
            set
            {
                _StampType = value;
            }
        }

        public  bool bStampAllowed
        {
            get
            {
                return _bStampAllowed;
            }
            set
            {
                _bStampAllowed = value;
            }
        }

        public _DCypressInboxEvents_OnStampAllowedEvent(
           int StampType
          ,ref bool bStampAllowed
          )
        {
            this._StampType = StampType;
            // Stores a detached copy of the incoming flag. The multicaster writes it back after
            // the handlers run.
            this._bStampAllowed = bStampAllowed;
        }
    }

    public delegate void _DCypressInboxEvents_RequestActivatingStampEventHandler(object sender, _DCypressInboxEvents_RequestActivatingStampEvent e);
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _DCypressInboxEvents_RequestActivatingStampEvent : System.EventArgs
    {
        public _DCypressInboxEvents_RequestActivatingStampEvent()
        {
        }
    }

    public delegate void _DCypressInboxEvents_OnInactiveStampClickedEventHandler(object sender, _DCypressInboxEvents_OnInactiveStampClickedEvent e);
    /// <summary>
    /// X and Y are raw values from the control, passed through unconverted.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _DCypressInboxEvents_OnInactiveStampClickedEvent : System.EventArgs
    {
        private int _StampType;

        private int _X;

        private int _Y;

        public  int StampType
        {
            get
            {
                return _StampType;
            }
            set
            {
                _StampType = value;
            }
        }

        public  int X
        {
            get
            {
                return _X;
            }
            set
            {
                _X = value;
            }
        }

        public  int Y
        {
            get
            {
                return _Y;
            }
            set
            {
                _Y = value;
            }
        }

        public _DCypressInboxEvents_OnInactiveStampClickedEvent(
           int StampType
          ,int X
          ,int Y
          )
        {
            this._StampType = StampType;
            this._X = X;
            this._Y = Y;
        }
    }

    public delegate void _DCypressInboxEvents_AfterTicketViewChangeEventHandler(object sender, _DCypressInboxEvents_AfterTicketViewChangeEvent e);
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _DCypressInboxEvents_AfterTicketViewChangeEvent : System.EventArgs
    {
        public _DCypressInboxEvents_AfterTicketViewChangeEvent()
        {
        }
    }
#endif
    #endregion


    /// <summary>
    /// The CLSID here must match the string passed to the base constructor. AxHost uses it to
    /// create the ActiveX control, and a mismatch would host a different class or fail to create
    /// one.
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(true)]
    [AxHost.Clsid("{9f73a958-3084-11d3-8c1b-006008b059ff}")]
    [System.ComponentModel.DefaultEvent("OnButtonClicked")]
    public partial class AxCypressInbox : CypressViewerControls.StandInAxHost
    {
            /// <summary>
            /// ocx is null until AttachInterfaces runs. Each proxy checks it first and throws
            /// InvalidActiveXStateException, naming the member, rather than a
            /// NullReferenceException.
            /// </summary>
            private CYPRESSINBOXLib._DCypressInbox ocx;

            /// <summary>
            /// AxHost creates the COM object later, not here, so ocx is still null when this
            /// constructor ends.
            /// </summary>
            public AxCypressInbox() : 
                    base("9f73a958-3084-11d3-8c1b-006008b059ff")
            {
                    // Hooks AboutBox to AxHost's About verb. Like the other proxies, AboutBox
                    // throws InvalidActiveXStateException if it is invoked before the control
                    // exists.
                    SetAboutBoxDelegate(new System.Windows.Forms.AxHost.AboutBoxDelegate(AboutBox));
            }

            #region Property Proxies
            /// <summary>
            /// Each DispId must match the dispatch id in the control's type library. The ids are
            /// not contiguous, for example 24 is followed by 44 and 56 by 68, so don't renumber
            /// them.
            /// </summary>
            [DispId(1)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public virtual string RecipDbase
            {
                    get
                    {
                            // Getters and setters throw until the control has been created and
                            // attached. Form code should touch these properties only after the
                            // control's handle exists.
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("RecipDbase", AxHost.ActiveXInvokeKind.PropertyGet);
                            return ocx.RecipDbase;
                    }
                    set
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("RecipDbase", AxHost.ActiveXInvokeKind.PropertySet);
                            ocx.RecipDbase = value;
                    }
            }

            [DispId(2)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public virtual int RecipID
            {
                    get
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("RecipID", AxHost.ActiveXInvokeKind.PropertyGet);
                            return ocx.RecipID;
                    }
                    set
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("RecipID", AxHost.ActiveXInvokeKind.PropertySet);
                            ocx.RecipID = value;
                    }
            }

            /// <summary>
            /// The double is passed straight through with no rounding or conversion to an integer
            /// id.
            /// </summary>
            [DispId(3)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public virtual double FolderID
            {
                    get
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("FolderID", AxHost.ActiveXInvokeKind.PropertyGet);
                            return ocx.FolderID;
                    }
                    set
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("FolderID", AxHost.ActiveXInvokeKind.PropertySet);
                            ocx.FolderID = value;
                    }
            }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [DispId(4)]
            public virtual double DticID
            {
                    get
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("DticID", AxHost.ActiveXInvokeKind.PropertyGet);
                            return ocx.DticID;
                    }
                    set
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("DticID", AxHost.ActiveXInvokeKind.PropertySet);
                            ocx.DticID = value;
                    }
            }

            /// <summary>
            /// Typed short to match the control's interface. The wrapper passes any value through
            /// without checking its range.
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [DispId(5)]
            public virtual short ShowAllRecip
            {
                    get
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("ShowAllRecip", AxHost.ActiveXInvokeKind.PropertyGet);
                            return ocx.ShowAllRecip;
                    }
                    set
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("ShowAllRecip", AxHost.ActiveXInvokeKind.PropertySet);
                            ocx.ShowAllRecip = value;
                    }
            }

            [DispId(6)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public virtual short ShowStickyNote
            {
                    get
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("ShowStickyNote", AxHost.ActiveXInvokeKind.PropertyGet);
                            return ocx.ShowStickyNote;
                    }
                    set
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("ShowStickyNote", AxHost.ActiveXInvokeKind.PropertySet);
                            ocx.ShowStickyNote = value;
                    }
            }

            [DispId(7)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public virtual short ShowRecentDTIC
            {
                    get
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("ShowRecentDTIC", AxHost.ActiveXInvokeKind.PropertyGet);
                            return ocx.ShowRecentDTIC;
                    }
                    set
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("ShowRecentDTIC", AxHost.ActiveXInvokeKind.PropertySet);
                            ocx.ShowRecentDTIC = value;
                    }
            }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [DispId(8)]
            public virtual string LogonDomain
            {
                    get
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("LogonDomain", AxHost.ActiveXInvokeKind.PropertyGet);
                            return ocx.LogonDomain;
                    }
                    set
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("LogonDomain", AxHost.ActiveXInvokeKind.PropertySet);
                            ocx.LogonDomain = value;
                    }
            }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [DispId(9)]
            public virtual string DticLink
            {
                    get
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("DticLink", AxHost.ActiveXInvokeKind.PropertyGet);
                            return ocx.DticLink;
                    }
                    set
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("DticLink", AxHost.ActiveXInvokeKind.PropertySet);
                            ocx.DticLink = value;
                    }
            }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [DispId(10)]
            public virtual string ToolbarButtons
            {
                    get
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("ToolbarButtons", AxHost.ActiveXInvokeKind.PropertyGet);
                            return ocx.ToolbarButtons;
                    }
                    set
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("ToolbarButtons", AxHost.ActiveXInvokeKind.PropertySet);
                            ocx.ToolbarButtons = value;
                    }
            }

            [DispId(11)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public virtual string DocuVault
            {
                    get
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("DocuVault", AxHost.ActiveXInvokeKind.PropertyGet);
                            return ocx.DocuVault;
                    }
                    set
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("DocuVault", AxHost.ActiveXInvokeKind.PropertySet);
                            ocx.DocuVault = value;
                    }
            }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [DispId(12)]
            public virtual short FontLoading
            {
                    get
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("FontLoading", AxHost.ActiveXInvokeKind.PropertyGet);
                            return ocx.FontLoading;
                    }
                    set
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("FontLoading", AxHost.ActiveXInvokeKind.PropertySet);
                            ocx.FontLoading = value;
                    }
            }

            /// <summary>
            /// The colour string is handed to the control unparsed, so the wrapper does not
            /// validate its format.
            /// </summary>
            [DispId(13)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public virtual string TreeBGColor
            {
                    get
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("TreeBGColor", AxHost.ActiveXInvokeKind.PropertyGet);
                            return ocx.TreeBGColor;
                    }
                    set
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("TreeBGColor", AxHost.ActiveXInvokeKind.PropertySet);
                            ocx.TreeBGColor = value;
                    }
            }

            [DispId(14)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public virtual string ListBGColor
            {
                    get
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("ListBGColor", AxHost.ActiveXInvokeKind.PropertyGet);
                            return ocx.ListBGColor;
                    }
                    set
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("ListBGColor", AxHost.ActiveXInvokeKind.PropertySet);
                            ocx.ListBGColor = value;
                    }
            }

            [DispId(15)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public virtual string DocBGColor
            {
                    get
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("DocBGColor", AxHost.ActiveXInvokeKind.PropertyGet);
                            return ocx.DocBGColor;
                    }
                    set
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("DocBGColor", AxHost.ActiveXInvokeKind.PropertySet);
                            ocx.DocBGColor = value;
                    }
            }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [DispId(16)]
            public virtual string ColHdrCreator
            {
                    get
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("ColHdrCreator", AxHost.ActiveXInvokeKind.PropertyGet);
                            return ocx.ColHdrCreator;
                    }
                    set
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("ColHdrCreator", AxHost.ActiveXInvokeKind.PropertySet);
                            ocx.ColHdrCreator = value;
                    }
            }

            [DispId(17)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public virtual string ColHdrCreated
            {
                    get
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("ColHdrCreated", AxHost.ActiveXInvokeKind.PropertyGet);
                            return ocx.ColHdrCreated;
                    }
                    set
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("ColHdrCreated", AxHost.ActiveXInvokeKind.PropertySet);
                            ocx.ColHdrCreated = value;
                    }
            }

            [DispId(18)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public virtual string ColHdrTitle
            {
                    get
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("ColHdrTitle", AxHost.ActiveXInvokeKind.PropertyGet);
                            return ocx.ColHdrTitle;
                    }
                    set
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("ColHdrTitle", AxHost.ActiveXInvokeKind.PropertySet);
                            ocx.ColHdrTitle = value;
                    }
            }

            [DispId(19)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public virtual string ColHdrSubject
            {
                    get
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("ColHdrSubject", AxHost.ActiveXInvokeKind.PropertyGet);
                            return ocx.ColHdrSubject;
                    }
                    set
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("ColHdrSubject", AxHost.ActiveXInvokeKind.PropertySet);
                            ocx.ColHdrSubject = value;
                    }
            }

            [DispId(20)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public virtual int ImageQuality
            {
                    get
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("ImageQuality", AxHost.ActiveXInvokeKind.PropertyGet);
                            return ocx.ImageQuality;
                    }
                    set
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("ImageQuality", AxHost.ActiveXInvokeKind.PropertySet);
                            ocx.ImageQuality = value;
                    }
            }

            [DispId(21)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public virtual string LogonDlgTitle
            {
                    get
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("LogonDlgTitle", AxHost.ActiveXInvokeKind.PropertyGet);
                            return ocx.LogonDlgTitle;
                    }
                    set
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("LogonDlgTitle", AxHost.ActiveXInvokeKind.PropertySet);
                            ocx.LogonDlgTitle = value;
                    }
            }

            [DispId(22)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public virtual string LogoffDlgTitle
            {
                    get
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("LogoffDlgTitle", AxHost.ActiveXInvokeKind.PropertyGet);
                            return ocx.LogoffDlgTitle;
                    }
                    set
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("LogoffDlgTitle", AxHost.ActiveXInvokeKind.PropertySet);
                            ocx.LogoffDlgTitle = value;
                    }
            }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [DispId(23)]
            public virtual short ToolbarPos
            {
                    get
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("ToolbarPos", AxHost.ActiveXInvokeKind.PropertyGet);
                            return ocx.ToolbarPos;
                    }
                    set
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("ToolbarPos", AxHost.ActiveXInvokeKind.PropertySet);
                            ocx.ToolbarPos = value;
                    }
            }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [DispId(24)]
            public virtual short EmailClient
            {
                    get
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("EmailClient", AxHost.ActiveXInvokeKind.PropertyGet);
                            return ocx.EmailClient;
                    }
                    set
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("EmailClient", AxHost.ActiveXInvokeKind.PropertySet);
                            ocx.EmailClient = value;
                    }
            }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [DispId(44)]
            public virtual short LogoffOnLeave
            {
                    get
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("LogoffOnLeave", AxHost.ActiveXInvokeKind.PropertyGet);
                            return ocx.LogoffOnLeave;
                    }
                    set
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("LogoffOnLeave", AxHost.ActiveXInvokeKind.PropertySet);
                            ocx.LogoffOnLeave = value;
                    }
            }

            /// <summary>
            /// An int rather than a bool, and passed through unchanged. The wrapper does not limit
            /// the value to 0 or 1.
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [DispId(45)]
            public virtual int ToolbarVisible
            {
                    get
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("ToolbarVisible", AxHost.ActiveXInvokeKind.PropertyGet);
                            return ocx.ToolbarVisible;
                    }
                    set
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("ToolbarVisible", AxHost.ActiveXInvokeKind.PropertySet);
                            ocx.ToolbarVisible = value;
                    }
            }

            [DispId(52)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public virtual int RefreshInterval
            {
                    get
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("RefreshInterval", AxHost.ActiveXInvokeKind.PropertyGet);
                            return ocx.RefreshInterval;
                    }
                    set
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("RefreshInterval", AxHost.ActiveXInvokeKind.PropertySet);
                            ocx.RefreshInterval = value;
                    }
            }

            [DispId(53)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public virtual string InitOutputRecipCrit
            {
                    get
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("InitOutputRecipCrit", AxHost.ActiveXInvokeKind.PropertyGet);
                            return ocx.InitOutputRecipCrit;
                    }
                    set
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("InitOutputRecipCrit", AxHost.ActiveXInvokeKind.PropertySet);
                            ocx.InitOutputRecipCrit = value;
                    }
            }

            [DispId(54)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public virtual string DocumentTitle
            {
                    get
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("DocumentTitle", AxHost.ActiveXInvokeKind.PropertyGet);
                            return ocx.DocumentTitle;
                    }
                    set
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("DocumentTitle", AxHost.ActiveXInvokeKind.PropertySet);
                            ocx.DocumentTitle = value;
                    }
            }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [DispId(55)]
            public virtual string DocumentTicketTitle
            {
                    get
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("DocumentTicketTitle", AxHost.ActiveXInvokeKind.PropertyGet);
                            return ocx.DocumentTicketTitle;
                    }
                    set
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("DocumentTicketTitle", AxHost.ActiveXInvokeKind.PropertySet);
                            ocx.DocumentTicketTitle = value;
                    }
            }

            [DispId(56)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public virtual int EnableDocLevelMetaData
            {
                    get
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("EnableDocLevelMetaData", AxHost.ActiveXInvokeKind.PropertyGet);
                            return ocx.EnableDocLevelMetaData;
                    }
                    set
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("EnableDocLevelMetaData", AxHost.ActiveXInvokeKind.PropertySet);
                            ocx.EnableDocLevelMetaData = value;
                    }
            }

            /// <summary>
            /// Unlike the short-typed Show properties above, this one is a bool. COM interop
            /// marshals it as a VARIANT_BOOL.
            /// </summary>
            [DispId(68)]
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public virtual bool ShowBrowserTree
            {
                    get
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("ShowBrowserTree", AxHost.ActiveXInvokeKind.PropertyGet);
                            return ocx.ShowBrowserTree;
                    }
                    set
                    {
                            if( ocx == null )
                                    throw new AxHost.InvalidActiveXStateException("ShowBrowserTree", AxHost.ActiveXInvokeKind.PropertySet);
                            ocx.ShowBrowserTree = value;
                    }
            }

            #endregion

            #region Event Multicaster
            /// <summary>
            /// These events fire only if CreateSink connected the sink. Each one is raised from the
            /// control's callback through the multicaster below.
            /// </summary>
            public event _DCypressInboxEvents_OnButtonClickedEventHandler OnButtonClicked;
            public event _DCypressInboxEvents_OnRouteEventHandler OnRoute;
            public event _DCypressInboxEvents_OnEmailEventHandler OnEmail;
            public event _DCypressInboxEvents_OnPrintEventHandler OnPrint;
            public event _DCypressInboxEvents_BeforeDocumentChangeEventHandler BeforeDocumentChange;
            public event _DCypressInboxEvents_AfterDocumentChangeEventHandler AfterDocumentChange;
            public event _DCypressInboxEvents_OnStampActivateEventHandler OnStampActivate;
            public event _DCypressInboxEvents_AfterPageChangeEventHandler AfterPageChange;
            public event _DCypressInboxEvents_OnFaxEventHandler OnFax;
            public event _DCypressInboxEvents_OnSelectionChangedEventHandler OnSelectionChanged;
            public event _DCypressInboxEvents_OnInactiveStampDblClickedEventHandler OnInactiveStampDblClicked;
            public event _DCypressInboxEvents_OnStampAllowedEventHandler OnStampAllowed;
            public event _DCypressInboxEvents_RequestActivatingStampEventHandler RequestActivatingStamp;
            public event _DCypressInboxEvents_OnInactiveStampClickedEventHandler OnInactiveStampClicked;
            public event _DCypressInboxEvents_AfterTicketViewChangeEventHandler AfterTicketViewChange;
            #endregion


            #region Method Proxies
            /// <summary>
            /// The int result is the control's own return code. The wrapper does not interpret it
            /// or turn it into an exception, so callers must check it.
            /// </summary>
            public virtual int InvokeEmail()
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("InvokeEmail", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.InvokeEmail();
                    return retVal;
            }


            public virtual int InvokeFax()
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("InvokeFax", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.InvokeFax();
                    return retVal;
            }


            /// <summary>
            /// Takes a file name where SetStamp takes a variant. Both are forwarded unchanged, and
            /// the wrapper neither opens nor checks the file.
            /// </summary>
            public virtual int SetStampWithFile(
                            string bsDBName,
                            int lDocID,
                            int lStampType,
                            int lTransparent,
                            string bsFileName,
                            string bsData)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("SetStampWithFile", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.SetStampWithFile(
                                bsDBName,
                                lDocID,
                                lStampType,
                                lTransparent,
                                bsFileName,

                                bsData);
                    return retVal;
            }


            /// <summary>
            /// pvbsData is ref, not out, so C# requires the caller to assign it before the call,
            /// even if only to null. Its contents after the call come from the control as a boxed
            /// variant.
            /// </summary>
            public virtual int GetStampTextData(
                            string bsDBName,
                            int lDocID,
                            int lStampType,
                            ref object pvbsData)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("GetStampTextData", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.GetStampTextData(
                                bsDBName,
                                lDocID,
                                lStampType,
                                ref pvbsData);
                    return retVal;
            }


            public virtual int RouteToInbox(
                            string recipName,
                            string inboxName)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("RouteToInbox", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.RouteToInbox(
                                recipName,
                                inboxName);
                    return retVal;
            }


            public virtual int GetDocumentType()
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("GetDocumentType", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.GetDocumentType();
                    return retVal;
            }


            /// <summary>
            /// Names and values are passed as separate variants. The wrapper does not check that
            /// they pair up, so a length mismatch goes to the control unchanged.
            /// </summary>
            public virtual int SetCurrPageIndexes(
                            object vvaIndexNames,
                            object vvaIndexValues)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("SetCurrPageIndexes", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.SetCurrPageIndexes(
                                vvaIndexNames,
                                vvaIndexValues);
                    return retVal;
            }


            /// <summary>
            /// Both outputs arrive as boxed variants, usually arrays. The wrapper does not check
            /// that names and values line up, so compare their lengths yourself.
            /// </summary>
            public virtual int GetCurrPageIndexes(
                            out object pvvaIndexNames,
                            out object pvvaIndexValues)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("GetCurrPageIndexes", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.GetCurrPageIndexes(
                                out pvvaIndexNames,
                                out pvvaIndexValues);
                    return retVal;
            }


            public virtual int ClearCurrPageIndex(
                            string bsIndexName,
                            object vIndexValue)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("ClearCurrPageIndex", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.ClearCurrPageIndex(
                                bsIndexName,
                                vIndexValue);
                    return retVal;
            }


            /// <summary>
            /// Reached both from code and through the delegate registered in the constructor. It
            /// throws if the control has not been created yet.
            /// </summary>
            public virtual void AboutBox()
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("AboutBox", AxHost.ActiveXInvokeKind.MethodInvoke);
                    ocx.AboutBox();
            }


            public virtual int ShowButton(
                            int lButtonID,
                            int lShow)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("ShowButton", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.ShowButton(
                                lButtonID,
                                lShow);
                    return retVal;
            }


            public virtual int SetButtonState(
                            int lButtonID,
                            int lState)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("SetButtonState", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.SetButtonState(
                                lButtonID,
                                lState);
                    return retVal;
            }


            public virtual int InvokeRoute()
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("InvokeRoute", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.InvokeRoute();
                    return retVal;
            }


            /// <summary>
            /// Outputs are boxed variants. Cast them after checking the return code, because they
            /// may be unset when the call fails.
            /// </summary>
            public virtual int GetActiveDocument(
                            out object pvbsDBName,
                            out object pvlDocID)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("GetActiveDocument", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.GetActiveDocument(
                                out pvbsDBName,
                                out pvlDocID);
                    return retVal;
            }


            /// <summary>
            /// The bitmap and data are opaque variants forwarded as they are. The wrapper does no
            /// conversion from managed images or byte arrays.
            /// </summary>
            public virtual int SetStamp(
                            string bsDBName,
                            int lDocID,
                            int lStampType,
                            int lTransparent,
                            object vbaStampBitmap,
                            object vbaStampData)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("SetStamp", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.SetStamp(
                                bsDBName,
                                lDocID,
                                lStampType,
                                lTransparent,
                                vbaStampBitmap,

                                vbaStampData);
                    return retVal;
            }


            /// <summary>
            /// Both outputs are boxed variants, so the caller must cast them to the expected array
            /// types.
            /// </summary>
            public virtual int GetStamp(
                            string bsDBName,
                            int lDocID,
                            int lStampType,
                            out object pvbaStampBitmap,
                            out object pvbaStampData)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("GetStamp", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.GetStamp(
                                bsDBName,
                                lDocID,
                                lStampType,
                                out pvbaStampBitmap,

                                out pvbaStampData);
                    return retVal;
            }


            public virtual int ClearStamp(
                            string bsDBName,
                            int lDocID,
                            int lStampType)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("ClearStamp", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.ClearStamp(
                                bsDBName,
                                lDocID,
                                lStampType);
                    return retVal;
            }


            public virtual int SetStampActive(
                            string bsDBName,
                            int lDocID,
                            int lStampType,
                            int lSetActive)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("SetStampActive", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.SetStampActive(
                                bsDBName,
                                lDocID,
                                lStampType,
                                lSetActive);
                    return retVal;
            }


            /// <summary>
            /// The icon handle travels as an int. A caller holding an IntPtr converts it before
            /// calling.
            /// </summary>
            public virtual int SetApplicationIcon(
                            int hIcon,
                            int lIconSize)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("SetApplicationIcon", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.SetApplicationIcon(
                                hIcon,
                                lIconSize);
                    return retVal;
            }


            /// <summary>
            /// The page number comes back boxed in an object. Unbox it with a cast after checking
            /// the return code.
            /// </summary>
            public virtual int GetCurrPageNum(
                            out object pvlPageNum)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("GetCurrPageNum", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.GetCurrPageNum(
                                out pvlPageNum);
                    return retVal;
            }


            public virtual int JumpToPage(
                            int lPageNum)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("JumpToPage", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.JumpToPage(
                                lPageNum);
                    return retVal;
            }


            public virtual int SetActiveDocument(
                            int lDocIndex)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("SetActiveDocument", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.SetActiveDocument(
                                lDocIndex);
                    return retVal;
            }


            /// <summary>
            /// The count comes back boxed. It bounds the lDocIndex passed to GetSelectedDocument,
            /// but the wrapper itself checks no range.
            /// </summary>
            public virtual int NumDocumentsSelected(
                            out object pvlNumDocs)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("NumDocumentsSelected", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.NumDocumentsSelected(
                                out pvlNumDocs);
                    return retVal;
            }


            /// <summary>
            /// lDocIndex goes to the control unchecked. The wrapper does not test it against
            /// NumDocumentsSelected.
            /// </summary>
            public virtual int GetSelectedDocument(
                            int lDocIndex,
                            out object pvbsDBName,
                            out object pvlDocID)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("GetSelectedDocument", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.GetSelectedDocument(
                                lDocIndex,
                                out pvbsDBName,
                                out pvlDocID);
                    return retVal;
            }


            public virtual int GetDocumentIndexes(
                            string bsDBName,
                            int lDocID,
                            out object pvvaIndexNames,
                            out object pvvaIndexValues)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("GetDocumentIndexes", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.GetDocumentIndexes(
                                bsDBName,
                                lDocID,
                                out pvvaIndexNames,
                                out pvvaIndexValues);
                    return retVal;
            }


            /// <summary>
            /// Same pairing rule as SetCurrPageIndexes: names and values go through unchecked.
            /// </summary>
            public virtual int SetDocumentIndexes(
                            string bsDBName,
                            int lDocID,
                            object vvaIndexNames,
                            object vvaIndexValues)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("SetDocumentIndexes", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.SetDocumentIndexes(
                                bsDBName,
                                lDocID,
                                vvaIndexNames,

                                vvaIndexValues);
                    return retVal;
            }


            public virtual int PropertyTabsDisplay(
                            int lDlgID,
                            int lTabID,
                            int lDisplay)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("PropertyTabsDisplay", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.PropertyTabsDisplay(
                                lDlgID,
                                lTabID,
                                lDisplay);
                    return retVal;
            }


            /// <summary>
            /// The role count and the name array come back separately as boxed variants. Nothing
            /// here makes sure they agree.
            /// </summary>
            public virtual int GetSecurityRoles(
                            string bsDBName,
                            out object pvlNumOfRoles,
                            out object pvvaRoleNameArray)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("GetSecurityRoles", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.GetSecurityRoles(
                                bsDBName,
                                out pvlNumOfRoles,

                                out pvvaRoleNameArray);
                    return retVal;
            }


            public virtual int SetDocumentSecurityRole(
                            string bsDocDBName,
                            int lDocID,
                            string bsRoleName)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("SetDocumentSecurityRole", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.SetDocumentSecurityRole(
                                bsDocDBName,
                                lDocID,
                                bsRoleName);
                    return retVal;
            }


            /// <summary>
            /// Forwarded directly, with no confirmation or undo in the wrapper.
            /// </summary>
            public virtual int DeleteDocument(
                            string bsDBName,
                            int lDocID)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("DeleteDocument", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.DeleteDocument(
                                bsDBName,
                                lDocID);
                    return retVal;
            }


            public virtual int ShowIndexInCreatorColumn(
                            string bsIndexName,
                            string bsColumnName)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("ShowIndexInCreatorColumn", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.ShowIndexInCreatorColumn(
                                bsIndexName,
                                bsColumnName);
                    return retVal;
            }


            /// <summary>
            /// pageOption is forwarded as a raw int. The wrapper gives its values no meaning of its
            /// own.
            /// </summary>
            public virtual int DoDataIndex(
                            string indexKey,
                            string indexValue,
                            int pageOption)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("DoDataIndex", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.DoDataIndex(
                                indexKey,
                                indexValue,
                                pageOption);
                    return retVal;
            }


            public virtual int ClearDocumentIndex(
                            string bsDBName,
                            int lDocID,
                            string bsIndexName,
                            object vIndexValue)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("ClearDocumentIndex", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.ClearDocumentIndex(
                                bsDBName,
                                lDocID,
                                bsIndexName,
                                vIndexValue);
                    return retVal;
            }


            /// <summary>
            /// pvlExists is ref, so it must be assigned before the call. The result comes back
            /// boxed and must be cast by the caller.
            /// </summary>
            public virtual int StampExists(
                            string bsDBName,
                            int lDocID,
                            int lStampType,
                            ref object pvlExists)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("StampExists", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.StampExists(
                                bsDBName,
                                lDocID,
                                lStampType,
                                ref pvlExists);
                    return retVal;
            }


            public virtual int ClearDocumentSecurityRole(
                            string bsDocDBName,
                            int lDocID,
                            string bsRoleName)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("ClearDocumentSecurityRole", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.ClearDocumentSecurityRole(
                                bsDocDBName,
                                lDocID,
                                bsRoleName);
                    return retVal;
            }


            public virtual int SetMetaData(
                            string bsDBName,
                            int lDocID,
                            string bsMetaData)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("SetMetaData", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.SetMetaData(
                                bsDBName,
                                lDocID,
                                bsMetaData);
                    return retVal;
            }


            /// <summary>
            /// ref parameter: assign pvbsMetaData before calling. The returned value is a boxed
            /// variant that the caller has to cast.
            /// </summary>
            public virtual int GetMetaData(
                            string bsDBName,
                            int lDocID,
                            ref object pvbsMetaData)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("GetMetaData", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.GetMetaData(
                                bsDBName,
                                lDocID,
                                ref pvbsMetaData);
                    return retVal;
            }


            public virtual int ClearMetaData(
                            string bsDBName,
                            int lDocID)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("ClearMetaData", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.ClearMetaData(
                                bsDBName,
                                lDocID);
                    return retVal;
            }


            /// <summary>
            /// lTimeOutSec is forwarded unchanged. The wrapper adds no waiting, retry or timeout of
            /// its own.
            /// </summary>
            public virtual int AcquireDocLock(
                            int lTimeOutSec)
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("AcquireDocLock", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.AcquireDocLock(
                                lTimeOutSec);
                    return retVal;
            }


            public virtual int ReleaseDocLock()
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("ReleaseDocLock", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.ReleaseDocLock();
                    return retVal;
            }


            public virtual int DeleteSelectedDTIC()
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("DeleteSelectedDTIC", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.DeleteSelectedDTIC();
                    return retVal;
            }


            public virtual int InvokePrint()
            {
                    if( ocx == null )
                            throw new AxHost.InvalidActiveXStateException("InvokePrint", AxHost.ActiveXInvokeKind.MethodInvoke);
                    int retVal = ocx.InvokePrint();
                    return retVal;
            }

            #endregion

            /// <summary>
            /// Any failure to connect is swallowed. If that happens, none of the events below are
            /// ever raised and nothing reports it, so a missing event usually means this step
            /// failed.
            /// </summary>
            protected override void CreateSink()
            {
                    // Create a new instance of our event multicaster.
                    try 
                    {
                            // The multicaster holds a reference back to this control so it can
                            // raise the managed events. It stays reachable through the connection
                            // for as long as the cookie is connected.
                            eventMulticaster = new AxCypressInboxEventMulticaster(this);
                            // The cookie subscribes eventMulticaster to the control's
                            // _DCypressInboxEvents connection point. It needs ocx already set by
                            // AttachInterfaces, and the multicaster must exist first because it is
                            // the sink being connected.
                            cookie = new AxHost.ConnectionPointCookie( ocx, eventMulticaster, typeof(CYPRESSINBOXLib._DCypressInboxEvents) );
                    }
                    catch( Exception ) 
                    {
                    }
            }
            #region AxHost Supporting Code
            /// <summary>
            /// Disconnect releases the control's reference to the multicaster. Any exception here
            /// is swallowed so control teardown can continue.
            /// </summary>
            protected override void DetachSink()
            {
                    try 
                    {
                            // If CreateSink failed before assigning cookie, this call throws and
                            // the catch absorbs it.
                            cookie.Disconnect();
                    }
                    catch( Exception ) 
                    {
                    }
            }
            /// <summary>
            /// The sink object registered with the control. It is kept in a field so it stays alive
            /// for as long as the connection lasts.
            /// </summary>
            private AxCypressInboxEventMulticaster eventMulticaster;
            /// <summary>
            /// Kept so DetachSink can disconnect. It stays null if CreateSink threw before
            /// assigning it.
            /// </summary>
            private AxHost.ConnectionPointCookie cookie;

#if DUPLICATE_TYPES // built once: the public AxCypressInboxEventMulticaster in AxCypress.Inbox.cs, whose signatures match the event interface
            // This class implements a type-safe and event-safe bridge between 
            // the unmanaged COM connection point semantics and the managed 
            // event representation.
            internal class AxCypressInboxEventMulticaster : CYPRESSINBOXLib._DCypressInboxEvents
            {

                    /// <summary>
                    /// The back reference is used only to test and raise the parent's events. The
                    /// multicaster keeps no other state.
                    /// </summary>
                    private AxCypressInbox parent;

                    /// <summary>
                    /// Created once per CreateSink. The parent passed in becomes the sender of
                    /// every raised event.
                    /// </summary>
                    public AxCypressInboxEventMulticaster(AxCypressInbox parent)
                    {
                            this.parent = parent;
                    }

                    public void OnButtonClicked(int ButtonID, int ButtonState)
                    {
                            // Checking for subscribers first avoids building the args when nobody
                            // listens. The Raise method checks again before invoking.
                            if (parent.OnButtonClicked!= null)
                                    parent.RaiseOnOnButtonClicked(parent,new AxCYPRESSINBOXLib._DCypressInboxEvents_OnButtonClickedEvent(ButtonID, ButtonState));
                            return;
                    }
                    public void OnRoute(string DBName, int DocID, int Retention)
                    {
                            if (parent.OnRoute!= null)
                                    parent.RaiseOnOnRoute(parent,new AxCYPRESSINBOXLib._DCypressInboxEvents_OnRouteEvent(DBName, DocID, Retention));
                            return;
                    }
                    public void OnEmail(string DBName, int DocID, int Retention)
                    {
                            if (parent.OnEmail!= null)
                                    parent.RaiseOnOnEmail(parent,new AxCYPRESSINBOXLib._DCypressInboxEvents_OnEmailEvent(DBName, DocID, Retention));
                            return;
                    }
                    public void OnPrint(string DBName, int DocID, int Retention, ref bool bCancel)
                    {
                            // With no OnPrint subscriber the args are never built and bCancel
                            // returns exactly as the control passed it.
                            if (parent.OnPrint!= null)
                            {
                                    // Build the args before raising so the same object can be read
                                    // again after every handler has run. All subscribers share
                                    // this one instance, so the value the last handler leaves in
                                    // bCancel is the one returned.
                                    AxCYPRESSINBOXLib._DCypressInboxEvents_OnPrintEvent printEvent = new AxCYPRESSINBOXLib._DCypressInboxEvents_OnPrintEvent(DBName, DocID, Retention, ref bCancel);
                                    parent.RaiseOnOnPrint(parent, printEvent);
                                    // Copy the handler's answer back into the COM ref parameter.
                                    // The event args took a copy of bCancel when they were built,
                                    // so without this line a handler setting e.bCancel would never
                                    // reach the control.
                                    bCancel = printEvent.bCancel;
                            }
                            return;
                    }
                    public void BeforeDocumentChange()
                    {
                            if (parent.BeforeDocumentChange!= null)
                                    parent.RaiseOnBeforeDocumentChange(parent,new AxCYPRESSINBOXLib._DCypressInboxEvents_BeforeDocumentChangeEvent());
                            return;
                    }
                    public void AfterDocumentChange()
                    {
                            if (parent.AfterDocumentChange!= null)
                                    parent.RaiseOnAfterDocumentChange(parent,new AxCYPRESSINBOXLib._DCypressInboxEvents_AfterDocumentChangeEvent());
                            return;
                    }
                    public void OnStampActivate(int StampType, string StampSource, string DBName, int DocID)
                    {
                            if (parent.OnStampActivate!= null)
                                    parent.RaiseOnOnStampActivate(parent,new AxCYPRESSINBOXLib._DCypressInboxEvents_OnStampActivateEvent(StampType, StampSource, DBName, DocID));
                            return;
                    }
                    public void AfterPageChange()
                    {
                            if (parent.AfterPageChange!= null)
                                    parent.RaiseOnAfterPageChange(parent,new AxCYPRESSINBOXLib._DCypressInboxEvents_AfterPageChangeEvent());
                            return;
                    }
                    public void OnFax(string DBName, int DocID, int Retention, ref bool bCancel)
                    {
                            // With no OnFax subscriber, bCancel is left as the control sent it.
                            if (parent.OnFax!= null)
                            {
                                    // One args object is shared by every subscribed handler. A
                                    // later handler can overwrite an earlier handler's bCancel,
                                    // and only the final value is copied back.
                                    AxCYPRESSINBOXLib._DCypressInboxEvents_OnFaxEvent faxEvent = new AxCYPRESSINBOXLib._DCypressInboxEvents_OnFaxEvent(DBName, DocID, Retention, ref bCancel);
                                    parent.RaiseOnOnFax(parent, faxEvent);
                                    // Copy the handler's answer back into the COM ref parameter.
                                    // The args hold their own copy of bCancel, so a cancel set by
                                    // a handler is lost unless it is written back here.
                                    bCancel = faxEvent.bCancel;
                            }
                            return;
                    }
                    public void OnSelectionChanged()
                    {
                            if (parent.OnSelectionChanged!= null)
                                    parent.RaiseOnOnSelectionChanged(parent,new AxCYPRESSINBOXLib._DCypressInboxEvents_OnSelectionChangedEvent());
                            return;
                    }
                    public void OnInactiveStampDblClicked(int StampType, int X, int Y)
                    {
                            if (parent.OnInactiveStampDblClicked!= null)
                                    parent.RaiseOnOnInactiveStampDblClicked(parent,new AxCYPRESSINBOXLib._DCypressInboxEvents_OnInactiveStampDblClickedEvent(StampType, X, Y));
                            return;
                    }
                    public void OnStampAllowed(int StampType, ref bool bStampAllowed)
                    {
                            // With no OnStampAllowed subscriber, bStampAllowed is left as the
                            // control sent it.
                            if (parent.OnStampAllowed!= null)
                            {
                                    // All handlers see this one args object, so whichever handler
                                    // sets bStampAllowed last decides the result. If nobody is
                                    // subscribed, the ref value goes back to the control
                                    // untouched.
                                    AxCYPRESSINBOXLib._DCypressInboxEvents_OnStampAllowedEvent stampAllowedEvent = new AxCYPRESSINBOXLib._DCypressInboxEvents_OnStampAllowedEvent(StampType, ref bStampAllowed);
                                    parent.RaiseOnOnStampAllowed(parent, stampAllowedEvent);
                                    // Write the handler's decision back through the ref parameter
                                    // so the control sees it. The args copied bStampAllowed when
                                    // built, and changes to that copy go nowhere by themselves.
                                    bStampAllowed = stampAllowedEvent.bStampAllowed;
                            }
                            return;
                    }
                    public void RequestActivatingStamp()
                    {
                            if (parent.RequestActivatingStamp!= null)
                                    parent.RaiseOnRequestActivatingStamp(parent,new AxCYPRESSINBOXLib._DCypressInboxEvents_RequestActivatingStampEvent());
                            return;
                    }
                    public void OnInactiveStampClicked(int StampType, int X, int Y)
                    {
                            if (parent.OnInactiveStampClicked!= null)
                                    parent.RaiseOnOnInactiveStampClicked(parent,new AxCYPRESSINBOXLib._DCypressInboxEvents_OnInactiveStampClickedEvent(StampType, X, Y));
                            return;
                    }
                    public void AfterTicketViewChange()
                    {
                            if (parent.AfterTicketViewChange!= null)
                                    parent.RaiseOnAfterTicketViewChange(parent,new AxCYPRESSINBOXLib._DCypressInboxEvents_AfterTicketViewChangeEvent());
                            return;
                    }

            };
#endif
            /// <summary>
            /// Handlers run synchronously on the thread the control fires the event on, in
            /// subscription order. An exception from a handler propagates out of the multicaster
            /// method.
            /// </summary>
            internal void RaiseOnOnButtonClicked(object sender, AxCYPRESSINBOXLib._DCypressInboxEvents_OnButtonClickedEvent e)
            {
                    if (OnButtonClicked != null)
                            OnButtonClicked(sender, e);
            }
            internal void RaiseOnOnRoute(object sender, AxCYPRESSINBOXLib._DCypressInboxEvents_OnRouteEvent e)
            {
                    if (OnRoute != null)
                            OnRoute(sender, e);
            }
            internal void RaiseOnOnEmail(object sender, AxCYPRESSINBOXLib._DCypressInboxEvents_OnEmailEvent e)
            {
                    if (OnEmail != null)
                            OnEmail(sender, e);
            }
            /// <summary>
            /// The multicaster reads e.pvRetCode after this returns, so handlers must set it before
            /// returning. Deferring the change to a later callback has no effect.
            /// </summary>
            internal void RaiseOnOnPrint(object sender, AxCYPRESSINBOXLib._DCypressInboxEvents_OnPrintEvent e)
            {
                    if (OnPrint != null)
                            OnPrint(sender, e);
            }
            internal void RaiseOnBeforeDocumentChange(object sender, AxCYPRESSINBOXLib._DCypressInboxEvents_BeforeDocumentChangeEvent e)
            {
                    if (BeforeDocumentChange != null)
                            BeforeDocumentChange(sender, e);
            }
            internal void RaiseOnAfterDocumentChange(object sender, AxCYPRESSINBOXLib._DCypressInboxEvents_AfterDocumentChangeEvent e)
            {
                    if (AfterDocumentChange != null)
                            AfterDocumentChange(sender, e);
            }
            internal void RaiseOnOnStampActivate(object sender, AxCYPRESSINBOXLib._DCypressInboxEvents_OnStampActivateEvent e)
            {
                    if (OnStampActivate != null)
                            OnStampActivate(sender, e);
            }
            internal void RaiseOnAfterPageChange(object sender, AxCYPRESSINBOXLib._DCypressInboxEvents_AfterPageChangeEvent e)
            {
                    if (AfterPageChange != null)
                            AfterPageChange(sender, e);
            }
            /// <summary>
            /// Handlers must set e.pvlRetCode before returning. The value is copied back to the
            /// control only once, right after this call.
            /// </summary>
            internal void RaiseOnOnFax(object sender, AxCYPRESSINBOXLib._DCypressInboxEvents_OnFaxEvent e)
            {
                    if (OnFax != null)
                            OnFax(sender, e);
            }
            internal void RaiseOnOnSelectionChanged(object sender, AxCYPRESSINBOXLib._DCypressInboxEvents_OnSelectionChangedEvent e)
            {
                    if (OnSelectionChanged != null)
                            OnSelectionChanged(sender, e);
            }
            internal void RaiseOnOnInactiveStampDblClicked(object sender, AxCYPRESSINBOXLib._DCypressInboxEvents_OnInactiveStampDblClickedEvent e)
            {
                    if (OnInactiveStampDblClicked != null)
                            OnInactiveStampDblClicked(sender, e);
            }
            /// <summary>
            /// e.lStampAllowed only informs the handlers; nothing is read back from it after this
            /// call.
            /// </summary>
            internal void RaiseOnOnStampAllowed(object sender, AxCYPRESSINBOXLib._DCypressInboxEvents_OnStampAllowedEvent e)
            {
                    if (OnStampAllowed != null)
                            OnStampAllowed(sender, e);
            }
            internal void RaiseOnRequestActivatingStamp(object sender, AxCYPRESSINBOXLib._DCypressInboxEvents_RequestActivatingStampEvent e)
            {
                    if (RequestActivatingStamp != null)
                            RequestActivatingStamp(sender, e);
            }
            internal void RaiseOnOnInactiveStampClicked(object sender, AxCYPRESSINBOXLib._DCypressInboxEvents_OnInactiveStampClickedEvent e)
            {
                    if (OnInactiveStampClicked != null)
                            OnInactiveStampClicked(sender, e);
            }
            internal void RaiseOnAfterTicketViewChange(object sender, AxCYPRESSINBOXLib._DCypressInboxEvents_AfterTicketViewChangeEvent e)
            {
                    if (AfterTicketViewChange != null)
                            AfterTicketViewChange(sender, e);
            }
            /// <summary>
            /// ocx is set only here. Until AxHost calls this after creating the control, every
            /// property and method proxy throws InvalidActiveXStateException.
            /// </summary>
            protected override void AttachInterfaces()
            {
                    try 
                    {
                            // If GetOcx returns an object that does not implement _DCypressInbox,
                            // the cast throws and the exception is swallowed. ocx stays null, and
                            // every proxy call throws InvalidActiveXStateException instead.
                            ocx = (CYPRESSINBOXLib._DCypressInbox)GetOcx();
                    }
                    catch( Exception ) 
                    {
                    }
            }
            #endregion

    }
}
