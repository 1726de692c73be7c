// Stands in for the document server's scan ActiveX control (CYPRESSSCANLib), which can't be had
// here and which Mono's AxHost could not host anyway. The AxCypressScan wrapper
// (stubs/AxCYPRESSSCANLib) uses it when no ActiveX control can be created: it implements
// _DCypressScan and calls the _DCypressScanEvents sinks advised to it. It lists scan batches (kept
// as ViewerDocument: name, queue, type, status, pages) with the current batch and logical page, and
// keeps what is set through its methods as DocumentViewerStandIn does for documents. Connected to a
// vault (DocuVault), it lists the batches of the vault's queues (VaultDocuments).
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.InteropServices;
using CYPRESSSCANLib;

namespace CypressViewerControls
{
	public class CypressScanStandIn : DocumentViewerStandIn, _DCypressScan
	{
		const int StatusReleased = 2;
		readonly Dictionary<int, _DCypressScanEvents> sinks = new Dictionary<int, _DCypressScanEvents>();
		int nextCookie = 1;

		public CypressScanStandIn() : base("Scan batches (stand-in for the scan control)")
		{
		}

		/// <summary>Connects an event sink, as the control's connection point does; returns its cookie.</summary>
		public int Advise(_DCypressScanEvents sink)
		{
			sinks.Add(nextCookie, sink);
			return nextCookie++;
		}

		public void Unadvise(int cookie)
		{
			sinks.Remove(cookie);
		}

		IEnumerable<_DCypressScanEvents> Sinks { get { return new List<_DCypressScanEvents>(sinks.Values); } }

		/// <summary>Lists a scan batch (as the document server would deliver it).</summary>
		public ViewerDocument AddBatch(string dbName, int batchId, string name, string queue, int pageCount, int batchType)
		{
			ViewerDocument batch = AddDocument(dbName, batchId, name, pageCount, batchType);
			batch.Queue = queue;
			return batch;
		}

		/// <summary>Lists the batches the vault's queues hold; a vault that can't be reached lists none.</summary>
		protected override void OnDocuVaultChanged()
		{
			try
			{
				foreach (ViewerDocument batch in VaultDocuments.Batches(DocuVault))
					if (FindDocument(batch.DbName, batch.DocId) == null)
						documents.Add(batch);
				ShowState();
			}
			catch (COMException)
			{
			}
		}

		#region Scan properties
		public int RefreshInterval { get; set; }
		public bool EnableBatchLevelStamp { get; set; }
		public bool EnableBatchRename { get; set; }
		public bool HideProperty { get; set; }
		public bool HideSecTabs { get; set; }
		public bool ShowToolbarButton101 { get; set; }
		#endregion

		#region Batches
		public int GetActiveBatch(out object pvbsDBName, out object pvlBatchID)
		{
			return GetActiveDocument(out pvbsDBName, out pvlBatchID);
		}

		public int GetQueue(out object pvbsQueueName)
		{
			pvbsQueueName = current == null ? "" : current.Queue;
			return current == null ? NotFound : Success;
		}

		public int JumpToBatch(string bsDBName, int lBatchID)
		{
			ViewerDocument batch = FindDocument(bsDBName, lBatchID);
			return batch == null ? NotFound : ChangeDocument(batch);
		}

		public int GetBatchType()
		{
			return GetDocumentType();
		}

		public int GetBatchName(ref object pvbsBatchName)
		{
			if (current == null)
				return NotFound;
			pvbsBatchName = current.Title;
			return Success;
		}

		public int SetBatchName(string bsDBName, int lBatchID, string bsBatchName)
		{
			ViewerDocument batch = FindDocument(bsDBName, lBatchID);
			if (batch == null)
				return NotFound;
			if (string.IsNullOrEmpty(bsBatchName))
				return InvalidParam;
			batch.Title = bsBatchName;
			ShowState();
			foreach (_DCypressScanEvents sink in Sinks)
				sink.AfterBatchNameChanged(bsDBName, lBatchID);
			return Success;
		}

		public int GetCurrBatchPageCnt(ref object pvlPageCount)
		{
			if (current == null)
				return NotFound;
			pvlPageCount = current.PageCount;
			return Success;
		}

		public int GetCurrLogicalPageNum(ref object pvlPageNum)
		{
			return GetCurrPageNum(out pvlPageNum);
		}

