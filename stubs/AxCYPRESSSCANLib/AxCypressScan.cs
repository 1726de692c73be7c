// Stands in for the aximp-generated wrapper of the document server's scan ActiveX control
// (AxInterop.CYPRESSSCANLib: AxCYPRESSSCANLib.AxCypressScan), which the first commit lacks: the
// properties and methods that CypressAdapter (040) and the scan screen (049) use, forwarded to the
// control's _DCypressScan interface (stubs/CYPRESSSCANLib), and the control's events as .NET events
// with aximp's event classes, raised by the multicaster the control calls back. The control's CLSID
// is not at hand (the base is given the empty one), so no ActiveX control is ever created: the
// wrapper hosts the stand-in control of stubs/CypressViewerControls.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CypressViewerControls;

namespace AxCYPRESSSCANLib
{
	public class _DCypressScanEvents_OnButtonClickedEvent
	{
		public int lButtonID;
		public _DCypressScanEvents_OnButtonClickedEvent(int lButtonID)
		{
			this.lButtonID = lButtonID;
		}
	}

	public delegate void _DCypressScanEvents_OnButtonClickedEventHandler(object sender, _DCypressScanEvents_OnButtonClickedEvent e);

	public class _DCypressScanEvents_BeforeBatchChangeEvent
	{
		public string bsDBName;
		public int lBatchID;
		public int lCancelable;
		public object pvlRetCode;
		public _DCypressScanEvents_BeforeBatchChangeEvent(string bsDBName, int lBatchID, int lCancelable)
		{
			this.bsDBName = bsDBName;
			this.lBatchID = lBatchID;
			this.lCancelable = lCancelable;
		}
	}

	public delegate void _DCypressScanEvents_BeforeBatchChangeEventHandler(object sender, _DCypressScanEvents_BeforeBatchChangeEvent e);

	public class _DCypressScanEvents_AfterBatchChangeEvent
	{
		public string bsDBName;
		public int lBatchID;
		public string bsQueueName;
		public _DCypressScanEvents_AfterBatchChangeEvent(string bsDBName, int lBatchID, string bsQueueName)
		{
			this.bsDBName = bsDBName;
			this.lBatchID = lBatchID;
			this.bsQueueName = bsQueueName;
		}
	}

	public delegate void _DCypressScanEvents_AfterBatchChangeEventHandler(object sender, _DCypressScanEvents_AfterBatchChangeEvent e);

	public class _DCypressScanEvents_AfterBatchNameChangedEvent
	{
		public string bsDBName;
		public int lBatchID;
		public _DCypressScanEvents_AfterBatchNameChangedEvent(string bsDBName, int lBatchID)
		{
			this.bsDBName = bsDBName;
			this.lBatchID = lBatchID;
		}
	}

	public delegate void _DCypressScanEvents_AfterBatchNameChangedEventHandler(object sender, _DCypressScanEvents_AfterBatchNameChangedEvent e);

	public class _DCypressScanEvents_AfterBatchStatusChangedEvent
	{
		public string bsDBName;
		public int lBatchID;
		public int lBatchStatus;
		public _DCypressScanEvents_AfterBatchStatusChangedEvent(string bsDBName, int lBatchID, int lBatchStatus)
		{
			this.bsDBName = bsDBName;
			this.lBatchID = lBatchID;
			this.lBatchStatus = lBatchStatus;
		}
	}

	public delegate void _DCypressScanEvents_AfterBatchStatusChangedEventHandler(object sender, _DCypressScanEvents_AfterBatchStatusChangedEvent e);

	public class _DCypressScanEvents_AfterPageChangeEvent
	{
		public string bsDBName;
		public int lBatchID;
		public int lDispPageNum;
		public int lLogPageNum;
		public _DCypressScanEvents_AfterPageChangeEvent(string bsDBName, int lBatchID, int lDispPageNum, int lLogPageNum)
		{
			this.bsDBName = bsDBName;
			this.lBatchID = lBatchID;
			this.lDispPageNum = lDispPageNum;
			this.lLogPageNum = lLogPageNum;
		}
	}

	public delegate void _DCypressScanEvents_AfterPageChangeEventHandler(object sender, _DCypressScanEvents_AfterPageChangeEvent e);

	public class _DCypressScanEvents_AfterPageCntChangedEvent
	{
		public string bsDBName;
		public int lBatchID;
		public int lPageCount;
		public _DCypressScanEvents_AfterPageCntChangedEvent(string bsDBName, int lBatchID, int lPageCount)
		{
			this.bsDBName = bsDBName;
			this.lBatchID = lBatchID;
			this.lPageCount = lPageCount;
		}
	}

	public delegate void _DCypressScanEvents_AfterPageCntChangedEventHandler(object sender, _DCypressScanEvents_AfterPageCntChangedEvent e);

