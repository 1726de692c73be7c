// Stands in for the aximp-generated wrapper of the document server's web-UI (query) ActiveX control
// (AxInterop.CYPRESSWEBUILib: AxCYPRESSWEBUILib.AxCypressWebUI, CLSID D09509FF-1827-11D3-8C15-006008B059FF),
// which the first commit lacks: the properties and methods that CypressAdapter (040) and the query
// screen (049) use, forwarded to the control's _DCypressWebUI interface, and the control's events as
// .NET events with aximp's event classes, raised by the multicaster the control calls back. When no
// ActiveX control can be created (always under Mono, whose AxHost hosts none) it hosts the stand-in
// control of stubs/CypressViewerControls instead.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CypressViewerControls;

namespace AxCYPRESSWEBUILib
{
	/// <summary>
	/// Wraps the document server's web-UI control for Windows Forms. Each property and method gets
	/// the control through Ocx, which throws InvalidActiveXStateException while none is attached,
	/// and passes the call on unchanged. Events run the other way. The control calls
	/// AxCypressWebUIEventMulticaster, which packs the arguments into an event object and raises
	/// the wrapper's .NET event through a Raise method. It then copies the handler's pvlRetCode or
	/// pvRetCode back into the out or ref parameter. The ocx field is filled by AttachInterfaces
	/// from a hosted ActiveX control, or by UseStandIn, which EndInit calls when AttachInterfaces
	/// left it null.
	/// </summary>
	public class _DCypressWebUIEvents_AfterDocumentChangeEvent
	{
		public string bsDBName;
		public int lDocID;
		public _DCypressWebUIEvents_AfterDocumentChangeEvent(string bsDBName, int lDocID)
		{
			this.bsDBName = bsDBName;
			this.lDocID = lDocID;
		}
	}

	public delegate void _DCypressWebUIEvents_AfterDocumentChangeEventHandler(object sender, _DCypressWebUIEvents_AfterDocumentChangeEvent e);

	public class _DCypressWebUIEvents_AfterPageChangeEvent
	{
		public string bsDBName;
		public int lDocID;
		public int lPageNum;
		public _DCypressWebUIEvents_AfterPageChangeEvent(string bsDBName, int lDocID, int lPageNum)
		{
			this.bsDBName = bsDBName;
			this.lDocID = lDocID;
			this.lPageNum = lPageNum;
		}
	}

	public delegate void _DCypressWebUIEvents_AfterPageChangeEventHandler(object sender, _DCypressWebUIEvents_AfterPageChangeEvent e);

	public class _DCypressWebUIEvents_BeforeDocumentChangeEvent
	{
		public string bsDBName;
		public int lDocID;
		public int lCanCancel;
		public object pvlRetCode;
		public _DCypressWebUIEvents_BeforeDocumentChangeEvent(string bsDBName, int lDocID, int lCanCancel)
		{
			this.bsDBName = bsDBName;
			this.lDocID = lDocID;
			this.lCanCancel = lCanCancel;
		}
	}

	public delegate void _DCypressWebUIEvents_BeforeDocumentChangeEventHandler(object sender, _DCypressWebUIEvents_BeforeDocumentChangeEvent e);

	public class _DCypressWebUIEvents_OnButtonClickedEvent
	{
		public int lButtonID;
		public _DCypressWebUIEvents_OnButtonClickedEvent(int lButtonID)
		{
			this.lButtonID = lButtonID;
		}
	}

	public delegate void _DCypressWebUIEvents_OnButtonClickedEventHandler(object sender, _DCypressWebUIEvents_OnButtonClickedEvent e);

	public class _DCypressWebUIEvents_OnEmailEvent
	{
		public object pvRetCode;
		public _DCypressWebUIEvents_OnEmailEvent()
		{
		}
	}

	public delegate void _DCypressWebUIEvents_OnEmailEventHandler(object sender, _DCypressWebUIEvents_OnEmailEvent e);

	public class _DCypressWebUIEvents_OnFaxEvent
	{
		public object pvlRetCode;
		public _DCypressWebUIEvents_OnFaxEvent()
		{
		}
	}

	public delegate void _DCypressWebUIEvents_OnFaxEventHandler(object sender, _DCypressWebUIEvents_OnFaxEvent e);

	public class _DCypressWebUIEvents_OnInactiveStampClickedEvent
	{
		public int lStampType;
		public object pvlRetCode;
		public _DCypressWebUIEvents_OnInactiveStampClickedEvent(int lStampType, object pvlRetCode)
		{
			this.lStampType = lStampType;
			this.pvlRetCode = pvlRetCode;
		}
	}