		public int JumpToLogicalPage(int lPageNum)
		{
			return JumpToPage(lPageNum);
		}

		public short IndexBatch(string bsIndexName, string bsIndexValue, int lIndexType)
		{
			return (short)DoDataIndex(bsIndexName, bsIndexValue, 0);
		}

		public short IndexPage(string bsIndexName, string bsIndexValue, int lIndexType)
		{
			return (short)DoDataIndex(bsIndexName, bsIndexValue, 1);
		}

		public int SetBatchIndexes(string bsDBName, int lBatchID, object vvaIndexNames, object vvaIndexValues)
		{
			return SetDocumentIndexes(bsDBName, lBatchID, vvaIndexNames, vvaIndexValues);
		}

		public int GetBatchIndexes(string bsDBName, int lBatchID, out object pvvaIndexNames, out object pvvaIndexValues)
		{
			return GetDocumentIndexes(bsDBName, lBatchID, out pvvaIndexNames, out pvvaIndexValues);
		}

		public int ClearBatchIndex(string bsDBName, int lBatchID, string bsIndexName, object vIndexValue)
		{
			return ClearDocumentIndex(bsDBName, lBatchID, bsIndexName, vIndexValue);
		}

		/// <summary>Sets the index values of every listed batch of the database in that queue.</summary>
		public int SetBatchesIndexesByQueue(string bsDBName, string bsQueueName, object vvaIndexNames, object vvaIndexValues)
		{
			int ret = NotFound;
			foreach (ViewerDocument batch in documents.ToArray())
				if (batch.DbName == bsDBName && batch.Queue == bsQueueName
					&& (ret = SetDocumentIndexes(batch.DbName, batch.DocId, vvaIndexNames, vvaIndexValues)) != Success)
					break;
			return ret;
		}

		public int SetBatchSecurityRole(string bsDBName, int lBatchID, string bsRoleName)
		{
			return SetDocumentSecurityRole(bsDBName, lBatchID, bsRoleName);
		}

		public int ClearBatchSecurityRole(string bsDBName, int lBatchID, string bsRoleName)
		{
			return ClearDocumentSecurityRole(bsDBName, lBatchID, bsRoleName);
		}

		public int AcquireBatchLock(string bsDBName, int lBatchID, int lLockType, int lTimeOutSec)
		{
			ViewerDocument batch = FindDocument(bsDBName, lBatchID);
			return batch == null ? NotFound : Lock(batch);
		}

		public int ReleaseBatchLock(string bsDBName, int lBatchID)
		{
			ViewerDocument batch = FindDocument(bsDBName, lBatchID);
			return batch == null ? NotFound : Unlock(batch);
		}

		/// <summary>Releases the current batch (OnRelease lets the host refuse): its status becomes released.</summary>
		public short ReleaseBatch()
		{
			if (current == null)
				return NotAllowed;
			object ret = null;
			foreach (_DCypressScanEvents sink in Sinks)
				sink.OnRelease(out ret);
			int answer = EventAnswer(ret);
			if (answer != 0)
				return (short)Answer(answer);
			current.Status = StatusReleased;
			foreach (_DCypressScanEvents sink in Sinks)
				sink.AfterBatchStatusChanged(current.DbName, current.DocId, StatusReleased);
			return Success;
		}

		/// <summary>Sends the current batch into the document vault: it leaves the list.</summary>
		public int ReleaseBatchToDV()
		{
			int ret = ReleaseBatch();
			if (ret == Success)
				RemoveDocument(current);
			return ret;
		}

		public int ReleaseToInbox(string recipName, string inboxName)
		{
			return RouteToInbox(recipName, inboxName);
		}
		#endregion

		#region User actions played on the control
		/// <summary>A page scanned into the current batch: AfterPageCntChanged.</summary>
		public int AddPage()
		{
			if (current == null)
				return NotAllowed;
			current.PageCount++;
			ShowState();
			foreach (_DCypressScanEvents sink in Sinks)
				sink.AfterPageCntChanged(current.DbName, current.DocId, current.PageCount);
			return Success;
		}

