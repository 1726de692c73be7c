/*
 * Declares the managed COM interop surface of an ActiveX inbox control. It has a dispatch
 * interface for the control's properties and methods, and a source interface whose members the
 * control calls back. Delegates match several of those callbacks, and a coclass interface ties
 * them together. Both interfaces are IDispatch-only, so every call and every event is routed by
 * its DispId; the numbers and parameter types must agree with the control's type library, while
 * the member names only matter to C# callers. Values returned through out or ref object parameters
 * travel as VARIANTs and arrive as boxed objects the caller must cast.
 */
namespace CYPRESSINBOXLib {
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    // Definition of Delegates 
    
    [ComVisible(false)]
    public delegate void _DCypressInboxEvents_OnButtonClickedEventHandler ([In] int lButtonID);

    /// <summary>
    /// Handler type for OnEmail (DispId 3 of the event interface). As with any C# out parameter,
    /// the handler must assign pvRetCode before returning, and that value goes back to the control
    /// as a VARIANT.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DCypressInboxEvents_OnEmailEventHandler (
        [Out(), MarshalAs(UnmanagedType.Struct)] out object pvRetCode);

    /// <summary>
    /// Mirrors BeforeDocumentChange (DispId 5) parameter for parameter and in the same order. The
    /// handler sees the database name, the document ID and the int lCanCancel, and it reports back
    /// to the control only through pvlRetCode.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DCypressInboxEvents_BeforeDocumentChangeEventHandler ([In,
        MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID, [In] int lCanCancel,
        [Out(), MarshalAs(UnmanagedType.Struct)] out object pvlRetCode);

    /// <summary>
    /// Mirrors AfterDocumentChange (DispId 6). It has no out parameter, so unlike the Before
    /// variant it cannot pass anything back to the control.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DCypressInboxEvents_AfterDocumentChangeEventHandler ([In,
        MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID);

    /// <summary>
    /// Mirrors AfterPageChange (DispId 8): the same database-name and document-ID pair as the
    /// document events, plus the page number as an int.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DCypressInboxEvents_AfterPageChangeEventHandler ([In,
        MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID, [In] int lPageNum);

    /// <summary>
    /// Same shape as the OnEmail handler even though its parameter is named pvlRetCode; marshaling
    /// depends only on position, direction and type, never on the name.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DCypressInboxEvents_OnFaxEventHandler ([Out(),
        MarshalAs(UnmanagedType.Struct)] out object pvlRetCode);

    /// <summary>
    /// Mirrors AfterTicketViewChange (DispId 15), whose only argument is the int view type passed
    /// in by the control.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DCypressInboxEvents_AfterTicketViewChangeEventHandler (
        [In] int lViewType);

    /// <summary>
    /// Dispatch interface through which callers drive the control. Because it is
    /// InterfaceIsIDispatch, the runtime turns each member call into an IDispatch invoke by DispId,
    /// so renaming a member is harmless but changing its DispId or parameter types breaks the call.
    /// FHidden marks it as hidden in type-library browsers, and the CypressInbox coclass interface
    /// reuses its GUID.
    /// </summary>
    [ComImport()]
    [Guid("9F73A956-3084-11D3-8C1B-006008B059FF")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DCypressInbox {
        
        /// <summary>
        /// The control's properties, with the DispIds and types that the AxCypressInbox wrapper (002)
        /// forwards: 1 to 24, 44, 45, 52 to 56 and 68.
        /// </summary>
        [DispId(1)] string RecipDbase { get; set; }
        [DispId(2)] int RecipID { get; set; }
        /// <summary>
        /// FolderID and DticID are doubles, whereas document IDs elsewhere in this interface are
        /// int; values assigned here must be given as double.
        /// </summary>
        [DispId(3)] double FolderID { get; set; }
        [DispId(4)] double DticID { get; set; }
        /// <summary>
        /// The Show flags here are short, ToolbarVisible and EnableDocLevelMetaData are int, and
        /// ShowBrowserTree is bool. Each must be set with its declared type, because the VARIANT
        /// type sent to the control follows the C# type.
        /// </summary>
        [DispId(5)] short ShowAllRecip { get; set; }
        [DispId(6)] short ShowStickyNote { get; set; }
        [DispId(7)] short ShowRecentDTIC { get; set; }
        [DispId(8)] string LogonDomain { get; set; }
        [DispId(9)] string DticLink { get; set; }
        [DispId(10)] string ToolbarButtons { get; set; }
        [DispId(11)] string DocuVault { get; set; }
        [DispId(12)] short FontLoading { get; set; }
        [DispId(13)] string TreeBGColor { get; set; }
        [DispId(14)] string ListBGColor { get; set; }
        [DispId(15)] string DocBGColor { get; set; }
        [DispId(16)] string ColHdrCreator { get; set; }
        [DispId(17)] string ColHdrCreated { get; set; }
        [DispId(18)] string ColHdrTitle { get; set; }
        [DispId(19)] string ColHdrSubject { get; set; }
        [DispId(20)] int ImageQuality { get; set; }
        [DispId(21)] string LogonDlgTitle { get; set; }
        [DispId(22)] string LogoffDlgTitle { get; set; }
        [DispId(23)] short ToolbarPos { get; set; }
        [DispId(24)] short EmailClient { get; set; }
        [DispId(44)] short LogoffOnLeave { get; set; }
        [DispId(45)] int ToolbarVisible { get; set; }
        [DispId(52)] int RefreshInterval { get; set; }
        [DispId(53)] string InitOutputRecipCrit { get; set; }
        [DispId(54)] string DocumentTitle { get; set; }
        [DispId(55)] string DocumentTicketTitle { get; set; }
        [DispId(56)] int EnableDocLevelMetaData { get; set; }
        /// <summary>
        /// The only bool property; over IDispatch a C# bool travels as a VARIANT_BOOL rather than
        /// as the short or int used by the other flags.
        /// </summary>
        [DispId(68)] bool ShowBrowserTree { get; set; }
        
        /// <summary>
        /// Every method here is PreserveSig with InternalCall and has no managed body: the
        /// runtime's COM interop performs the dispatch call, and the int the caller sees is the
        /// method's result.
        /// </summary>
        [DispId(25)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int ShowButton([In] int lButtonID, [In] int lShow);
        
        [DispId(26)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int SetButtonState([In] int lButtonID, [In] int lState);
        
        [DispId(27)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int InvokeRoute();
        
        /// <summary>
        /// Most methods name a document by a database-name string plus an int document ID. This one
        /// returns that pair as two VARIANT out values, so the caller must unbox them before
        /// passing them back into other methods.
        /// </summary>
        [DispId(28)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetActiveDocument(
            [MarshalAs(UnmanagedType.Struct)] out object pvbsDBName, [MarshalAs(UnmanagedType.Struct)] out object pvlDocID);
        
        /// <summary>
        /// The stamp bitmap and stamp data go in as VARIANT objects, and GetStamp (DispId 30)
        /// returns the same two pieces as out VARIANTs. lStampType selects which stamp on the
        /// document is meant.
        /// </summary>
        [DispId(29)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int SetStamp([In, MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID,
            [In] int lStampType, [In] int lTransparent, [In,
            MarshalAs(UnmanagedType.Struct)] object vbaStampBitmap, [In,
            MarshalAs(UnmanagedType.Struct)] object vbaStampData);
        
        [DispId(30)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetStamp([In, MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID,
            [In] int lStampType, [Out(), MarshalAs(UnmanagedType.Struct)] out object pvbaStampBitmap,
            [Out(), MarshalAs(UnmanagedType.Struct)] out object pvbaStampData);
        
        [DispId(31)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int ClearStamp([In, MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID,
            [In] int lStampType);
        
        [DispId(32)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int SetStampActive([In, MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID,
            [In] int lStampType, [In] int lSetActive);
        
        [DispId(33)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int SetApplicationIcon([In, ComAliasName("stdole.OLE_HANDLE")] int hIcon,
            [In] int lIconSize);
        
        [DispId(34)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetCurrPageNum([Out(), MarshalAs(UnmanagedType.Struct)] out object pvlPageNum);
        
        [DispId(35)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int JumpToPage([In] int lPageNum);
        
        [DispId(36)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int SetActiveDocument([In] int lDocIndex);
        
        /// <summary>
        /// Works by position in the selection, not by document ID. A caller can read the count from
        /// NumDocumentsSelected and then call GetSelectedDocument once per index; the valid index
        /// range is decided by the control.
        /// </summary>
        [DispId(37)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int NumDocumentsSelected([Out(), MarshalAs(UnmanagedType.Struct)] out object pvlNumDocs);
        
        [DispId(38)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetSelectedDocument([In] int lDocIndex, [Out(),
            MarshalAs(UnmanagedType.Struct)] out object pvbsDBName, [Out(),
            MarshalAs(UnmanagedType.Struct)] out object pvlDocID);
        
        /// <summary>
        /// Index names and values come back as two separate VARIANT out values rather than one
        /// structure. SetDocumentIndexes (DispId 40) takes the same two VARIANTs as input.
        /// </summary>
        [DispId(39)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetDocumentIndexes([In, MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID,
            [Out(), MarshalAs(UnmanagedType.Struct)] out object pvvaIndexNames,
            [Out(), MarshalAs(UnmanagedType.Struct)] out object pvvaIndexValues);
        
        [DispId(40)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int SetDocumentIndexes([In, MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID,
            [In, MarshalAs(UnmanagedType.Struct)] object vvaIndexNames, [In,
            MarshalAs(UnmanagedType.Struct)] object vvaIndexValues);
        
        [DispId(41)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int PropertyTabsDisplay([In] int lDlgID, [In] int lTabID, [In] int lDisplay);
        
        [DispId(42)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetSecurityRoles([In, MarshalAs(UnmanagedType.BStr)] string bsDBName,
            [Out(), MarshalAs(UnmanagedType.Struct)] out object pvlNumOfRoles,
            [Out(), MarshalAs(UnmanagedType.Struct)] out object pvvaRoleNameArray);
        
        [DispId(43)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int SetDocumentSecurityRole([In, MarshalAs(UnmanagedType.BStr)] string bsDocDBName,
            [In] int lDocID, [In, MarshalAs(UnmanagedType.BStr)] string bsRoleName);
        
        /// <summary>
        /// DispIds 44 and 45, 52 to 56, 68 and 1 to 24 belong to the properties above. The numbers
        /// only have to match existing members and do not need to be
        /// consecutive.
        /// </summary>
        [DispId(46)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int DeleteDocument([In, MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID);
        
        [DispId(47)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int ShowIndexInCreatorColumn([In, MarshalAs(UnmanagedType.BStr)] string bsIndexName,
            [In, MarshalAs(UnmanagedType.BStr)] string bsColumnName);
        
        [DispId(48)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int DoDataIndex([In, MarshalAs(UnmanagedType.BStr)] string IndexKey, [In,
            MarshalAs(UnmanagedType.BStr)] string IndexValue, [In] int PageOption);
        
        [DispId(49)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int ClearDocumentIndex([In, MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID,
            [In, MarshalAs(UnmanagedType.BStr)] string bsIndexName, [In,
            MarshalAs(UnmanagedType.Struct)] object vIndexValue);
        
        /// <summary>
        /// pvlExists is ref rather than out, so the caller must initialise the object variable
        /// before the call. The control may read it, and it writes its answer into it.
        /// </summary>
        [DispId(50)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int StampExists([In, MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID,
            [In] int lStampType, [In, Out, MarshalAs(UnmanagedType.Struct)] ref object pvlExists);
        
        [DispId(51)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int ClearDocumentSecurityRole([In, MarshalAs(UnmanagedType.BStr)] string bsDocDBName,
            [In] int lDocID, [In, MarshalAs(UnmanagedType.BStr)] string bsRoleName);
        
        [DispId(57)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int SetMetaData([In, MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID, [In,
            MarshalAs(UnmanagedType.BStr)] string bsMetaData);
        
        /// <summary>
        /// Like StampExists, the metadata comes back through a ref VARIANT, so the caller's
        /// variable must already be assigned. SetMetaData (DispId 57) takes the metadata directly
        /// as a BSTR.
        /// </summary>
        [DispId(58)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetMetaData([In, MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID,
            [In, Out, MarshalAs(UnmanagedType.Struct)] ref object pvbsMetaData);
        
        [DispId(59)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int ClearMetaData([In, MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID);
        
        /// <summary>
        /// The timeout is passed as a whole number of seconds in an int.
        /// </summary>
        [DispId(60)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int AcquireDocLock([In] int lTimeOutSec);
        
        [DispId(61)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int ReleaseDocLock();
        
        [DispId(62)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int DeleteSelectedDTIC();
        
        [DispId(63)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int InvokePrint();
        
        [DispId(64)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int InvokeEmail();
        
        [DispId(65)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int InvokeFax();
        
        /// <summary>
        /// A counterpart of SetStamp that passes a file name and the stamp data as BSTR strings
        /// instead of VARIANT objects; the remaining parameters are the same, in the same order.
        /// </summary>
        [DispId(66)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int SetStampWithFile([In, MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID,
            [In] int lStampType, [In] int lTransparent, [In,
            MarshalAs(UnmanagedType.BStr)] string bsFileName, [In,
            MarshalAs(UnmanagedType.BStr)] string bsData);
        
        /// <summary>
        /// Another ref VARIANT result: the caller's variable must be initialised, and the control
        /// fills it with the stamp's text data.
        /// </summary>
        [DispId(67)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetStampTextData([In, MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID,
            [In] int lStampType, [In, Out, MarshalAs(UnmanagedType.Struct)] ref object pvbsData);
        
        [DispId(69)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int RouteToInbox([In, MarshalAs(UnmanagedType.BStr)] string recipName, [In,
            MarshalAs(UnmanagedType.BStr)] string inboxName);
        
        /// <summary>
        /// Takes no arguments; the document type comes back only as the int result.
        /// </summary>
        [DispId(70)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetDocumentType();
        
        /// <summary>
        /// Same name and value VARIANT pair as SetDocumentIndexes, but with no database name or
        /// document ID, so the target is the current page instead of a named document.
        /// </summary>
        [DispId(71)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int SetCurrPageIndexes([In, MarshalAs(UnmanagedType.Struct)] object vvaIndexNames, [In,
            MarshalAs(UnmanagedType.Struct)] object vvaIndexValues);
        
        [DispId(72)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetCurrPageIndexes([Out(), MarshalAs(UnmanagedType.Struct)] out object pvvaIndexNames,
            [Out(), MarshalAs(UnmanagedType.Struct)] out object pvvaIndexValues);
        
        [DispId(73)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int ClearCurrPageIndex([In, MarshalAs(UnmanagedType.BStr)] string bsIndexName, [In,
            MarshalAs(UnmanagedType.Struct)] object vIndexValue);
        
        /// <summary>
        /// DispId -552 is the standard ActiveX about-box dispatch ID. Unlike every other method
        /// here it returns void.
        /// </summary>
        [DispId(-552)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void AboutBox();
    }
    
    /// <summary>
    /// Source interface: the control calls these members on whatever event sink is connected to it.
    /// Its GUID differs from the dispatch interface's in the final digit of the first group, so the
    /// two must not be swapped. Members with out or ref VARIANT parameters are the only ones
    /// through which a sink can return a value to the control.
    /// </summary>
    [ComImport()]
    [Guid("9F73A957-3084-11D3-8C1B-006008B059FF")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DCypressInboxEvents {
        
        [DispId(1)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnButtonClicked([In] int lButtonID);
        
        /// <summary>
        /// OnRoute and OnPrint (DispId 4) have the same out-VARIANT shape as OnEmail and OnFax.
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnRoute([Out(), MarshalAs(UnmanagedType.Struct)] out object pvRetCode);
        
        [DispId(3)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnEmail([Out(), MarshalAs(UnmanagedType.Struct)] out object pvRetCode);
        
        [DispId(4)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnPrint([Out(), MarshalAs(UnmanagedType.Struct)] out object pvRetCode);
        
        [DispId(5)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void BeforeDocumentChange([In, MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID,
            [In] int lCanCancel, [Out(), MarshalAs(UnmanagedType.Struct)] out object pvlRetCode);

        [DispId(6)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void AfterDocumentChange([In, MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID);

        /// <summary>
        /// Carries the same document pair and stamp type as the stamp methods of the dispatch
        /// interface, so a sink can pass those values straight back into calls such as GetStamp.
        /// </summary>
        [DispId(7)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnStampActivate([In, MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID,
            [In] int lStampType, [Out(), MarshalAs(UnmanagedType.Struct)] out object pvlRetCode);

        [DispId(8)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void AfterPageChange([In, MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID,
            [In] int lPageNum);

        [DispId(9)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnFax([Out(), MarshalAs(UnmanagedType.Struct)] out object pvlRetCode);

        /// <summary>
        /// The only event that reports a selection-type int together with a document pair.
        /// </summary>
        [DispId(10)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnSelectionChanged([In] int lCurrSelType, [In, MarshalAs(UnmanagedType.BStr)] string bsDBName,
            [In] int lDocID);

        [DispId(11)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnInactiveStampDblClicked([In] int lStampType, [Out(),
            MarshalAs(UnmanagedType.Struct)] out object pvRetCode);

        [DispId(12)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnStampAllowed([In] int lStampAllowed);

        /// <summary>
        /// Here pvlRetCode is ref rather than out. The sink receives whatever value the control
        /// placed in it and may replace it; if the sink leaves it untouched, the control's own
        /// value comes back.
        /// </summary>
        [DispId(13)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void RequestActivatingStamp([In] int lStampType,
            [MarshalAs(UnmanagedType.Struct)] ref object pvlRetCode);

        [DispId(14)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnInactiveStampClicked([In] int lStampType,
            [MarshalAs(UnmanagedType.Struct)] ref object pvlRetCode);

        /// <summary>
        /// The last event, DispId 15. Its single int view type is the same value that the
        /// AfterTicketViewChange delegate type receives.
        /// </summary>
        [DispId(15)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void AfterTicketViewChange([In] int lViewType);
    }

    /// <summary>
    /// The coclass interface: creating it creates CypressInboxClass, the control itself, which
    /// carries the dispatch interface and the events.
    /// </summary>
    [ComImport()]
    [Guid("9F73A956-3084-11D3-8C1B-006008B059FF")]
    [CoClass(typeof(CypressInboxClass))]
    public interface CypressInbox : _DCypressInbox, _DCypressInboxEvents_Event {
    }
}