	public delegate void _DCypressWebUIEvents_OnInactiveStampClickedEventHandler(object sender, _DCypressWebUIEvents_OnInactiveStampClickedEvent e);

	public class _DCypressWebUIEvents_OnInactiveStampDblClickedEvent
	{
		public int lStampType;
		public object pvlRetCode;
		public _DCypressWebUIEvents_OnInactiveStampDblClickedEvent(int lStampType)
		{
			this.lStampType = lStampType;
		}
	}

	public delegate void _DCypressWebUIEvents_OnInactiveStampDblClickedEventHandler(object sender, _DCypressWebUIEvents_OnInactiveStampDblClickedEvent e);

	public class _DCypressWebUIEvents_OnPrintEvent
	{
		public object pvRetCode;
		public _DCypressWebUIEvents_OnPrintEvent()
		{
		}
	}

	public delegate void _DCypressWebUIEvents_OnPrintEventHandler(object sender, _DCypressWebUIEvents_OnPrintEvent e);

	public class _DCypressWebUIEvents_OnRouteEvent
	{
		public object pvRetCode;
		public _DCypressWebUIEvents_OnRouteEvent()
		{
		}
	}

	public delegate void _DCypressWebUIEvents_OnRouteEventHandler(object sender, _DCypressWebUIEvents_OnRouteEvent e);

	public class _DCypressWebUIEvents_OnStampActivateEvent
	{
		public string bsDBName;
		public int lDocID;
		public int lStampType;
		public object pvlRetCode;
		public _DCypressWebUIEvents_OnStampActivateEvent(string bsDBName, int lDocID, int lStampType)
		{
			this.bsDBName = bsDBName;
			this.lDocID = lDocID;
			this.lStampType = lStampType;
		}
	}

	public delegate void _DCypressWebUIEvents_OnStampActivateEventHandler(object sender, _DCypressWebUIEvents_OnStampActivateEvent e);

	public class _DCypressWebUIEvents_OnStampAllowedEvent
	{
		public int lStampAllowed;
		public _DCypressWebUIEvents_OnStampAllowedEvent(int lStampAllowed)
		{
			this.lStampAllowed = lStampAllowed;
		}
	}

	public delegate void _DCypressWebUIEvents_OnStampAllowedEventHandler(object sender, _DCypressWebUIEvents_OnStampAllowedEvent e);

	public class _DCypressWebUIEvents_RequestActivatingStampEvent
	{
		public int lStampType;
		public object pvlRetCode;
		public _DCypressWebUIEvents_RequestActivatingStampEvent(int lStampType, object pvlRetCode)
		{
			this.lStampType = lStampType;
			this.pvlRetCode = pvlRetCode;
		}
	}

	public delegate void _DCypressWebUIEvents_RequestActivatingStampEventHandler(object sender, _DCypressWebUIEvents_RequestActivatingStampEvent e);

	[AxHost.Clsid("{d09509ff-1827-11d3-8c15-006008b059ff}")]
	[DefaultEvent("OnButtonClicked")]
	public class AxCypressWebUI : StandInAxHost, ISupportInitialize
	{
		private CYPRESSWEBUILib._DCypressWebUI ocx;
		private AxCypressWebUIEventMulticaster eventMulticaster;
		private AxHost.ConnectionPointCookie cookie;
		private CypressWebUIStandIn standIn;

		public AxCypressWebUI() : base("d09509ff-1827-11d3-8c15-006008b059ff")
		{
		}

		/// <summary>The stand-in control in use, or null while an ActiveX control is hosted.</summary>
		public CypressWebUIStandIn StandIn { get { return standIn; } }

		/// <summary>The control, or InvalidActiveXStateException while there is none.</summary>
		private CYPRESSWEBUILib._DCypressWebUI Ocx(string member, AxHost.ActiveXInvokeKind kind)
		{
			if (ocx == null)
				throw new AxHost.InvalidActiveXStateException(member, kind);
			return ocx;
		}

