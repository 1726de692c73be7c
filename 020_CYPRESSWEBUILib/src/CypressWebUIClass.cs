/*
 * Wraps a native COM control so .NET code can create and drive it; the class has no managed
 * bodies, and the runtime forwards every call to the COM object. Constructing it makes the runtime
 * create the COM class named by the Guid attribute. Methods and properties reach the control by
 * the DispId each one carries. Strings travel as BSTRs and object parameters as VARIANTs. Handlers
 * attached to the events at the end are connected by the runtime to the control's source
 * interface, so the control can call back into managed code.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CYPRESSWEBUILib
{
    /// <summary>
    /// ComImport with the Guid makes a plain `new` create the registered COM class, and
    /// construction throws a COMException if that class is not registered. ClassInterfaceType.None
    /// means no class interface is generated, so callers reach the members through the implemented
    /// interfaces. ComSourceInterfaces takes a null-separated list of event interface names ending
    /// in an extra null, and here that list holds one interface.
    /// </summary>
    [ComImport]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("D09509FF-1827-11D3-8C15-006008B059FF")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl)]
    [ComSourceInterfaces("CYPRESSWEBUILib._DCypressWebUIEvents\0\0")]
    public class CypressWebUIClass : _DCypressWebUI, CypressWebUI, _DCypressWebUIEvents_Event
    {
       // CypressWebUIClass member functions
       [DispId(21), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern bool DoQuery([In, MarshalAs(UnmanagedType.BStr)] string query_crit) ;

       /// <summary>
       /// The title parameter is an optional VARIANT. When a caller leaves it out, the runtime
       /// passes Type.Missing, which the control receives as a missing argument rather than as an
       /// empty title. The bool result comes straight from the control.
       /// </summary>
       [DispId(22), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern bool AddDocument([In, MarshalAs(UnmanagedType.BStr)] string ddoc_dbase, [In] int ddoc_id, [Optional, MarshalAs(UnmanagedType.Struct)] object title) ;

       /// <summary>
       /// PageOption is forwarded unchanged and is not checked here. With PreserveSig, the int
       /// result is whatever the control returns, so callers must inspect it themselves instead of
       /// expecting an exception on failure.
       /// </summary>
       [DispId(23), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern int DoDataIndex([In, MarshalAs(UnmanagedType.BStr)] string IndexKey, [In, MarshalAs(UnmanagedType.BStr)] string IndexValue, [In] int PageOption) ;

       /// <summary>
       /// Button IDs and the show flag are plain ints passed through untouched. Only the control
       /// decides which values are valid.
       /// </summary>
       [DispId(24), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern int ShowButton([In] int lButtonID, [In] int lShow) ;

       /// <summary>
       /// Like ShowButton, the meaning and range of the state value belong to the control, and this
       /// binding checks nothing.
       /// </summary>
       [DispId(25), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern int SetButtonState([In] int lButtonID, [In] int lState) ;

       /// <summary>
       /// Takes no arguments and returns the control's int status unchanged.
       /// </summary>
       [DispId(26), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern int InvokeRoute() ;

       /// <summary>
       /// Both outputs arrive as objects unpacked from VARIANTs, so their runtime types are
       /// whatever the control writes. Check them before casting.
       /// </summary>
       [DispId(27), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern int GetActiveDocument([Out, MarshalAs(UnmanagedType.Struct)] out object pvbsDBName, [Out, MarshalAs(UnmanagedType.Struct)] out object pvlDocID);

       /// <summary>
       /// The two object arguments are marshalled as VARIANTs. A managed array placed in either one
       /// is sent as a SAFEARRAY inside the VARIANT.
       /// </summary>
       [DispId(28), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern int SetStamp([In, MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID, [In] int lStampType, [In] int lTransparent, [In, MarshalAs(UnmanagedType.Struct)] object vbaStampBitmap, [In, MarshalAs(UnmanagedType.Struct)] object vbaStampData);

       /// <summary>
       /// This mirrors SetStamp in the other direction. Arrays the control returns inside the
       /// output VARIANTs come back as managed arrays, and other values come back as their matching
       /// managed types.
       /// </summary>
       [DispId(29), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern int GetStamp([In, MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID, [In] int lStampType, [Out, MarshalAs(UnmanagedType.Struct)] out object pvbaStampBitmap, [Out, MarshalAs(UnmanagedType.Struct)] out object pvbaStampData);

       /// <summary>
       /// Identifies the stamp by the same three values SetStamp and GetStamp take: the database
       /// name, the document ID and the stamp type.
       /// </summary>
       [DispId(30), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern int ClearStamp([In, MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID, [In] int lStampType) ;

       [DispId(31), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern int SetStampActive([In, MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID, [In] int lStampType, [In] int lSetActive) ;

       /// <summary>
       /// The ComAliasName records that the type library declares this parameter as an OLE_HANDLE.
       /// In this binding the handle is carried as a 32-bit int.
       /// </summary>
       [DispId(32), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern int SetApplicationIcon([In, ComAliasName("stdole.OLE_HANDLE")] int hIcon, [In] int lIconSize) ;

       /// <summary>
       /// The page number comes back boxed in an object, not as an int, so the caller has to unbox
       /// it.
       /// </summary>
       [DispId(33), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern int GetCurrPageNum([Out, MarshalAs(UnmanagedType.Struct)] out object pvlPageNum) ;

       /// <summary>
       /// The page number is forwarded as given, and this binding checks no range.
       /// </summary>
       [DispId(34), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern int JumpToPage([In] int lPageNum) ;

       [DispId(35), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern int SetActiveDocument([In] int lDocIndex) ;

       /// <summary>
       /// The count comes back inside a VARIANT, not as the int return value; the return value
       /// carries the control's status.
       /// </summary>
       [DispId(36), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern int NumDocumentsSelected([Out, MarshalAs(UnmanagedType.Struct)] out object pvlNumDocs);

       /// <summary>
       /// The index is passed as a plain int. Whether it must stay below the count from
       /// NumDocumentsSelected is for the control to enforce, since nothing here checks it.
       /// </summary>
       [DispId(37), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern int GetSelectedDocument([In] int lDocIndex, [Out, MarshalAs(UnmanagedType.Struct)] out object pvbsDBName, [Out, MarshalAs(UnmanagedType.Struct)] out object pvlDocID);

       /// <summary>
       /// Index names and values come back in two separate VARIANTs. How entries in one match
       /// entries in the other is set by the control.
       /// </summary>
       [DispId(38), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern int GetDocumentIndexes([In, MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID, [Out, MarshalAs(UnmanagedType.Struct)] out object pvvaIndexNames, [Out, MarshalAs(UnmanagedType.Struct)] out object pvvaIndexValues) ;

       /// <summary>
       /// Takes names and values in the same two-VARIANT form that GetDocumentIndexes returns.
       /// </summary>
       [DispId(39), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern int SetDocumentIndexes([In, MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID, [In, MarshalAs(UnmanagedType.Struct)] object vvaIndexNames, [In, MarshalAs(UnmanagedType.Struct)] object vvaIndexValues) ;

       [DispId(40), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern int PropertyTabsDisplay([In] int lDlgID, [In] int lTabID, [In] int lDisplay) ;

       /// <summary>
       /// Both the role count and the role names come back boxed in VARIANTs, so the caller unpacks
       /// each one before use.
       /// </summary>
       [DispId(41), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern int GetSecurityRoles([In, MarshalAs(UnmanagedType.BStr)] string bsDBName, [Out, MarshalAs(UnmanagedType.Struct)] out object pvlNumOfRoles, [Out, MarshalAs(UnmanagedType.Struct)] out object pvvaRoleNameArray);

       [DispId(42), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern int SetDocumentSecurityRole([In, MarshalAs(UnmanagedType.BStr)] string bsDocDbName, [In] int lDocID, [In, MarshalAs(UnmanagedType.BStr)] string bsRoleName) ;

       [DispId(45), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern int DeleteDocument([In, MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID) ;

       [DispId(46), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern int ViewLatestSrcDocWithSameTitle() ;

       /// <summary>
       /// Declared void, so the caller gets no status back from this call.
       /// </summary>
       [DispId(47), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern void RemoveCurrDocFromViewer() ;

       /// <summary>
       /// vIndexValue is sent as a VARIANT, so any managed value the marshaller supports can be
       /// passed, including null for an empty VARIANT.
       /// </summary>
       [DispId(48), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern int ClearDocumentIndex([In, MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID, [In, MarshalAs(UnmanagedType.BStr)] string bsIndexName, [In, MarshalAs(UnmanagedType.Struct)] object vIndexValue) ;

       /// <summary>
       /// The ref object is marshalled in both directions. The caller's current value goes in as a
       /// VARIANT and is replaced by what the control writes, so the caller must pass a variable,
       /// which may hold null.
       /// </summary>
       [DispId(49), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern int StampExists([In, MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID, [In] int lStampType, [In, Out, MarshalAs(UnmanagedType.Struct)] ref object pvlExists);

       [DispId(50), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern int ClearDocumentSecurityRole([In, MarshalAs(UnmanagedType.BStr)] string bsDocDbName, [In] int lDocID, [In, MarshalAs(UnmanagedType.BStr)] string bsRoleName) ;

       [DispId(54), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern int SetMetaData([In, MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID, [In, MarshalAs(UnmanagedType.BStr)] string bsMetaData) ;

       /// <summary>
       /// As with StampExists, the metadata argument is sent in and then overwritten on return, so
       /// any value the caller puts there beforehand is lost.
       /// </summary>
       [DispId(55), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern int GetMetaData([In, MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID, [In, Out, MarshalAs(UnmanagedType.Struct)] ref object pvbsMetaData);

       [DispId(56), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern int ClearMetaData([In, MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID) ;

       /// <summary>
       /// The timeout is forwarded as an int. Any waiting happens inside the control.
       /// </summary>
       [DispId(57), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern int AcquireDocLock([In] int lTimeOutSec) ;

       [DispId(58), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern int ReleaseDocLock() ;

       [DispId(59), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern int InvokePrint() ;

       [DispId(60), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern int InvokeEmail() ;

       [DispId(61), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern int InvokeFax() ;

       [DispId(63), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern int SetStampWithFile([In, MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID, [In] int lStampType, [In] int lTransparent, [In, MarshalAs(UnmanagedType.BStr)] string bsFileName, [In, MarshalAs(UnmanagedType.BStr)] string bsData) ;

       /// <summary>
       /// This follows the same in-and-out VARIANT pattern as GetMetaData: the caller's value is
       /// sent in and replaced by what the control writes.
       /// </summary>
       [DispId(64), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern int GetStampTextData([In, MarshalAs(UnmanagedType.BStr)] string bsDBName, [In] int lDocID, [In] int lStampType, [In, Out, MarshalAs(UnmanagedType.Struct)] ref object pvbsData);

       [DispId(66), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern int RouteToInbox([In, MarshalAs(UnmanagedType.BStr)] string recipName, [In, MarshalAs(UnmanagedType.BStr)] string inboxName) ;

       [DispId(67), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern int GetDocumentType() ;

       /// <summary>
       /// This is the current-page counterpart of SetDocumentIndexes and takes names and values in
       /// the same two-VARIANT form.
       /// </summary>
       [DispId(68), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern int SetCurrPageIndexes([In, MarshalAs(UnmanagedType.Struct)] object vvaIndexNames, [In, MarshalAs(UnmanagedType.Struct)] object vvaIndexValues);

       /// <summary>
       /// Returns names and values in two output VARIANTs, as GetDocumentIndexes does, but without
       /// naming a database or document.
       /// </summary>
       [DispId(69), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern int GetCurrPageIndexes([Out, MarshalAs(UnmanagedType.Struct)] out object pvvaIndexNames, [Out, MarshalAs(UnmanagedType.Struct)] out object pvvaIndexValues);

       [DispId(70), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern int ClearCurrPageIndex([In, MarshalAs(UnmanagedType.BStr)] string bsIndexName, [In, MarshalAs(UnmanagedType.Struct)] object vIndexValue) ;

       /// <summary>
       /// DispId -552 is the standard OLE dispatch ID for an About box, so hosts that call it by
       /// that standard ID reach this member.
       /// </summary>
       [DispId(-552), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
       public virtual extern void AboutBox() ;

       /// <summary>
       /// The control's properties and events, forwarded by the runtime like the methods above.
       /// </summary>
       [DispId(1)]
       public virtual extern string DocuVault { get; set; }
       /// <summary>
       /// Each property getter and setter is dispatched by the DispId on it. Renumbering a property
       /// would send reads and writes to a different member of the control.
       /// </summary>
       [DispId(2)]
       public virtual extern string DdocDbase { get; set; }
       [DispId(3)]
       public virtual extern int DdocId { get; set; }
       [DispId(4)]
       public virtual extern string InitQuery { get; set; }
       [DispId(5)]
       public virtual extern short QueryLevel { get; set; }
       [DispId(6)]
       public virtual extern int QueryDocLimit { get; set; }
       [DispId(7)]
       public virtual extern int QueryPageLimit { get; set; }
       [DispId(8)]
       public virtual extern int TitleGen { get; set; }
       [DispId(9)]
       public virtual extern short DocSortingType { get; set; }
       [DispId(10)]
       public virtual extern short BrowserTreePos { get; set; }
       [DispId(11)]
       public virtual extern bool ShowBrowserTree { get; set; }
       [DispId(12)]
       public virtual extern short ShowStickyNote { get; set; }
       [DispId(13)]
       public virtual extern string LogonDomain { get; set; }
       [DispId(14)]
       public virtual extern string ToolbarButtons { get; set; }
       [DispId(15)]
       public virtual extern short FontLoading { get; set; }
       [DispId(16)]
       public virtual extern int ImageQuality { get; set; }
       [DispId(17)]
       public virtual extern string LogonDlgTitle { get; set; }
       [DispId(18)]
       public virtual extern string LogoffDlgTitle { get; set; }
       [DispId(19)]
       public virtual extern short ToolbarPos { get; set; }
       [DispId(20)]
       public virtual extern short EmailClient { get; set; }
       /// <summary>
       /// DispIds 43 and 44 sit inside the method range, between SetDocumentSecurityRole and
       /// DeleteDocument. Calls are routed by these numbers, not by declaration order, so
       /// reordering these declarations does nothing but changing a number breaks routing.
       /// </summary>
       [DispId(43)]
       public virtual extern short LogoffOnLeave { get; set; }
       [DispId(44)]
       public virtual extern int ToolbarVisible { get; set; }
       /// <summary>
       /// Like 43 and 44, DispIds 51 to 53 fill a gap in the method numbering, between
       /// ClearDocumentSecurityRole and SetMetaData.
       /// </summary>
       [DispId(51)]
       public virtual extern string InitOutputRecipCrit { get; set; }
       [DispId(52)]
       public virtual extern string DocumentTitle { get; set; }
       [DispId(53)]
       public virtual extern int EnableDocLevelMetaData { get; set; }
       [DispId(62)]
       public virtual extern short ShowExpiredDoc { get; set; }
       [DispId(65)]
       public virtual extern bool AllowCancelQuery { get; set; }
       /// <summary>
       /// DispId -525 is the standard ReadyState dispatch ID. The property has only a getter, so it
       /// is read-only from managed code.
       /// </summary>
       [DispId(-525)]
       public virtual extern int ReadyState { get; }
       /// <summary>
       /// Adding the first handler to any of these events makes the runtime connect to the
       /// control's source interface. From then on the control's callbacks are dispatched to the
       /// matching delegate.
       /// </summary>
       public virtual extern event _DCypressWebUIEvents_ReadyStateChangeEventHandler ReadyStateChange;
       public virtual extern event _DCypressWebUIEvents_OnButtonClickedEventHandler OnButtonClicked;
       public virtual extern event _DCypressWebUIEvents_OnRouteEventHandler OnRoute;
       public virtual extern event _DCypressWebUIEvents_OnEmailEventHandler OnEmail;
       public virtual extern event _DCypressWebUIEvents_OnPrintEventHandler OnPrint;
       public virtual extern event _DCypressWebUIEvents_BeforeDocumentChangeEventHandler BeforeDocumentChange;
       public virtual extern event _DCypressWebUIEvents_AfterDocumentChangeEventHandler AfterDocumentChange;
       public virtual extern event _DCypressWebUIEvents_OnStampActivateEventHandler OnStampActivate;
       public virtual extern event _DCypressWebUIEvents_AfterPageChangeEventHandler AfterPageChange;
       public virtual extern event _DCypressWebUIEvents_OnFaxEventHandler OnFax;
       public virtual extern event _DCypressWebUIEvents_OnInactiveStampDblClickedEventHandler OnInactiveStampDblClicked;
       public virtual extern event _DCypressWebUIEvents_OnStampAllowedEventHandler OnStampAllowed;
       public virtual extern event _DCypressWebUIEvents_RequestActivatingStampEventHandler RequestActivatingStamp;
       public virtual extern event _DCypressWebUIEvents_OnInactiveStampClickedEventHandler OnInactiveStampClicked;
    }
}