		/// <summary>Moves a page of the current batch (its page index values go with it).</summary>
		public int MovePage(int fromPage, int toPage)
		{
			if (current == null)
				return NotAllowed;
			if (fromPage < 1 || toPage < 1 || fromPage > current.PageCount || toPage > current.PageCount)
				return InvalidParam;
			foreach (_DCypressScanEvents sink in Sinks)
				sink.BeforePageMoved(current.DbName, current.DocId);
			List<OrderedDictionary> pages = new List<OrderedDictionary>();
			for (int p = 1; p <= current.PageCount; p++)
			{
				OrderedDictionary indexes;
				current.PageIndexes.TryGetValue(p, out indexes);
				pages.Add(indexes);
			}
			OrderedDictionary moved = pages[fromPage - 1];
			pages.RemoveAt(fromPage - 1);
			pages.Insert(toPage - 1, moved);
			current.PageIndexes.Clear();
			for (int p = 1; p <= pages.Count; p++)
				if (pages[p - 1] != null)
					current.PageIndexes[p] = pages[p - 1];
			foreach (_DCypressScanEvents sink in Sinks)
				sink.AfterPageMoved(current.DbName, current.DocId);
			return Success;
		}

		/// <summary>The user switches between the property (0) and page (1) view.</summary>
		public void ChangePageView(int pageView)
		{
			foreach (_DCypressScanEvents sink in Sinks)
				sink.AfterPageViewChange(pageView);
		}

		/// <summary>The user selects an item of the batch tree (ScanTreeItemType number).</summary>
		public void SelectTreeItem(int itemType)
		{
			foreach (_DCypressScanEvents sink in Sinks)
				sink.OnSelChanged(itemType);
		}

		/// <summary>The user applies the properties of a tree item.</summary>
		public void ApplyItem(string itemName, int itemType)
		{
			foreach (_DCypressScanEvents sink in Sinks)
				sink.OnApply(itemName, itemType);
		}
		#endregion

		#region Events
		protected override int FireBeforeDocumentChange(string dbName, int docId, int canCancel)
		{
			object ret = null;
			foreach (_DCypressScanEvents sink in Sinks)
				sink.BeforeBatchChange(dbName, docId, canCancel, out ret);
			return EventAnswer(ret);
		}

		protected override void FireAfterDocumentChange(string dbName, int docId)
		{
			string queue = FindDocument(dbName, docId).Queue;
			foreach (_DCypressScanEvents sink in Sinks)
				sink.AfterBatchChange(dbName, docId, queue);
		}

		protected override void FireAfterPageChange(string dbName, int docId, int pageNum)
		{
			foreach (_DCypressScanEvents sink in Sinks)
				sink.AfterPageChange(dbName, docId, pageNum, pageNum);
		}

		protected override void FireOnButtonClicked(int buttonId)
		{
			foreach (_DCypressScanEvents sink in Sinks)
				sink.OnButtonClicked(buttonId);
		}

		protected override int FireOnRoute()
		{
			object ret = null;
			foreach (_DCypressScanEvents sink in Sinks)
				sink.OnRoute(out ret);
			return EventAnswer(ret);
		}

		protected override int FireOnStampActivate(string dbName, int docId, int stampType)
		{
			object ret = null;
			foreach (_DCypressScanEvents sink in Sinks)
				sink.OnStampActivate(dbName, docId, stampType, out ret);
			return EventAnswer(ret);
		}

		protected override int FireOnInactiveStampDblClicked(int stampType)
		{
			object ret = null;
			foreach (_DCypressScanEvents sink in Sinks)
				sink.OnInactiveStampDblClicked(stampType, out ret);
			return EventAnswer(ret);
		}

		protected override int FireOnInactiveStampClicked(int stampType)
		{
			object ret = 0;
			foreach (_DCypressScanEvents sink in Sinks)
				sink.OnInactiveStampClicked(stampType, ref ret);
			return EventAnswer(ret);
		}

		protected override int FireRequestActivatingStamp(int stampType)
		{
			object ret = 0;
			foreach (_DCypressScanEvents sink in Sinks)
				sink.RequestActivatingStamp(stampType, ref ret);
			return EventAnswer(ret);
		}

		protected override void FireOnStampAllowed(int stampAllowed)
		{
			foreach (_DCypressScanEvents sink in Sinks)
				sink.OnStampAllowed(stampAllowed);
		}
		#endregion
	}
}