		#region Properties
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual string DocuVault
		{
			get { return Ocx("DocuVault", ActiveXInvokeKind.PropertyGet).DocuVault; }
			set { Ocx("DocuVault", ActiveXInvokeKind.PropertySet).DocuVault = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual string DdocDbase
		{
			get { return Ocx("DdocDbase", ActiveXInvokeKind.PropertyGet).DdocDbase; }
			set { Ocx("DdocDbase", ActiveXInvokeKind.PropertySet).DdocDbase = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int DdocId
		{
			get { return Ocx("DdocId", ActiveXInvokeKind.PropertyGet).DdocId; }
			set { Ocx("DdocId", ActiveXInvokeKind.PropertySet).DdocId = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual string InitQuery
		{
			get { return Ocx("InitQuery", ActiveXInvokeKind.PropertyGet).InitQuery; }
			set { Ocx("InitQuery", ActiveXInvokeKind.PropertySet).InitQuery = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual short QueryLevel
		{
			get { return Ocx("QueryLevel", ActiveXInvokeKind.PropertyGet).QueryLevel; }
			set { Ocx("QueryLevel", ActiveXInvokeKind.PropertySet).QueryLevel = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int QueryDocLimit
		{
			get { return Ocx("QueryDocLimit", ActiveXInvokeKind.PropertyGet).QueryDocLimit; }
			set { Ocx("QueryDocLimit", ActiveXInvokeKind.PropertySet).QueryDocLimit = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int QueryPageLimit
		{
			get { return Ocx("QueryPageLimit", ActiveXInvokeKind.PropertyGet).QueryPageLimit; }
			set { Ocx("QueryPageLimit", ActiveXInvokeKind.PropertySet).QueryPageLimit = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int TitleGen
		{
			get { return Ocx("TitleGen", ActiveXInvokeKind.PropertyGet).TitleGen; }
			set { Ocx("TitleGen", ActiveXInvokeKind.PropertySet).TitleGen = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual short DocSortingType
		{
			get { return Ocx("DocSortingType", ActiveXInvokeKind.PropertyGet).DocSortingType; }
			set { Ocx("DocSortingType", ActiveXInvokeKind.PropertySet).DocSortingType = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual short BrowserTreePos
		{
			get { return Ocx("BrowserTreePos", ActiveXInvokeKind.PropertyGet).BrowserTreePos; }
			set { Ocx("BrowserTreePos", ActiveXInvokeKind.PropertySet).BrowserTreePos = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool ShowBrowserTree
		{
			get { return Ocx("ShowBrowserTree", ActiveXInvokeKind.PropertyGet).ShowBrowserTree; }
			set { Ocx("ShowBrowserTree", ActiveXInvokeKind.PropertySet).ShowBrowserTree = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual short ShowStickyNote
		{
			get { return Ocx("ShowStickyNote", ActiveXInvokeKind.PropertyGet).ShowStickyNote; }
			set { Ocx("ShowStickyNote", ActiveXInvokeKind.PropertySet).ShowStickyNote = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual string LogonDomain
		{
			get { return Ocx("LogonDomain", ActiveXInvokeKind.PropertyGet).LogonDomain; }
			set { Ocx("LogonDomain", ActiveXInvokeKind.PropertySet).LogonDomain = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual string ToolbarButtons
		{
			get { return Ocx("ToolbarButtons", ActiveXInvokeKind.PropertyGet).ToolbarButtons; }
			set { Ocx("ToolbarButtons", ActiveXInvokeKind.PropertySet).ToolbarButtons = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual short FontLoading
		{
			get { return Ocx("FontLoading", ActiveXInvokeKind.PropertyGet).FontLoading; }
			set { Ocx("FontLoading", ActiveXInvokeKind.PropertySet).FontLoading = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int ImageQuality
		{
			get { return Ocx("ImageQuality", ActiveXInvokeKind.PropertyGet).ImageQuality; }
			set { Ocx("ImageQuality", ActiveXInvokeKind.PropertySet).ImageQuality = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual string LogonDlgTitle
		{
			get { return Ocx("LogonDlgTitle", ActiveXInvokeKind.PropertyGet).LogonDlgTitle; }
			set { Ocx("LogonDlgTitle", ActiveXInvokeKind.PropertySet).LogonDlgTitle = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual string LogoffDlgTitle
		{
			get { return Ocx("LogoffDlgTitle", ActiveXInvokeKind.PropertyGet).LogoffDlgTitle; }
			set { Ocx("LogoffDlgTitle", ActiveXInvokeKind.PropertySet).LogoffDlgTitle = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual short ToolbarPos
		{
			get { return Ocx("ToolbarPos", ActiveXInvokeKind.PropertyGet).ToolbarPos; }
			set { Ocx("ToolbarPos", ActiveXInvokeKind.PropertySet).ToolbarPos = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual short EmailClient
		{
			get { return Ocx("EmailClient", ActiveXInvokeKind.PropertyGet).EmailClient; }
			set { Ocx("EmailClient", ActiveXInvokeKind.PropertySet).EmailClient = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual short LogoffOnLeave
		{
			get { return Ocx("LogoffOnLeave", ActiveXInvokeKind.PropertyGet).LogoffOnLeave; }
			set { Ocx("LogoffOnLeave", ActiveXInvokeKind.PropertySet).LogoffOnLeave = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int ToolbarVisible
		{
			get { return Ocx("ToolbarVisible", ActiveXInvokeKind.PropertyGet).ToolbarVisible; }
			set { Ocx("ToolbarVisible", ActiveXInvokeKind.PropertySet).ToolbarVisible = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual string InitOutputRecipCrit
		{
			get { return Ocx("InitOutputRecipCrit", ActiveXInvokeKind.PropertyGet).InitOutputRecipCrit; }
			set { Ocx("InitOutputRecipCrit", ActiveXInvokeKind.PropertySet).InitOutputRecipCrit = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual string DocumentTitle
		{
			get { return Ocx("DocumentTitle", ActiveXInvokeKind.PropertyGet).DocumentTitle; }
			set { Ocx("DocumentTitle", ActiveXInvokeKind.PropertySet).DocumentTitle = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int EnableDocLevelMetaData
		{
			get { return Ocx("EnableDocLevelMetaData", ActiveXInvokeKind.PropertyGet).EnableDocLevelMetaData; }
			set { Ocx("EnableDocLevelMetaData", ActiveXInvokeKind.PropertySet).EnableDocLevelMetaData = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual short ShowExpiredDoc
		{
			get { return Ocx("ShowExpiredDoc", ActiveXInvokeKind.PropertyGet).ShowExpiredDoc; }
			set { Ocx("ShowExpiredDoc", ActiveXInvokeKind.PropertySet).ShowExpiredDoc = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool AllowCancelQuery
		{
			get { return Ocx("AllowCancelQuery", ActiveXInvokeKind.PropertyGet).AllowCancelQuery; }
			set { Ocx("AllowCancelQuery", ActiveXInvokeKind.PropertySet).AllowCancelQuery = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int ReadyState { get { return Ocx("ReadyState", ActiveXInvokeKind.PropertyGet).ReadyState; } }
		#endregion

		#region Methods
		public virtual void AboutBox()
		{
			Ocx("AboutBox", ActiveXInvokeKind.MethodInvoke).AboutBox();
		}

		public virtual int AcquireDocLock(int lTimeOutSec)
		{
			return Ocx("AcquireDocLock", ActiveXInvokeKind.MethodInvoke).AcquireDocLock(lTimeOutSec);
		}

		public virtual bool AddDocument(string ddoc_dbase, int ddoc_id, object title)
		{
			return Ocx("AddDocument", ActiveXInvokeKind.MethodInvoke).AddDocument(ddoc_dbase, ddoc_id, title);
		}

		public virtual int ClearDocumentIndex(string bsDBName, int lDocID, string bsIndexName, object vIndexValue)
		{
			return Ocx("ClearDocumentIndex", ActiveXInvokeKind.MethodInvoke).ClearDocumentIndex(bsDBName, lDocID, bsIndexName, vIndexValue);
		}

		public virtual int ClearDocumentSecurityRole(string bsDocDbName, int lDocID, string bsRoleName)
		{
			return Ocx("ClearDocumentSecurityRole", ActiveXInvokeKind.MethodInvoke).ClearDocumentSecurityRole(bsDocDbName, lDocID, bsRoleName);
		}

		public virtual int ClearMetaData(string bsDBName, int lDocID)
		{
			return Ocx("ClearMetaData", ActiveXInvokeKind.MethodInvoke).ClearMetaData(bsDBName, lDocID);
		}

		public virtual int ClearStamp(string bsDBName, int lDocID, int lStampType)
		{
			return Ocx("ClearStamp", ActiveXInvokeKind.MethodInvoke).ClearStamp(bsDBName, lDocID, lStampType);
		}

		public virtual int DeleteDocument(string bsDBName, int lDocID)
		{
			return Ocx("DeleteDocument", ActiveXInvokeKind.MethodInvoke).DeleteDocument(bsDBName, lDocID);
		}

		public virtual int DoDataIndex(string IndexKey, string IndexValue, int PageOption)
		{
			return Ocx("DoDataIndex", ActiveXInvokeKind.MethodInvoke).DoDataIndex(IndexKey, IndexValue, PageOption);
		}

		public virtual bool DoQuery(string query_crit)
		{
			return Ocx("DoQuery", ActiveXInvokeKind.MethodInvoke).DoQuery(query_crit);
		}

		public virtual int GetActiveDocument(out object pvbsDBName, out object pvlDocID)
		{
			return Ocx("GetActiveDocument", ActiveXInvokeKind.MethodInvoke).GetActiveDocument(out pvbsDBName, out pvlDocID);
		}

		public virtual int GetCurrPageNum(out object pvlPageNum)
		{
			return Ocx("GetCurrPageNum", ActiveXInvokeKind.MethodInvoke).GetCurrPageNum(out pvlPageNum);
		}

		public virtual int GetDocumentIndexes(string bsDBName, int lDocID, out object pvvaIndexNames, out object pvvaIndexValues)
		{
			return Ocx("GetDocumentIndexes", ActiveXInvokeKind.MethodInvoke).GetDocumentIndexes(bsDBName, lDocID, out pvvaIndexNames, out pvvaIndexValues);
		}

		public virtual int GetDocumentType()
		{
			return Ocx("GetDocumentType", ActiveXInvokeKind.MethodInvoke).GetDocumentType();
		}

		public virtual int GetMetaData(string bsDBName, int lDocID, ref object pvbsMetaData)
		{
			return Ocx("GetMetaData", ActiveXInvokeKind.MethodInvoke).GetMetaData(bsDBName, lDocID, ref pvbsMetaData);
		}

		public virtual int GetSecurityRoles(string bsDBName, out object pvlNumOfRoles, out object pvvaRoleNameArray)
		{
			return Ocx("GetSecurityRoles", ActiveXInvokeKind.MethodInvoke).GetSecurityRoles(bsDBName, out pvlNumOfRoles, out pvvaRoleNameArray);
		}

		public virtual int GetSelectedDocument(int lDocIndex, out object pvbsDBName, out object pvlDocID)
		{
			return Ocx("GetSelectedDocument", ActiveXInvokeKind.MethodInvoke).GetSelectedDocument(lDocIndex, out pvbsDBName, out pvlDocID);
		}

		public virtual int GetStamp(string bsDBName, int lDocID, int lStampType, out object pvbaStampBitmap, out object pvbaStampData)
		{
			return Ocx("GetStamp", ActiveXInvokeKind.MethodInvoke).GetStamp(bsDBName, lDocID, lStampType, out pvbaStampBitmap, out pvbaStampData);
		}

		public virtual int GetStampTextData(string bsDBName, int lDocID, int lStampType, ref object pvbsData)
		{
			return Ocx("GetStampTextData", ActiveXInvokeKind.MethodInvoke).GetStampTextData(bsDBName, lDocID, lStampType, ref pvbsData);
		}

		public virtual int InvokeEmail()
		{
			return Ocx("InvokeEmail", ActiveXInvokeKind.MethodInvoke).InvokeEmail();
		}

		public virtual int InvokeFax()
		{
			return Ocx("InvokeFax", ActiveXInvokeKind.MethodInvoke).InvokeFax();
		}

		public virtual int InvokePrint()
		{
			return Ocx("InvokePrint", ActiveXInvokeKind.MethodInvoke).InvokePrint();
		}

		public virtual int InvokeRoute()
		{
			return Ocx("InvokeRoute", ActiveXInvokeKind.MethodInvoke).InvokeRoute();
		}

		public virtual int JumpToPage(int lPageNum)
		{
			return Ocx("JumpToPage", ActiveXInvokeKind.MethodInvoke).JumpToPage(lPageNum);
		}

		public virtual int NumDocumentsSelected(out object pvlNumDocs)
		{
			return Ocx("NumDocumentsSelected", ActiveXInvokeKind.MethodInvoke).NumDocumentsSelected(out pvlNumDocs);
		}

		public virtual int PropertyTabsDisplay(int lDlgID, int lTabID, int lDisplay)
		{
			return Ocx("PropertyTabsDisplay", ActiveXInvokeKind.MethodInvoke).PropertyTabsDisplay(lDlgID, lTabID, lDisplay);
		}

		public virtual int ReleaseDocLock()
		{
			return Ocx("ReleaseDocLock", ActiveXInvokeKind.MethodInvoke).ReleaseDocLock();
		}

		public virtual void RemoveCurrDocFromViewer()
		{
			Ocx("RemoveCurrDocFromViewer", ActiveXInvokeKind.MethodInvoke).RemoveCurrDocFromViewer();
		}

		public virtual int SetActiveDocument(int lDocIndex)
		{
			return Ocx("SetActiveDocument", ActiveXInvokeKind.MethodInvoke).SetActiveDocument(lDocIndex);
		}

		public virtual int SetApplicationIcon(int hIcon, int lIconSize)
		{
			return Ocx("SetApplicationIcon", ActiveXInvokeKind.MethodInvoke).SetApplicationIcon(hIcon, lIconSize);
		}

		public virtual int SetButtonState(int lButtonID, int lState)
		{
			return Ocx("SetButtonState", ActiveXInvokeKind.MethodInvoke).SetButtonState(lButtonID, lState);
		}

		public virtual int SetDocumentIndexes(string bsDBName, int lDocID, object vvaIndexNames, object vvaIndexValues)
		{
			return Ocx("SetDocumentIndexes", ActiveXInvokeKind.MethodInvoke).SetDocumentIndexes(bsDBName, lDocID, vvaIndexNames, vvaIndexValues);
		}

		public virtual int SetDocumentSecurityRole(string bsDocDbName, int lDocID, string bsRoleName)
		{
			return Ocx("SetDocumentSecurityRole", ActiveXInvokeKind.MethodInvoke).SetDocumentSecurityRole(bsDocDbName, lDocID, bsRoleName);
		}

		public virtual int SetMetaData(string bsDBName, int lDocID, string bsMetaData)
		{
			return Ocx("SetMetaData", ActiveXInvokeKind.MethodInvoke).SetMetaData(bsDBName, lDocID, bsMetaData);
		}

		public virtual int SetStamp(string bsDBName, int lDocID, int lStampType, int lTransparent, object vbaStampBitmap, object vbaStampData)
		{
			return Ocx("SetStamp", ActiveXInvokeKind.MethodInvoke).SetStamp(bsDBName, lDocID, lStampType, lTransparent, vbaStampBitmap, vbaStampData);
		}

		public virtual int SetStampActive(string bsDBName, int lDocID, int lStampType, int lSetActive)
		{
			return Ocx("SetStampActive", ActiveXInvokeKind.MethodInvoke).SetStampActive(bsDBName, lDocID, lStampType, lSetActive);
		}

		public virtual int SetStampWithFile(string bsDBName, int lDocID, int lStampType, int lTransparent, string bsFileName, string bsData)
		{
			return Ocx("SetStampWithFile", ActiveXInvokeKind.MethodInvoke).SetStampWithFile(bsDBName, lDocID, lStampType, lTransparent, bsFileName, bsData);
		}

		public virtual int ShowButton(int lButtonID, int lShow)
		{
			return Ocx("ShowButton", ActiveXInvokeKind.MethodInvoke).ShowButton(lButtonID, lShow);
		}

		public virtual int StampExists(string bsDBName, int lDocID, int lStampType, ref object pvlExists)
		{
			return Ocx("StampExists", ActiveXInvokeKind.MethodInvoke).StampExists(bsDBName, lDocID, lStampType, ref pvlExists);
		}

		public virtual int ViewLatestSrcDocWithSameTitle()
		{
			return Ocx("ViewLatestSrcDocWithSameTitle", ActiveXInvokeKind.MethodInvoke).ViewLatestSrcDocWithSameTitle();
		}

		#endregion

		#region Events
		public event _DCypressWebUIEvents_AfterDocumentChangeEventHandler AfterDocumentChange;
		public event _DCypressWebUIEvents_AfterPageChangeEventHandler AfterPageChange;
		public event _DCypressWebUIEvents_BeforeDocumentChangeEventHandler BeforeDocumentChange;
		public event _DCypressWebUIEvents_OnButtonClickedEventHandler OnButtonClicked;
		public event _DCypressWebUIEvents_OnEmailEventHandler OnEmail;
		public event _DCypressWebUIEvents_OnFaxEventHandler OnFax;
		public event _DCypressWebUIEvents_OnInactiveStampClickedEventHandler OnInactiveStampClicked;
		public event _DCypressWebUIEvents_OnInactiveStampDblClickedEventHandler OnInactiveStampDblClicked;
		public event _DCypressWebUIEvents_OnPrintEventHandler OnPrint;
		public event _DCypressWebUIEvents_OnRouteEventHandler OnRoute;
		public event _DCypressWebUIEvents_OnStampActivateEventHandler OnStampActivate;
		public event _DCypressWebUIEvents_OnStampAllowedEventHandler OnStampAllowed;
		public event _DCypressWebUIEvents_RequestActivatingStampEventHandler RequestActivatingStamp;

		internal void RaiseOnAfterDocumentChange(object sender, _DCypressWebUIEvents_AfterDocumentChangeEvent e)
		{
			if (AfterDocumentChange != null)
				AfterDocumentChange(sender, e);
		}
		internal void RaiseOnAfterPageChange(object sender, _DCypressWebUIEvents_AfterPageChangeEvent e)
		{
			if (AfterPageChange != null)
				AfterPageChange(sender, e);
		}
		internal void RaiseOnBeforeDocumentChange(object sender, _DCypressWebUIEvents_BeforeDocumentChangeEvent e)
		{
			if (BeforeDocumentChange != null)
				BeforeDocumentChange(sender, e);
		}
		internal void RaiseOnOnButtonClicked(object sender, _DCypressWebUIEvents_OnButtonClickedEvent e)
		{
			if (OnButtonClicked != null)
				OnButtonClicked(sender, e);
		}
		internal void RaiseOnOnEmail(object sender, _DCypressWebUIEvents_OnEmailEvent e)
		{
			if (OnEmail != null)
				OnEmail(sender, e);
		}
		internal void RaiseOnOnFax(object sender, _DCypressWebUIEvents_OnFaxEvent e)
		{
			if (OnFax != null)
				OnFax(sender, e);
		}
		internal void RaiseOnOnInactiveStampClicked(object sender, _DCypressWebUIEvents_OnInactiveStampClickedEvent e)
		{
			if (OnInactiveStampClicked != null)
				OnInactiveStampClicked(sender, e);
		}
		internal void RaiseOnOnInactiveStampDblClicked(object sender, _DCypressWebUIEvents_OnInactiveStampDblClickedEvent e)
		{
			if (OnInactiveStampDblClicked != null)
				OnInactiveStampDblClicked(sender, e);
		}
		internal void RaiseOnOnPrint(object sender, _DCypressWebUIEvents_OnPrintEvent e)
		{
			if (OnPrint != null)
				OnPrint(sender, e);
		}
		internal void RaiseOnOnRoute(object sender, _DCypressWebUIEvents_OnRouteEvent e)
		{
			if (OnRoute != null)
				OnRoute(sender, e);
		}
		internal void RaiseOnOnStampActivate(object sender, _DCypressWebUIEvents_OnStampActivateEvent e)
		{
			if (OnStampActivate != null)
				OnStampActivate(sender, e);
		}
		internal void RaiseOnOnStampAllowed(object sender, _DCypressWebUIEvents_OnStampAllowedEvent e)
		{
			if (OnStampAllowed != null)
				OnStampAllowed(sender, e);
		}
		internal void RaiseOnRequestActivatingStamp(object sender, _DCypressWebUIEvents_RequestActivatingStampEvent e)
		{
			if (RequestActivatingStamp != null)
				RequestActivatingStamp(sender, e);
		}
		#endregion

		protected override void CreateSink()
		{
			try
			{
				eventMulticaster = new AxCypressWebUIEventMulticaster(this);
				cookie = new AxHost.ConnectionPointCookie(ocx, eventMulticaster, typeof(CYPRESSWEBUILib._DCypressWebUIEvents));
			}
			catch (Exception)
			{
			}
		}

		protected override void DetachSink()
		{
			try
			{
				cookie.Disconnect();
			}
			catch (Exception)
			{
			}
		}

		protected override void AttachInterfaces()
		{
			try
			{
				ocx = (CYPRESSWEBUILib._DCypressWebUI)GetOcx();
			}
			catch (Exception)
			{
			}
		}

		#region Stand-in control when no ActiveX control can be created
		void ISupportInitialize.BeginInit()
		{
			BeginInit();
		}

		/// <summary>
		/// After AxHost's EndInit, which on Windows creates the parent's handle and with it the
		/// ActiveX control, the properties must be usable: without a control the stand-in serves.
		/// </summary>
		void ISupportInitialize.EndInit()
		{
			EndInit();
			if (ocx == null)
				UseStandIn();
		}

		protected override bool HostsStandIn
		{
			get { return standIn != null; }
		}

		protected override void UseStandIn()
		{
			if (standIn != null)
				return;
			standIn = new CypressWebUIStandIn();
			standIn.Dock = DockStyle.Fill;
			ocx = standIn;
			eventMulticaster = new AxCypressWebUIEventMulticaster(this);
			standIn.Advise(eventMulticaster);
			Controls.Add(standIn);
		}
		#endregion
	}

	/// <summary>The sink the control calls back: raises the wrapper's events and returns their answers.</summary>
	public class AxCypressWebUIEventMulticaster : CYPRESSWEBUILib._DCypressWebUIEvents
	{
		private AxCypressWebUI parent;

		public AxCypressWebUIEventMulticaster(AxCypressWebUI parent)
		{
			this.parent = parent;
		}

		public virtual void ReadyStateChange()
		{
			// No caller subscribes to it; the wrapper raises nothing.
		}

		public virtual void AfterDocumentChange(string bsDBName, int lDocID)
		{
			_DCypressWebUIEvents_AfterDocumentChangeEvent e = new _DCypressWebUIEvents_AfterDocumentChangeEvent(bsDBName, lDocID);
			parent.RaiseOnAfterDocumentChange(parent, e);
		}

		public virtual void AfterPageChange(string bsDBName, int lDocID, int lPageNum)
		{
			_DCypressWebUIEvents_AfterPageChangeEvent e = new _DCypressWebUIEvents_AfterPageChangeEvent(bsDBName, lDocID, lPageNum);
			parent.RaiseOnAfterPageChange(parent, e);
		}

		public virtual void BeforeDocumentChange(string bsDBName, int lDocID, int lCanCancel, out object pvlRetCode)
		{
			_DCypressWebUIEvents_BeforeDocumentChangeEvent e = new _DCypressWebUIEvents_BeforeDocumentChangeEvent(bsDBName, lDocID, lCanCancel);
			parent.RaiseOnBeforeDocumentChange(parent, e);
			pvlRetCode = e.pvlRetCode;
		}

		public virtual void OnButtonClicked(int lButtonID)
		{
			_DCypressWebUIEvents_OnButtonClickedEvent e = new _DCypressWebUIEvents_OnButtonClickedEvent(lButtonID);
			parent.RaiseOnOnButtonClicked(parent, e);
		}

		public virtual void OnEmail(out object pvRetCode)
		{
			_DCypressWebUIEvents_OnEmailEvent e = new _DCypressWebUIEvents_OnEmailEvent();
			parent.RaiseOnOnEmail(parent, e);
			pvRetCode = e.pvRetCode;
		}

		public virtual void OnFax(out object pvlRetCode)
		{
			_DCypressWebUIEvents_OnFaxEvent e = new _DCypressWebUIEvents_OnFaxEvent();
			parent.RaiseOnOnFax(parent, e);
			pvlRetCode = e.pvlRetCode;
		}

		public virtual void OnInactiveStampClicked(int lStampType, ref object pvlRetCode)
		{
			_DCypressWebUIEvents_OnInactiveStampClickedEvent e = new _DCypressWebUIEvents_OnInactiveStampClickedEvent(lStampType, pvlRetCode);
			parent.RaiseOnOnInactiveStampClicked(parent, e);
			pvlRetCode = e.pvlRetCode;
		}

		public virtual void OnInactiveStampDblClicked(int lStampType, out object pvlRetCode)
		{
			_DCypressWebUIEvents_OnInactiveStampDblClickedEvent e = new _DCypressWebUIEvents_OnInactiveStampDblClickedEvent(lStampType);
			parent.RaiseOnOnInactiveStampDblClicked(parent, e);
			pvlRetCode = e.pvlRetCode;
		}

		public virtual void OnPrint(out object pvRetCode)
		{
			_DCypressWebUIEvents_OnPrintEvent e = new _DCypressWebUIEvents_OnPrintEvent();
			parent.RaiseOnOnPrint(parent, e);
			pvRetCode = e.pvRetCode;
		}

		public virtual void OnRoute(out object pvRetCode)
		{
			_DCypressWebUIEvents_OnRouteEvent e = new _DCypressWebUIEvents_OnRouteEvent();
			parent.RaiseOnOnRoute(parent, e);
			pvRetCode = e.pvRetCode;
		}

		public virtual void OnStampActivate(string bsDBName, int lDocID, int lStampType, out object pvlRetCode)
		{
			_DCypressWebUIEvents_OnStampActivateEvent e = new _DCypressWebUIEvents_OnStampActivateEvent(bsDBName, lDocID, lStampType);
			parent.RaiseOnOnStampActivate(parent, e);
			pvlRetCode = e.pvlRetCode;
		}

		public virtual void OnStampAllowed(int lStampAllowed)
		{
			_DCypressWebUIEvents_OnStampAllowedEvent e = new _DCypressWebUIEvents_OnStampAllowedEvent(lStampAllowed);
			parent.RaiseOnOnStampAllowed(parent, e);
		}

		public virtual void RequestActivatingStamp(int lStampType, ref object pvlRetCode)
		{
			_DCypressWebUIEvents_RequestActivatingStampEvent e = new _DCypressWebUIEvents_RequestActivatingStampEvent(lStampType, pvlRetCode);
			parent.RaiseOnRequestActivatingStamp(parent, e);
			pvlRetCode = e.pvlRetCode;
		}
	}
}
