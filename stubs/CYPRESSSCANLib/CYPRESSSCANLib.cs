// Stands in for the interop library of the document server's scan ActiveX control (CYPRESSSCANLib),
// which the first commit lacks: the control's dispatch interface and its event interface, with the
// members that CypressAdapter (040) and the scan screen (049) reach through the AxCypressScan wrapper
// (stubs/AxCYPRESSSCANLib) and the shapes their event arguments are read in. The control's type
// library is not at hand, so the interfaces carry no IIDs or DispIds: they are met by the stand-in
// control (stubs/CypressViewerControls), not by the OCX.
// Methods return the control's codes (the common_retcode_val numbers of the web-UI library); event
// handlers answer with event_retcode_val (0 allowed, 1 canceled, 2 error).
namespace CYPRESSSCANLib
{
	public interface _DCypressScan
	{
		string DocuVault { get; set; }
		int ImageQuality { get; set; }
		string LogonDomain { get; set; }
		string LogonDlgTitle { get; set; }
		string LogoffDlgTitle { get; set; }
		short LogoffOnLeave { get; set; }
		int RefreshInterval { get; set; }
		string ToolbarButtons { get; set; }
		short ToolbarPos { get; set; }
		int ToolbarVisible { get; set; }
		bool EnableBatchLevelStamp { get; set; }
		bool EnableBatchRename { get; set; }
		bool HideProperty { get; set; }
		bool HideSecTabs { get; set; }
		/// <summary>Shows toolbar button 101, the coding-pane button.</summary>
		bool ShowToolbarButton101 { get; set; }

		int ShowButton(int lButtonID, int lShow);
		int SetButtonState(int lButtonID, int lState);
		int SetApplicationIcon(int hIcon, int lIconSize);
		int InvokeRoute();

		int GetActiveBatch(out object pvbsDBName, out object pvlBatchID);
		int GetQueue(out object pvbsQueueName);
		int JumpToBatch(string bsDBName, int lBatchID);
		/// <summary>0 image batch, 1 native file.</summary>
		int GetBatchType();
		int GetBatchName(ref object pvbsBatchName);
		int SetBatchName(string bsDBName, int lBatchID, string bsBatchName);
		int GetCurrBatchPageCnt(ref object pvlPageCount);
		int GetCurrLogicalPageNum(ref object pvlPageNum);
		int JumpToLogicalPage(int lPageNum);

		short IndexBatch(string bsIndexName, string bsIndexValue, int lIndexType);
		short IndexPage(string bsIndexName, string bsIndexValue, int lIndexType);
		int SetBatchIndexes(string bsDBName, int lBatchID, object vvaIndexNames, object vvaIndexValues);
		int GetBatchIndexes(string bsDBName, int lBatchID, out object pvvaIndexNames, out object pvvaIndexValues);
		int ClearBatchIndex(string bsDBName, int lBatchID, string bsIndexName, object vIndexValue);
		int SetBatchesIndexesByQueue(string bsDBName, string bsQueueName, object vvaIndexNames, object vvaIndexValues);

		int GetSecurityRoles(string bsDBName, out object pvlNumOfRoles, out object pvvaRoleNameArray);
		int SetBatchSecurityRole(string bsDBName, int lBatchID, string bsRoleName);
		int ClearBatchSecurityRole(string bsDBName, int lBatchID, string bsRoleName);

		int AcquireBatchLock(string bsDBName, int lBatchID, int lLockType, int lTimeOutSec);
		int ReleaseBatchLock(string bsDBName, int lBatchID);

		short ReleaseBatch();
		int ReleaseBatchToDV();
		int ReleaseToInbox(string recipName, string inboxName);

		int SetStamp(string bsDBName, int lBatchID, int lStampType, int lTransparent, object vbaStampBitmap, object vbaStampData);
		int SetStampWithFile(string bsDBName, int lBatchID, int lStampType, int lTransparent, string bsFileName, string bsData);
		int GetStamp(string bsDBName, int lBatchID, int lStampType, out object pvbaStampBitmap, out object pvbaStampData);
		int GetStampTextData(string bsDBName, int lBatchID, int lStampType, ref object pvbsData);
		int StampExists(string bsDBName, int lBatchID, int lStampType, ref object pvlExists);
		int ClearStamp(string bsDBName, int lBatchID, int lStampType);
		int SetStampActive(string bsDBName, int lBatchID, int lStampType, int lSetActive);

		int SetMetaData(string bsDBName, int lBatchID, string bsMetaData);
		int GetMetaData(string bsDBName, int lBatchID, ref object pvbsMetaData);
		int ClearMetaData(string bsDBName, int lBatchID);
	}

	/// <summary>The events the scan control raises, as the wrapper's sink receives them.</summary>
	public interface _DCypressScanEvents
	{
		void OnButtonClicked(int lButtonID);
		void BeforeBatchChange(string bsDBName, int lBatchID, int lCancelable, out object pvlRetCode);
		void AfterBatchChange(string bsDBName, int lBatchID, string bsQueueName);
		void AfterBatchNameChanged(string bsDBName, int lBatchID);
		void AfterBatchStatusChanged(string bsDBName, int lBatchID, int lBatchStatus);
		void AfterPageChange(string bsDBName, int lBatchID, int lDispPageNum, int lLogPageNum);
		void AfterPageCntChanged(string bsDBName, int lBatchID, int lPageCount);
		void BeforePageMoved(string bsDBName, int lBatchID);
		void AfterPageMoved(string bsDBName, int lBatchID);
		void AfterPageViewChange(int lPageView);
		void OnSelChanged(int lItem);
		void OnApply(string bsItemName, int lItemType);
		void OnRelease(out object pvlRetCode);
		void OnRoute(out object pvlRetCode);
		void OnStampActivate(string bsDBName, int lBatchID, int lStampType, out object pvlRetCode);
		void OnInactiveStampDblClicked(int lStampType, out object pvlRetCode);
		void OnInactiveStampClicked(int lStampType, ref object pvlRetCode);
		void RequestActivatingStamp(int lStampType, ref object pvlRetCode);
		void OnStampAllowed(int lStampAllowed);
	}
}