	public class _DCypressScanEvents_BeforePageMovedEvent
	{
		public string bsDBName;
		public int lBatchID;
		public _DCypressScanEvents_BeforePageMovedEvent(string bsDBName, int lBatchID)
		{
			this.bsDBName = bsDBName;
			this.lBatchID = lBatchID;
		}
	}

	public delegate void _DCypressScanEvents_BeforePageMovedEventHandler(object sender, _DCypressScanEvents_BeforePageMovedEvent e);

	public class _DCypressScanEvents_AfterPageMovedEvent
	{
		public string bsDBName;
		public int lBatchID;
		public _DCypressScanEvents_AfterPageMovedEvent(string bsDBName, int lBatchID)
		{
			this.bsDBName = bsDBName;
			this.lBatchID = lBatchID;
		}
	}

	public delegate void _DCypressScanEvents_AfterPageMovedEventHandler(object sender, _DCypressScanEvents_AfterPageMovedEvent e);

	public class _DCypressScanEvents_AfterPageViewChangeEvent
	{
		public int lPageView;
		public _DCypressScanEvents_AfterPageViewChangeEvent(int lPageView)
		{
			this.lPageView = lPageView;
		}
	}

	public delegate void _DCypressScanEvents_AfterPageViewChangeEventHandler(object sender, _DCypressScanEvents_AfterPageViewChangeEvent e);

	public class _DCypressScanEvents_OnSelChangedEvent
	{
		public int lItem;
		public _DCypressScanEvents_OnSelChangedEvent(int lItem)
		{
			this.lItem = lItem;
		}
	}

	public delegate void _DCypressScanEvents_OnSelChangedEventHandler(object sender, _DCypressScanEvents_OnSelChangedEvent e);

	public class _DCypressScanEvents_OnApplyEvent
	{
		public string bsItemName;
		public int lItemType;
		public _DCypressScanEvents_OnApplyEvent(string bsItemName, int lItemType)
		{
			this.bsItemName = bsItemName;
			this.lItemType = lItemType;
		}
	}

	public delegate void _DCypressScanEvents_OnApplyEventHandler(object sender, _DCypressScanEvents_OnApplyEvent e);

	public class _DCypressScanEvents_OnReleaseEvent
	{
		public object pvlRetCode;
		public _DCypressScanEvents_OnReleaseEvent()
		{
		}
	}

	public delegate void _DCypressScanEvents_OnReleaseEventHandler(object sender, _DCypressScanEvents_OnReleaseEvent e);

	public class _DCypressScanEvents_OnRouteEvent
	{
		public object pvlRetCode;
		public _DCypressScanEvents_OnRouteEvent()
		{
		}
	}

	public delegate void _DCypressScanEvents_OnRouteEventHandler(object sender, _DCypressScanEvents_OnRouteEvent e);

	public class _DCypressScanEvents_OnStampActivateEvent
	{
		public string bsDBName;
		public int lBatchID;
		public int lStampType;
		public object pvlRetCode;
		public _DCypressScanEvents_OnStampActivateEvent(string bsDBName, int lBatchID, int lStampType)
		{
			this.bsDBName = bsDBName;
			this.lBatchID = lBatchID;
			this.lStampType = lStampType;
		}
	}

	public delegate void _DCypressScanEvents_OnStampActivateEventHandler(object sender, _DCypressScanEvents_OnStampActivateEvent e);

	public class _DCypressScanEvents_OnInactiveStampDblClickedEvent
	{
		public int lStampType;
		public object pvlRetCode;
		public _DCypressScanEvents_OnInactiveStampDblClickedEvent(int lStampType)
		{
			this.lStampType = lStampType;
		}
	}

	public delegate void _DCypressScanEvents_OnInactiveStampDblClickedEventHandler(object sender, _DCypressScanEvents_OnInactiveStampDblClickedEvent e);

	public class _DCypressScanEvents_OnInactiveStampClickedEvent
	{
		public int lStampType;
		public object pvlRetCode;
		public _DCypressScanEvents_OnInactiveStampClickedEvent(int lStampType, object pvlRetCode)
		{
			this.lStampType = lStampType;
			this.pvlRetCode = pvlRetCode;
		}
	}

	public delegate void _DCypressScanEvents_OnInactiveStampClickedEventHandler(object sender, _DCypressScanEvents_OnInactiveStampClickedEvent e);

	public class _DCypressScanEvents_RequestActivatingStampEvent
	{
		public int lStampType;
		public object pvlRetCode;
		public _DCypressScanEvents_RequestActivatingStampEvent(int lStampType, object pvlRetCode)
		{
			this.lStampType = lStampType;
			this.pvlRetCode = pvlRetCode;
		}
	}

