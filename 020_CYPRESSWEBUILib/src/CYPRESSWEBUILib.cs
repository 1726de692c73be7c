/*
 * Declares the .NET binding for a COM control whose members query and display documents and manage
 * their stamps, indexes, metadata and security roles. The members are: a dispatch-only interface
 * of its properties and methods, its outgoing event interface, the .NET event surface built over
 * those events, the coclass interface that creates the control, and handler delegates for several
 * events. Every call in either direction goes through IDispatch::Invoke with the member's DispId,
 * so the DispIds, not the names or member order, decide what the control runs. Results come back
 * as int codes, a few bools, and VARIANTs that arrive as plain objects for the caller to cast.
 */
using System;
using System.Runtime.InteropServices;
namespace CYPRESSWEBUILib
{
	/// <summary>
	/// Because the interface is IDispatch-only, the runtime builds no vtable calls from it. Each
	/// member becomes an Invoke with the DispId given here, and the GUID is the interface ID
	/// requested when a control object is cast to this type.
	/// </summary>
	[Guid("D09509FD-1827-11D3-8C15-006008B059FF"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), ComImport]
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden)]
	public interface _DCypressWebUI
	{
		/// <summary>
		/// The control's properties, with the types that CypressAdapter (040) reads and sets. Their
		/// DispIds fill the numbers the methods leave free (ReadyState has the standard DISPID_READYSTATE);
		/// the control's type library is not at hand to confirm them.
		/// </summary>
		[DispId(1)] string DocuVault { get; set; }
		[DispId(2)] string DdocDbase { get; set; }
		[DispId(3)] int DdocId { get; set; }
		[DispId(4)] string InitQuery { get; set; }
		/// <summary>
		/// Short properties travel as 16-bit VARIANTs. An int above 32767 needs an explicit cast
		/// and wraps in an unchecked context, so 40000 becomes -25536.
		/// </summary>
		[DispId(5)] short QueryLevel { get; set; }
		[DispId(6)] int QueryDocLimit { get; set; }
		[DispId(7)] int QueryPageLimit { get; set; }
		[DispId(8)] int TitleGen { get; set; }
		[DispId(9)] short DocSortingType { get; set; }
		[DispId(10)] short BrowserTreePos { get; set; }
		/// <summary>
		/// ShowBrowserTree is a bool and marshals as VARIANT_BOOL, with true sent as -1.
		/// ShowStickyNote, two ids further on, is a short and takes a plain number instead.
		/// </summary>
		[DispId(11)] bool ShowBrowserTree { get; set; }
		[DispId(12)] short ShowStickyNote { get; set; }
		[DispId(13)] string LogonDomain { get; set; }
		[DispId(14)] string ToolbarButtons { get; set; }
		[DispId(15)] short FontLoading { get; set; }
		[DispId(16)] int ImageQuality { get; set; }
		[DispId(17)] string LogonDlgTitle { get; set; }
		[DispId(18)] string LogoffDlgTitle { get; set; }
		[DispId(19)] short ToolbarPos { get; set; }
		[DispId(20)] short EmailClient { get; set; }
		[DispId(43)] short LogoffOnLeave { get; set; }
		/// <summary>
		/// ToolbarVisible is an int rather than a bool, so callers set it with a number and the
		/// control receives a 32-bit integer.
		/// </summary>
		[DispId(44)] int ToolbarVisible { get; set; }
		[DispId(51)] string InitOutputRecipCrit { get; set; }
		[DispId(52)] string DocumentTitle { get; set; }
		[DispId(53)] int EnableDocLevelMetaData { get; set; }
		[DispId(62)] short ShowExpiredDoc { get; set; }
		[DispId(65)] bool AllowCancelQuery { get; set; }
		/// <summary>
		/// The property is get-only, so setting it does not compile. Changes to it are signalled
		/// through the ReadyStateChange event, which uses the standard ready-state-change DispId.
		/// </summary>
		[DispId(-525)] int ReadyState { get; }
		/// <summary>
		/// DoQuery returns a bool. DoQuery and AddDocument are the only methods here declared with
		/// a bool result; most of the others return an int code or nothing.
		/// </summary>
		[DispId(21)]
		bool DoQuery([In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string query_crit);
		/// <summary>
		/// The title carries OptionalAttribute with no default. A C# caller that omits it has
		/// Type.Missing passed, and that reaches the control as a missing-parameter VARIANT rather
		/// than an empty string.
		/// </summary>
		[DispId(22)]
		bool AddDocument([In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string ddoc_dbase, [In] int ddoc_id, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct), Optional] object title);
		[DispId(23)]
		int DoDataIndex([In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string IndexKey, [In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string IndexValue, [In] int PageOption);
		[DispId(24)]
		int ShowButton([In] int lButtonID, [In] int lShow);
		[DispId(25)]
		int SetButtonState([In] int lButtonID, [In] int lState);
		[DispId(26)]
		int InvokeRoute();
		/// <summary>
		/// Both outputs are VARIANTs marshalled to object. The caller must cast each to whatever
		/// type the control placed in it, for example a string for the database name and a number
		/// for the id.
		/// </summary>
		[DispId(27)]
		int GetActiveDocument([MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvbsDBName, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvlDocID);
		/// <summary>
		/// The bitmap and data arguments are untyped objects marshalled as VARIANTs, so the caller
		/// chooses the managed value, such as an array, and the runtime converts it.
		/// </summary>
		[DispId(28)]
		int SetStamp([In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsDBName, [In] int lDocID, [In] int lStampType, [In] int lTransparent, [In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vbaStampBitmap, [In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vbaStampData);
		[DispId(29)]
		int GetStamp([In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsDBName, [In] int lDocID, [In] int lStampType, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvbaStampBitmap, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvbaStampData);
		[DispId(30)]
		int ClearStamp([In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsDBName, [In] int lDocID, [In] int lStampType);
		[DispId(31)]
		int SetStampActive([In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsDBName, [In] int lDocID, [In] int lStampType, [In] int lSetActive);
		/// <summary>
		/// The icon handle is passed as a 32-bit int under the OLE_HANDLE alias. A handle value
		/// must therefore fit in 32 bits to survive the call.
		/// </summary>
		[DispId(32)]
		int SetApplicationIcon([In, ComAliasName("stdole.OLE_HANDLE")] int hIcon, [In] int lIconSize);
		[DispId(33)]
		int GetCurrPageNum([MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvlPageNum);
		[DispId(34)]
		int JumpToPage([In] int lPageNum);
		[DispId(35)]
		int SetActiveDocument([In] int lDocIndex);
		[DispId(36)]
		int NumDocumentsSelected([MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvlNumDocs);
		[DispId(37)]
		int GetSelectedDocument([In] int lDocIndex, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvbsDBName, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvlDocID);
		/// <summary>
		/// Names and values return as two separate VARIANTs. A caller reading them has to cast each
		/// and pair them up by position.
		/// </summary>
		[DispId(38)]
		int GetDocumentIndexes([In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsDBName, [In] int lDocID, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvvaIndexNames, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvvaIndexValues);
		[DispId(39)]
		int SetDocumentIndexes([In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsDBName, [In] int lDocID, [In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vvaIndexNames, [In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vvaIndexValues);
		[DispId(40)]
		int PropertyTabsDisplay([In] int lDlgID, [In] int lTabID, [In] int lDisplay);
		[DispId(41)]
		int GetSecurityRoles([In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsDBName, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvlNumOfRoles, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] out object pvvaRoleNameArray);
		[DispId(42)]
		int SetDocumentSecurityRole([In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsDocDbName, [In] int lDocID, [In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsRoleName);
		[DispId(45)]
		int DeleteDocument([In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsDBName, [In] int lDocID);
		[DispId(46)]
		int ViewLatestSrcDocWithSameTitle();
		[DispId(47)]
		void RemoveCurrDocFromViewer();
		[DispId(48)]
		int ClearDocumentIndex([MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), In] string bsDBName, [In] int lDocID, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), In] string bsIndexName, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct), In] object vIndexValue);
		/// <summary>
		/// Unlike the out parameters above, this ref parameter is marshalled in both directions.
		/// The caller passes an initialised variable, which may be null, and reads back what the
		/// control wrote into it.
		/// </summary>
		[DispId(49)]
		int StampExists([MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), In] string bsDBName, [In] int lDocID, [In] int lStampType, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct), In, Out] ref object pvlExists);
		[DispId(50)]
		int ClearDocumentSecurityRole([MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), In] string bsDocDbName, [In] int lDocID, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), In] string bsRoleName);
		[DispId(54)]
		int SetMetaData([MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), In] string bsDBName, [In] int lDocID, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), In] string bsMetaData);
		/// <summary>
		/// GetMetaData and GetStampTextData use the same in-and-out pattern as StampExists. The
		/// variable's starting value is sent to the control before its reply replaces it.
		/// </summary>
		[DispId(55)]
		int GetMetaData([MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), In] string bsDBName, [In] int lDocID, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct), In, Out] ref object pvbsMetaData);
		[DispId(56)]
		int ClearMetaData([MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), In] string bsDBName, [In] int lDocID);
		[DispId(57)]
		int AcquireDocLock([In] int lTimeOutSec);
		[DispId(58)]
		int ReleaseDocLock();
		[DispId(59)]
		int InvokePrint();
		[DispId(60)]
		int InvokeEmail();
		[DispId(61)]
		int InvokeFax();
		[DispId(63)]
		int SetStampWithFile([MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), In] string bsDBName, [In] int lDocID, [In] int lStampType, [In] int lTransparent, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), In] string bsFileName, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), In] string bsData);
		[DispId(64)]
		int GetStampTextData([MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), In] string bsDBName, [In] int lDocID, [In] int lStampType, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct), In, Out] ref object pvbsData);
		[DispId(66)]
		int RouteToInbox([MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), In] string recipName, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), In] string inboxName);
		[DispId(67)]
		int GetDocumentType();
		/// <summary>
		/// SetCurrPageIndexes and GetCurrPageIndexes take no database name or document id. They act
		/// on the page the control currently shows, unlike the document-level index methods above.
		/// </summary>
		[DispId(68)]
		int SetCurrPageIndexes([MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct), In] object vvaIndexNames, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct), In] object vvaIndexValues);
		[DispId(69)]
		int GetCurrPageIndexes([MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct), Out] out object pvvaIndexNames, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct), Out] out object pvvaIndexValues);
		[DispId(70)]
		int ClearCurrPageIndex([In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsIndexName, [In, MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object vIndexValue);
		/// <summary>
		/// DispId -552 is the standard about-box id. Like RemoveCurrDocFromViewer, this method
		/// returns nothing.
		/// </summary>
		[DispId(-552)]
		void AboutBox();
	}

	/// <summary>
	/// Interface definition for Events on interface _DCypressWebUI
	/// </summary>
	[Guid("D09509FE-1827-11D3-8C15-006008B059FF"), ComImport]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface _DCypressWebUIEvents 
	{
		/// <summary>
		/// DispId -609 is the standard ready-state-change id. The control calls it without
		/// arguments, so a handler reads ReadyState itself to learn the new state.
		/// </summary>
		[DispId(-609)]
		void ReadyStateChange();		
		[DispId(1)]
		void OnButtonClicked([In] int lButtonID);
		/// <summary>
		/// For events with an out VARIANT, the managed sink must assign the parameter before
		/// returning. The control then reads that value back when the Invoke call completes.
		/// </summary>
		[DispId(2)]
		void OnRoute([MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct),Out] out object pvRetCode);
		[DispId(3)]
		void OnEmail([MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct),Out] out object pvRetCode);
		[DispId(4)]
		void OnPrint([MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct),Out] out object pvRetCode);
		/// <summary>
		/// The control passes lCanCancel in as an int. The handler answers through pvlRetCode,
		/// whose value the control receives once the event returns.
		/// </summary>
		[DispId(5)]
		void BeforeDocumentChange([MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr),In] string bsDBName, [In] int lDocID, [In] int lCanCancel, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct),Out] out object pvlRetCode);
		[DispId(6)]
		void AfterDocumentChange([MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr),In] string bsDBName, [In] int lDocID);
		[DispId(7)]
		void OnStampActivate([MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr),In] string bsDBName, [In] int lDocID, [In] int lStampType, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct),Out] out object pvlRetCode);
		[DispId(8)]
		void AfterPageChange([MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr),In] string bsDBName, [In] int lDocID, [In] int lPageNum);
		[DispId(9)]
		void OnFax([MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct),Out] out object pvlRetCode);
		[DispId(10)]
		void OnInactiveStampDblClicked([In] int lStampType, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct),Out] out object pvlRetCode);
		[DispId(11)]
		void OnStampAllowed([In] int lStampAllowed);

		/// <summary>
		/// Unlike the earlier events, this one declares its VARIANT as ref without marshalling
		/// attributes. The control's value arrives in it, and a handler may replace it or leave it
		/// unchanged.
		/// </summary>
		[DispId(12)]
		void RequestActivatingStamp(int lStampType, ref System.Object pvlRetCode);


		[DispId(13)]
		void OnInactiveStampClicked(int lStampType, ref System.Object pvlRetCode);
	}

	/// <summary>
	/// The events of the control as .NET events; the runtime hands their wiring to
	/// _DCypressWebUIEvents_EventProvider.
	/// </summary>
	[ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
	[ComEventInterface(typeof(_DCypressWebUIEvents), typeof(_DCypressWebUIEvents_EventProvider))]
	public interface _DCypressWebUIEvents_Event
	{
		/// <summary>
		/// Each event here matches the source-interface method of the same name. Its delegate must
		/// keep that method's parameter list so the event provider can forward the call.
		/// </summary>
		event _DCypressWebUIEvents_ReadyStateChangeEventHandler ReadyStateChange;
		event _DCypressWebUIEvents_OnButtonClickedEventHandler OnButtonClicked;
		event _DCypressWebUIEvents_OnRouteEventHandler OnRoute;
		event _DCypressWebUIEvents_OnEmailEventHandler OnEmail;
		event _DCypressWebUIEvents_OnPrintEventHandler OnPrint;
		event _DCypressWebUIEvents_BeforeDocumentChangeEventHandler BeforeDocumentChange;
		event _DCypressWebUIEvents_AfterDocumentChangeEventHandler AfterDocumentChange;
		event _DCypressWebUIEvents_OnStampActivateEventHandler OnStampActivate;
		event _DCypressWebUIEvents_AfterPageChangeEventHandler AfterPageChange;
		event _DCypressWebUIEvents_OnFaxEventHandler OnFax;
		event _DCypressWebUIEvents_OnInactiveStampDblClickedEventHandler OnInactiveStampDblClicked;
		event _DCypressWebUIEvents_OnStampAllowedEventHandler OnStampAllowed;
		event _DCypressWebUIEvents_RequestActivatingStampEventHandler RequestActivatingStamp;
		event _DCypressWebUIEvents_OnInactiveStampClickedEventHandler OnInactiveStampClicked;
	}

	/// <summary>
	/// The coclass interface: creating it creates CypressWebUIClass, the control itself.
	/// </summary>
	[ComImport, Guid("D09509FD-1827-11D3-8C15-006008B059FF"), CoClass(typeof(CypressWebUIClass))]
	public interface CypressWebUI : _DCypressWebUI, _DCypressWebUIEvents_Event
	{
	}

	/// <summary>
	/// Because the handler's last parameter is out, every subscriber must assign it. When several
	/// subscribers are attached, the control receives the value left by the last handler invoked.
	/// </summary>
	[ComVisible(false)]
	public delegate void _DCypressWebUIEvents_BeforeDocumentChangeEventHandler([MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), In] string bsDBName, [In] int lDocID, [In] int lCanCancel, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct), Out] out object pvlRetCode);
	/// <summary>
	/// Both arguments are input only, so a handler for this event can only observe the change and
	/// has nothing to send back.
	/// </summary>
	[ComVisible(false)]
	public delegate void _DCypressWebUIEvents_AfterDocumentChangeEventHandler([MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), In] string bsDBName, [In] int lDocID);
	[ComVisible(false)]
	public delegate void _DCypressWebUIEvents_AfterPageChangeEventHandler([MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr), In] string bsDBName, [In] int lDocID, [In] int lPageNum);
	/// <summary>
	/// The button id arrives as a 32-bit int, the same type that ShowButton and SetButtonState
	/// take.
	/// </summary>
	[ComVisible(false)]
	public delegate void _DCypressWebUIEvents_OnButtonClickedEventHandler([In] int lButtonID);
	/// <summary>
	/// The delegate keeps the out VARIANT of the OnEmail event. A handler must set pvRetCode even
	/// when it has nothing else to report.
	/// </summary>
	[ComVisible(false)]
	public delegate void _DCypressWebUIEvents_OnEmailEventHandler([MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct), Out] out object pvRetCode);
	[ComVisible(false)]
	public delegate void _DCypressWebUIEvents_OnFaxEventHandler([MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct), Out] out object pvlRetCode);

}