	public delegate void _DCypressScanEvents_RequestActivatingStampEventHandler(object sender, _DCypressScanEvents_RequestActivatingStampEvent e);

	public class _DCypressScanEvents_OnStampAllowedEvent
	{
		public int lStampAllowed;
		public _DCypressScanEvents_OnStampAllowedEvent(int lStampAllowed)
		{
			this.lStampAllowed = lStampAllowed;
		}
	}

	public delegate void _DCypressScanEvents_OnStampAllowedEventHandler(object sender, _DCypressScanEvents_OnStampAllowedEvent e);

	[AxHost.Clsid("{00000000-0000-0000-0000-000000000000}")]
	[DefaultEvent("OnButtonClicked")]
	public class AxCypressScan : StandInAxHost, ISupportInitialize
	{
		private CYPRESSSCANLib._DCypressScan ocx;
		private AxCypressScanEventMulticaster eventMulticaster;
		private AxHost.ConnectionPointCookie cookie;
		private CypressScanStandIn standIn;

		public AxCypressScan() : base("00000000-0000-0000-0000-000000000000")
		{
		}

		/// <summary>The stand-in control in use, or null while an ActiveX control is hosted.</summary>
		public CypressScanStandIn StandIn { get { return standIn; } }

		/// <summary>The control, or InvalidActiveXStateException while there is none.</summary>
		private CYPRESSSCANLib._DCypressScan Ocx(string member, AxHost.ActiveXInvokeKind kind)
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
		public virtual int ImageQuality
		{
			get { return Ocx("ImageQuality", ActiveXInvokeKind.PropertyGet).ImageQuality; }
			set { Ocx("ImageQuality", ActiveXInvokeKind.PropertySet).ImageQuality = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual string LogonDomain
		{
			get { return Ocx("LogonDomain", ActiveXInvokeKind.PropertyGet).LogonDomain; }
			set { Ocx("LogonDomain", ActiveXInvokeKind.PropertySet).LogonDomain = value; }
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
		public virtual short LogoffOnLeave
		{
			get { return Ocx("LogoffOnLeave", ActiveXInvokeKind.PropertyGet).LogoffOnLeave; }
			set { Ocx("LogoffOnLeave", ActiveXInvokeKind.PropertySet).LogoffOnLeave = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int RefreshInterval
		{
			get { return Ocx("RefreshInterval", ActiveXInvokeKind.PropertyGet).RefreshInterval; }
			set { Ocx("RefreshInterval", ActiveXInvokeKind.PropertySet).RefreshInterval = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual string ToolbarButtons
		{
			get { return Ocx("ToolbarButtons", ActiveXInvokeKind.PropertyGet).ToolbarButtons; }
			set { Ocx("ToolbarButtons", ActiveXInvokeKind.PropertySet).ToolbarButtons = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual short ToolbarPos
		{
			get { return Ocx("ToolbarPos", ActiveXInvokeKind.PropertyGet).ToolbarPos; }
			set { Ocx("ToolbarPos", ActiveXInvokeKind.PropertySet).ToolbarPos = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int ToolbarVisible
		{
			get { return Ocx("ToolbarVisible", ActiveXInvokeKind.PropertyGet).ToolbarVisible; }
			set { Ocx("ToolbarVisible", ActiveXInvokeKind.PropertySet).ToolbarVisible = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool EnableBatchLevelStamp
		{
			get { return Ocx("EnableBatchLevelStamp", ActiveXInvokeKind.PropertyGet).EnableBatchLevelStamp; }
			set { Ocx("EnableBatchLevelStamp", ActiveXInvokeKind.PropertySet).EnableBatchLevelStamp = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool EnableBatchRename
		{
			get { return Ocx("EnableBatchRename", ActiveXInvokeKind.PropertyGet).EnableBatchRename; }
			set { Ocx("EnableBatchRename", ActiveXInvokeKind.PropertySet).EnableBatchRename = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool HideProperty
		{
			get { return Ocx("HideProperty", ActiveXInvokeKind.PropertyGet).HideProperty; }
			set { Ocx("HideProperty", ActiveXInvokeKind.PropertySet).HideProperty = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool HideSecTabs
		{
			get { return Ocx("HideSecTabs", ActiveXInvokeKind.PropertyGet).HideSecTabs; }
			set { Ocx("HideSecTabs", ActiveXInvokeKind.PropertySet).HideSecTabs = value; }
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool ShowToolbarButton101
		{
			get { return Ocx("ShowToolbarButton101", ActiveXInvokeKind.PropertyGet).ShowToolbarButton101; }
			set { Ocx("ShowToolbarButton101", ActiveXInvokeKind.PropertySet).ShowToolbarButton101 = value; }
		}
		#endregion

		#region Methods
		public virtual int ShowButton(int lButtonID, int lShow)
		{
			return Ocx("ShowButton", ActiveXInvokeKind.MethodInvoke).ShowButton(lButtonID, lShow);
		}

		public virtual int SetButtonState(int lButtonID, int lState)
		{
			return Ocx("SetButtonState", ActiveXInvokeKind.MethodInvoke).SetButtonState(lButtonID, lState);
		}

		public virtual int SetApplicationIcon(int hIcon, int lIconSize)
		{
			return Ocx("SetApplicationIcon", ActiveXInvokeKind.MethodInvoke).SetApplicationIcon(hIcon, lIconSize);
		}

		public virtual int InvokeRoute()
		{
			return Ocx("InvokeRoute", ActiveXInvokeKind.MethodInvoke).InvokeRoute();
		}

		public virtual int GetActiveBatch(out object pvbsDBName, out object pvlBatchID)
		{
			return Ocx("GetActiveBatch", ActiveXInvokeKind.MethodInvoke).GetActiveBatch(out pvbsDBName, out pvlBatchID);
		}

		public virtual int GetQueue(out object pvbsQueueName)
		{
			return Ocx("GetQueue", ActiveXInvokeKind.MethodInvoke).GetQueue(out pvbsQueueName);
		}

		public virtual int JumpToBatch(string bsDBName, int lBatchID)
		{
			return Ocx("JumpToBatch", ActiveXInvokeKind.MethodInvoke).JumpToBatch(bsDBName, lBatchID);
		}

		public virtual int GetBatchType()
		{
			return Ocx("GetBatchType", ActiveXInvokeKind.MethodInvoke).GetBatchType();
		}

		public virtual int GetBatchName(ref object pvbsBatchName)
		{
			return Ocx("GetBatchName", ActiveXInvokeKind.MethodInvoke).GetBatchName(ref pvbsBatchName);
		}

		public virtual int SetBatchName(string bsDBName, int lBatchID, string bsBatchName)
		{
			return Ocx("SetBatchName", ActiveXInvokeKind.MethodInvoke).SetBatchName(bsDBName, lBatchID, bsBatchName);
		}

		public virtual int GetCurrBatchPageCnt(ref object pvlPageCount)
		{
			return Ocx("GetCurrBatchPageCnt", ActiveXInvokeKind.MethodInvoke).GetCurrBatchPageCnt(ref pvlPageCount);
		}

		public virtual int GetCurrLogicalPageNum(ref object pvlPageNum)
		{
			return Ocx("GetCurrLogicalPageNum", ActiveXInvokeKind.MethodInvoke).GetCurrLogicalPageNum(ref pvlPageNum);
		}

		public virtual int JumpToLogicalPage(int lPageNum)
		{
			return Ocx("JumpToLogicalPage", ActiveXInvokeKind.MethodInvoke).JumpToLogicalPage(lPageNum);
		}

		public virtual short IndexBatch(string bsIndexName, string bsIndexValue, int lIndexType)
		{
			return Ocx("IndexBatch", ActiveXInvokeKind.MethodInvoke).IndexBatch(bsIndexName, bsIndexValue, lIndexType);
		}

		public virtual short IndexPage(string bsIndexName, string bsIndexValue, int lIndexType)
		{
			return Ocx("IndexPage", ActiveXInvokeKind.MethodInvoke).IndexPage(bsIndexName, bsIndexValue, lIndexType);
		}

		public virtual int SetBatchIndexes(string bsDBName, int lBatchID, object vvaIndexNames, object vvaIndexValues)
		{
			return Ocx("SetBatchIndexes", ActiveXInvokeKind.MethodInvoke).SetBatchIndexes(bsDBName, lBatchID, vvaIndexNames, vvaIndexValues);
		}

		public virtual int GetBatchIndexes(string bsDBName, int lBatchID, out object pvvaIndexNames, out object pvvaIndexValues)
		{
			return Ocx("GetBatchIndexes", ActiveXInvokeKind.MethodInvoke).GetBatchIndexes(bsDBName, lBatchID, out pvvaIndexNames, out pvvaIndexValues);
		}

		public virtual int ClearBatchIndex(string bsDBName, int lBatchID, string bsIndexName, object vIndexValue)
		{
			return Ocx("ClearBatchIndex", ActiveXInvokeKind.MethodInvoke).ClearBatchIndex(bsDBName, lBatchID, bsIndexName, vIndexValue);
		}

		public virtual int SetBatchesIndexesByQueue(string bsDBName, string bsQueueName, object vvaIndexNames, object vvaIndexValues)
		{
			return Ocx("SetBatchesIndexesByQueue", ActiveXInvokeKind.MethodInvoke).SetBatchesIndexesByQueue(bsDBName, bsQueueName, vvaIndexNames, vvaIndexValues);
		}

		public virtual int GetSecurityRoles(string bsDBName, out object pvlNumOfRoles, out object pvvaRoleNameArray)
		{
			return Ocx("GetSecurityRoles", ActiveXInvokeKind.MethodInvoke).GetSecurityRoles(bsDBName, out pvlNumOfRoles, out pvvaRoleNameArray);
		}

		public virtual int SetBatchSecurityRole(string bsDBName, int lBatchID, string bsRoleName)
		{
			return Ocx("SetBatchSecurityRole", ActiveXInvokeKind.MethodInvoke).SetBatchSecurityRole(bsDBName, lBatchID, bsRoleName);
		}

		public virtual int ClearBatchSecurityRole(string bsDBName, int lBatchID, string bsRoleName)
		{
			return Ocx("ClearBatchSecurityRole", ActiveXInvokeKind.MethodInvoke).ClearBatchSecurityRole(bsDBName, lBatchID, bsRoleName);
		}

		public virtual int AcquireBatchLock(string bsDBName, int lBatchID, int lLockType, int lTimeOutSec)
		{
			return Ocx("AcquireBatchLock", ActiveXInvokeKind.MethodInvoke).AcquireBatchLock(bsDBName, lBatchID, lLockType, lTimeOutSec);
		}

		public virtual int ReleaseBatchLock(string bsDBName, int lBatchID)
		{
			return Ocx("ReleaseBatchLock", ActiveXInvokeKind.MethodInvoke).ReleaseBatchLock(bsDBName, lBatchID);
		}

		public virtual short ReleaseBatch()
		{
			return Ocx("ReleaseBatch", ActiveXInvokeKind.MethodInvoke).ReleaseBatch();
		}

		public virtual int ReleaseBatchToDV()
		{
			return Ocx("ReleaseBatchToDV", ActiveXInvokeKind.MethodInvoke).ReleaseBatchToDV();
		}

		public virtual int ReleaseToInbox(string recipName, string inboxName)
		{
			return Ocx("ReleaseToInbox", ActiveXInvokeKind.MethodInvoke).ReleaseToInbox(recipName, inboxName);
		}

		public virtual int SetStamp(string bsDBName, int lBatchID, int lStampType, int lTransparent, object vbaStampBitmap, object vbaStampData)
		{
			return Ocx("SetStamp", ActiveXInvokeKind.MethodInvoke).SetStamp(bsDBName, lBatchID, lStampType, lTransparent, vbaStampBitmap, vbaStampData);
		}

		public virtual int SetStampWithFile(string bsDBName, int lBatchID, int lStampType, int lTransparent, string bsFileName, string bsData)
		{
			return Ocx("SetStampWithFile", ActiveXInvokeKind.MethodInvoke).SetStampWithFile(bsDBName, lBatchID, lStampType, lTransparent, bsFileName, bsData);
		}

		public virtual int GetStamp(string bsDBName, int lBatchID, int lStampType, out object pvbaStampBitmap, out object pvbaStampData)
		{
			return Ocx("GetStamp", ActiveXInvokeKind.MethodInvoke).GetStamp(bsDBName, lBatchID, lStampType, out pvbaStampBitmap, out pvbaStampData);
		}

		public virtual int GetStampTextData(string bsDBName, int lBatchID, int lStampType, ref object pvbsData)
		{
			return Ocx("GetStampTextData", ActiveXInvokeKind.MethodInvoke).GetStampTextData(bsDBName, lBatchID, lStampType, ref pvbsData);
		}

		public virtual int StampExists(string bsDBName, int lBatchID, int lStampType, ref object pvlExists)
		{
			return Ocx("StampExists", ActiveXInvokeKind.MethodInvoke).StampExists(bsDBName, lBatchID, lStampType, ref pvlExists);
		}

		public virtual int ClearStamp(string bsDBName, int lBatchID, int lStampType)
		{
			return Ocx("ClearStamp", ActiveXInvokeKind.MethodInvoke).ClearStamp(bsDBName, lBatchID, lStampType);
		}

		public virtual int SetStampActive(string bsDBName, int lBatchID, int lStampType, int lSetActive)
		{
			return Ocx("SetStampActive", ActiveXInvokeKind.MethodInvoke).SetStampActive(bsDBName, lBatchID, lStampType, lSetActive);
		}

		public virtual int SetMetaData(string bsDBName, int lBatchID, string bsMetaData)
		{
			return Ocx("SetMetaData", ActiveXInvokeKind.MethodInvoke).SetMetaData(bsDBName, lBatchID, bsMetaData);
		}

		public virtual int GetMetaData(string bsDBName, int lBatchID, ref object pvbsMetaData)
		{
			return Ocx("GetMetaData", ActiveXInvokeKind.MethodInvoke).GetMetaData(bsDBName, lBatchID, ref pvbsMetaData);
		}

		public virtual int ClearMetaData(string bsDBName, int lBatchID)
		{
			return Ocx("ClearMetaData", ActiveXInvokeKind.MethodInvoke).ClearMetaData(bsDBName, lBatchID);
		}

		#endregion

		#region Events
		public event _DCypressScanEvents_OnButtonClickedEventHandler OnButtonClicked;
		public event _DCypressScanEvents_BeforeBatchChangeEventHandler BeforeBatchChange;
		public event _DCypressScanEvents_AfterBatchChangeEventHandler AfterBatchChange;
		public event _DCypressScanEvents_AfterBatchNameChangedEventHandler AfterBatchNameChanged;
		public event _DCypressScanEvents_AfterBatchStatusChangedEventHandler AfterBatchStatusChanged;
		public event _DCypressScanEvents_AfterPageChangeEventHandler AfterPageChange;
		public event _DCypressScanEvents_AfterPageCntChangedEventHandler AfterPageCntChanged;
		public event _DCypressScanEvents_BeforePageMovedEventHandler BeforePageMoved;
		public event _DCypressScanEvents_AfterPageMovedEventHandler AfterPageMoved;
		public event _DCypressScanEvents_AfterPageViewChangeEventHandler AfterPageViewChange;
		public event _DCypressScanEvents_OnSelChangedEventHandler OnSelChanged;
		public event _DCypressScanEvents_OnApplyEventHandler OnApply;
		public event _DCypressScanEvents_OnReleaseEventHandler OnRelease;
		public event _DCypressScanEvents_OnRouteEventHandler OnRoute;
		public event _DCypressScanEvents_OnStampActivateEventHandler OnStampActivate;
		public event _DCypressScanEvents_OnInactiveStampDblClickedEventHandler OnInactiveStampDblClicked;
		public event _DCypressScanEvents_OnInactiveStampClickedEventHandler OnInactiveStampClicked;
		public event _DCypressScanEvents_RequestActivatingStampEventHandler RequestActivatingStamp;
		public event _DCypressScanEvents_OnStampAllowedEventHandler OnStampAllowed;

		internal void RaiseOnOnButtonClicked(object sender, _DCypressScanEvents_OnButtonClickedEvent e)
		{
			if (OnButtonClicked != null)
				OnButtonClicked(sender, e);
		}
		internal void RaiseOnBeforeBatchChange(object sender, _DCypressScanEvents_BeforeBatchChangeEvent e)
		{
			if (BeforeBatchChange != null)
				BeforeBatchChange(sender, e);
		}
		internal void RaiseOnAfterBatchChange(object sender, _DCypressScanEvents_AfterBatchChangeEvent e)
		{
			if (AfterBatchChange != null)
				AfterBatchChange(sender, e);
		}
		internal void RaiseOnAfterBatchNameChanged(object sender, _DCypressScanEvents_AfterBatchNameChangedEvent e)
		{
			if (AfterBatchNameChanged != null)
				AfterBatchNameChanged(sender, e);
		}
		internal void RaiseOnAfterBatchStatusChanged(object sender, _DCypressScanEvents_AfterBatchStatusChangedEvent e)
		{
			if (AfterBatchStatusChanged != null)
				AfterBatchStatusChanged(sender, e);
		}
		internal void RaiseOnAfterPageChange(object sender, _DCypressScanEvents_AfterPageChangeEvent e)
		{
			if (AfterPageChange != null)
				AfterPageChange(sender, e);
		}
		internal void RaiseOnAfterPageCntChanged(object sender, _DCypressScanEvents_AfterPageCntChangedEvent e)
		{
			if (AfterPageCntChanged != null)
				AfterPageCntChanged(sender, e);
		}
		internal void RaiseOnBeforePageMoved(object sender, _DCypressScanEvents_BeforePageMovedEvent e)
		{
			if (BeforePageMoved != null)
				BeforePageMoved(sender, e);
		}
		internal void RaiseOnAfterPageMoved(object sender, _DCypressScanEvents_AfterPageMovedEvent e)
		{
			if (AfterPageMoved != null)
				AfterPageMoved(sender, e);
		}
		internal void RaiseOnAfterPageViewChange(object sender, _DCypressScanEvents_AfterPageViewChangeEvent e)
		{
			if (AfterPageViewChange != null)
				AfterPageViewChange(sender, e);
		}
		internal void RaiseOnOnSelChanged(object sender, _DCypressScanEvents_OnSelChangedEvent e)
		{
			if (OnSelChanged != null)
				OnSelChanged(sender, e);
		}
		internal void RaiseOnOnApply(object sender, _DCypressScanEvents_OnApplyEvent e)
		{
			if (OnApply != null)
				OnApply(sender, e);
		}
		internal void RaiseOnOnRelease(object sender, _DCypressScanEvents_OnReleaseEvent e)
		{
			if (OnRelease != null)
				OnRelease(sender, e);
		}
		internal void RaiseOnOnRoute(object sender, _DCypressScanEvents_OnRouteEvent e)
		{
			if (OnRoute != null)
				OnRoute(sender, e);
		}
		internal void RaiseOnOnStampActivate(object sender, _DCypressScanEvents_OnStampActivateEvent e)
		{
			if (OnStampActivate != null)
				OnStampActivate(sender, e);
		}
		internal void RaiseOnOnInactiveStampDblClicked(object sender, _DCypressScanEvents_OnInactiveStampDblClickedEvent e)
		{
			if (OnInactiveStampDblClicked != null)
				OnInactiveStampDblClicked(sender, e);
		}
		internal void RaiseOnOnInactiveStampClicked(object sender, _DCypressScanEvents_OnInactiveStampClickedEvent e)
		{
			if (OnInactiveStampClicked != null)
				OnInactiveStampClicked(sender, e);
		}
		internal void RaiseOnRequestActivatingStamp(object sender, _DCypressScanEvents_RequestActivatingStampEvent e)
		{
			if (RequestActivatingStamp != null)
				RequestActivatingStamp(sender, e);
		}
		internal void RaiseOnOnStampAllowed(object sender, _DCypressScanEvents_OnStampAllowedEvent e)
		{
			if (OnStampAllowed != null)
				OnStampAllowed(sender, e);
		}
		#endregion

		protected override void CreateSink()
		{
			try
			{
				eventMulticaster = new AxCypressScanEventMulticaster(this);
				cookie = new AxHost.ConnectionPointCookie(ocx, eventMulticaster, typeof(CYPRESSSCANLib._DCypressScanEvents));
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
				ocx = (CYPRESSSCANLib._DCypressScan)GetOcx();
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

		/// <summary>
		/// Here ocx can point to a child control, and that control gets the multicaster through
		/// Advise. In an aximp-generated wrapper, ocx comes only from GetOcx in AttachInterfaces,
		/// and events reach the multicaster through a ConnectionPointCookie. A second call to this
		/// method returns at once.
		/// </summary>
		protected override void UseStandIn()
		{
			if (standIn != null)
				return;
			standIn = new CypressScanStandIn();
			standIn.Dock = DockStyle.Fill;
			ocx = standIn;
			eventMulticaster = new AxCypressScanEventMulticaster(this);
			standIn.Advise(eventMulticaster);
			Controls.Add(standIn);
		}
		#endregion
	}

	/// <summary>The sink the control calls back: raises the wrapper's events and returns their answers.</summary>
	public class AxCypressScanEventMulticaster : CYPRESSSCANLib._DCypressScanEvents
	{
		private AxCypressScan parent;

		public AxCypressScanEventMulticaster(AxCypressScan parent)
		{
			this.parent = parent;
		}

		public virtual void OnButtonClicked(int lButtonID)
		{
			_DCypressScanEvents_OnButtonClickedEvent e = new _DCypressScanEvents_OnButtonClickedEvent(lButtonID);
			parent.RaiseOnOnButtonClicked(parent, e);
		}

		public virtual void BeforeBatchChange(string bsDBName, int lBatchID, int lCancelable, out object pvlRetCode)
		{
			_DCypressScanEvents_BeforeBatchChangeEvent e = new _DCypressScanEvents_BeforeBatchChangeEvent(bsDBName, lBatchID, lCancelable);
			parent.RaiseOnBeforeBatchChange(parent, e);
			pvlRetCode = e.pvlRetCode;
		}

		public virtual void AfterBatchChange(string bsDBName, int lBatchID, string bsQueueName)
		{
			_DCypressScanEvents_AfterBatchChangeEvent e = new _DCypressScanEvents_AfterBatchChangeEvent(bsDBName, lBatchID, bsQueueName);
			parent.RaiseOnAfterBatchChange(parent, e);
		}

		public virtual void AfterBatchNameChanged(string bsDBName, int lBatchID)
		{
			_DCypressScanEvents_AfterBatchNameChangedEvent e = new _DCypressScanEvents_AfterBatchNameChangedEvent(bsDBName, lBatchID);
			parent.RaiseOnAfterBatchNameChanged(parent, e);
		}

		public virtual void AfterBatchStatusChanged(string bsDBName, int lBatchID, int lBatchStatus)
		{
			_DCypressScanEvents_AfterBatchStatusChangedEvent e = new _DCypressScanEvents_AfterBatchStatusChangedEvent(bsDBName, lBatchID, lBatchStatus);
			parent.RaiseOnAfterBatchStatusChanged(parent, e);
		}

		public virtual void AfterPageChange(string bsDBName, int lBatchID, int lDispPageNum, int lLogPageNum)
		{
			_DCypressScanEvents_AfterPageChangeEvent e = new _DCypressScanEvents_AfterPageChangeEvent(bsDBName, lBatchID, lDispPageNum, lLogPageNum);
			parent.RaiseOnAfterPageChange(parent, e);
		}

		public virtual void AfterPageCntChanged(string bsDBName, int lBatchID, int lPageCount)
		{
			_DCypressScanEvents_AfterPageCntChangedEvent e = new _DCypressScanEvents_AfterPageCntChangedEvent(bsDBName, lBatchID, lPageCount);
			parent.RaiseOnAfterPageCntChanged(parent, e);
		}

		public virtual void BeforePageMoved(string bsDBName, int lBatchID)
		{
			_DCypressScanEvents_BeforePageMovedEvent e = new _DCypressScanEvents_BeforePageMovedEvent(bsDBName, lBatchID);
			parent.RaiseOnBeforePageMoved(parent, e);
		}

		public virtual void AfterPageMoved(string bsDBName, int lBatchID)
		{
			_DCypressScanEvents_AfterPageMovedEvent e = new _DCypressScanEvents_AfterPageMovedEvent(bsDBName, lBatchID);
			parent.RaiseOnAfterPageMoved(parent, e);
		}

		public virtual void AfterPageViewChange(int lPageView)
		{
			_DCypressScanEvents_AfterPageViewChangeEvent e = new _DCypressScanEvents_AfterPageViewChangeEvent(lPageView);
			parent.RaiseOnAfterPageViewChange(parent, e);
		}

		public virtual void OnSelChanged(int lItem)
		{
			_DCypressScanEvents_OnSelChangedEvent e = new _DCypressScanEvents_OnSelChangedEvent(lItem);
			parent.RaiseOnOnSelChanged(parent, e);
		}

		public virtual void OnApply(string bsItemName, int lItemType)
		{
			_DCypressScanEvents_OnApplyEvent e = new _DCypressScanEvents_OnApplyEvent(bsItemName, lItemType);
			parent.RaiseOnOnApply(parent, e);
		}

		public virtual void OnRelease(out object pvlRetCode)
		{
			_DCypressScanEvents_OnReleaseEvent e = new _DCypressScanEvents_OnReleaseEvent();
			parent.RaiseOnOnRelease(parent, e);
			pvlRetCode = e.pvlRetCode;
		}

		public virtual void OnRoute(out object pvlRetCode)
		{
			_DCypressScanEvents_OnRouteEvent e = new _DCypressScanEvents_OnRouteEvent();
			parent.RaiseOnOnRoute(parent, e);
			pvlRetCode = e.pvlRetCode;
		}

		public virtual void OnStampActivate(string bsDBName, int lBatchID, int lStampType, out object pvlRetCode)
		{
			_DCypressScanEvents_OnStampActivateEvent e = new _DCypressScanEvents_OnStampActivateEvent(bsDBName, lBatchID, lStampType);
			parent.RaiseOnOnStampActivate(parent, e);
			pvlRetCode = e.pvlRetCode;
		}

		public virtual void OnInactiveStampDblClicked(int lStampType, out object pvlRetCode)
		{
			_DCypressScanEvents_OnInactiveStampDblClickedEvent e = new _DCypressScanEvents_OnInactiveStampDblClickedEvent(lStampType);
			parent.RaiseOnOnInactiveStampDblClicked(parent, e);
			pvlRetCode = e.pvlRetCode;
		}

		public virtual void OnInactiveStampClicked(int lStampType, ref object pvlRetCode)
		{
			_DCypressScanEvents_OnInactiveStampClickedEvent e = new _DCypressScanEvents_OnInactiveStampClickedEvent(lStampType, pvlRetCode);
			parent.RaiseOnOnInactiveStampClicked(parent, e);
			pvlRetCode = e.pvlRetCode;
		}

		public virtual void RequestActivatingStamp(int lStampType, ref object pvlRetCode)
		{
			_DCypressScanEvents_RequestActivatingStampEvent e = new _DCypressScanEvents_RequestActivatingStampEvent(lStampType, pvlRetCode);
			parent.RaiseOnRequestActivatingStamp(parent, e);
			pvlRetCode = e.pvlRetCode;
		}

		public virtual void OnStampAllowed(int lStampAllowed)
		{
			_DCypressScanEvents_OnStampAllowedEvent e = new _DCypressScanEvents_OnStampAllowedEvent(lStampAllowed);
			parent.RaiseOnOnStampAllowed(parent, e);
		}
	}
}
