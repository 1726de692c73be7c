// Stands in for the document server's web-UI (query) ActiveX control (CYPRESSWEBUILib, CLSID
// D09509FF-1827-11D3-8C15-006008B059FF), which can't be had here and which Mono's AxHost could not
// host anyway. The AxCypressWebUI wrapper (stubs/AxCYPRESSWEBUILib) uses it when no ActiveX control
// can be created: it implements _DCypressWebUI and calls the _DCypressWebUIEvents sinks advised to
// it. DoQuery hands the query expression to QuerySource, the document server's side (by default
// the vault named in DocuVault, read through the document-server stand-in: VaultDocuments), and
// lists the documents it answers; the rest: see DocumentViewerStandIn.
using System;
using System.Collections.Generic;
using CYPRESSWEBUILib;

namespace CypressViewerControls
{
	public class CypressWebUIStandIn : DocumentViewerStandIn, _DCypressWebUI
	{
		const int ReadyStateLoading = 1, ReadyStateComplete = 4;
		readonly Dictionary<int, _DCypressWebUIEvents> sinks = new Dictionary<int, _DCypressWebUIEvents>();
		int nextCookie = 1;

		public CypressWebUIStandIn() : base("Query results (stand-in for the web-UI control)")
		{
			ReadyState = ReadyStateComplete;
			QuerySource = expression => VaultDocuments.Query(DocuVault, expression);
		}

		/// <summary>The documents that match a query expression, as the document server answers it.</summary>
		public Func<string, IEnumerable<ViewerDocument>> QuerySource { get; set; }
		/// <summary>The expression of the last DoQuery.</summary>
		public string LastQuery { get; private set; }

		/// <summary>Connects an event sink, as the control's connection point does; returns its cookie.</summary>
		public int Advise(_DCypressWebUIEvents sink)
		{
			sinks.Add(nextCookie, sink);
			return nextCookie++;
		}

		public void Unadvise(int cookie)
		{
			sinks.Remove(cookie);
		}

		IEnumerable<_DCypressWebUIEvents> Sinks { get { return new List<_DCypressWebUIEvents>(sinks.Values); } }

		#region Web-UI properties
		public string DdocDbase { get; set; }
		public int DdocId { get; set; }
		public string InitQuery { get; set; }
		public short QueryLevel { get; set; }
		public int QueryDocLimit { get; set; }
		public int QueryPageLimit { get; set; }
		public int TitleGen { get; set; }
		public short DocSortingType { get; set; }
		public short BrowserTreePos { get; set; }
		public short ShowExpiredDoc { get; set; }
		public bool AllowCancelQuery { get; set; }
		public int ReadyState { get; private set; }
		#endregion

		/// <summary>
		/// Runs the query: the documents QuerySource answers (at most QueryDocLimit) replace the
		/// list and the first becomes current. False when there is no answer, or when the host
		/// keeps the current document (BeforeDocumentChange).
		/// </summary>
		public bool DoQuery(string query_crit)
		{
			if (QuerySource == null || string.IsNullOrEmpty(query_crit))
				return false;
			if (current != null && FireBeforeDocumentChange(current.DbName, current.DocId, 1) != 0)
				return false;
			SetReadyState(ReadyStateLoading);
			List<ViewerDocument> found;
			try
			{
				found = new List<ViewerDocument>(QuerySource(query_crit));
			}
			catch (Exception)
			{
				SetReadyState(ReadyStateComplete);
				return false;
			}
			LastQuery = query_crit;
			if (QueryDocLimit > 0 && found.Count > QueryDocLimit)
				found.RemoveRange(QueryDocLimit, found.Count - QueryDocLimit);
			current = null;
			documents.Clear();
			documents.AddRange(found);
			ChangeDocument(found.Count > 0 ? found[0] : null);
			SetReadyState(ReadyStateComplete);
			return true;
		}

		/// <summary>Adds a document to the list (a title given replaces the one it has).</summary>
		public bool AddDocument(string ddoc_dbase, int ddoc_id, object title)
		{
			if (string.IsNullOrEmpty(ddoc_dbase))
				return false;
			ViewerDocument doc = AddDocument(ddoc_dbase, ddoc_id, null, 1, 0);
			string text = title as string;
			if (!string.IsNullOrEmpty(text) || doc.Title == null)
				doc.Title = text ?? "";
			ShowState();
			return true;
		}

		/// <summary>Shows the listed document of the current one's title with the highest id.</summary>
		public int ViewLatestSrcDocWithSameTitle()
		{
			if (current == null)
				return NotAllowed;
			ViewerDocument latest = current;
			foreach (ViewerDocument doc in documents)
				if (doc.Title == current.Title && doc.DocId > latest.DocId)
					latest = doc;
			return ChangeDocument(latest);
		}

		public void RemoveCurrDocFromViewer()
		{
			if (current != null)
				RemoveDocument(current);
		}

		void SetReadyState(int state)
		{
			ReadyState = state;
			foreach (_DCypressWebUIEvents sink in Sinks)
				sink.ReadyStateChange();
		}

		#region Events
		protected override int FireBeforeDocumentChange(string dbName, int docId, int canCancel)
		{
			object ret = null;
			foreach (_DCypressWebUIEvents sink in Sinks)
				sink.BeforeDocumentChange(dbName, docId, canCancel, out ret);
			return EventAnswer(ret);
		}

		protected override void FireAfterDocumentChange(string dbName, int docId)
		{
			foreach (_DCypressWebUIEvents sink in Sinks)
				sink.AfterDocumentChange(dbName, docId);
		}

		protected override void FireAfterPageChange(string dbName, int docId, int pageNum)
		{
			foreach (_DCypressWebUIEvents sink in Sinks)
				sink.AfterPageChange(dbName, docId, pageNum);
		}

		protected override void FireOnButtonClicked(int buttonId)
		{
			foreach (_DCypressWebUIEvents sink in Sinks)
				sink.OnButtonClicked(buttonId);
		}

		protected override int FireOnRoute()
		{
			object ret = null;
			foreach (_DCypressWebUIEvents sink in Sinks)
				sink.OnRoute(out ret);
			return EventAnswer(ret);
		}

		protected override int FireOnEmail()
		{
			object ret = null;
			foreach (_DCypressWebUIEvents sink in Sinks)
				sink.OnEmail(out ret);
			return EventAnswer(ret);
		}

		protected override int FireOnPrint()
		{
			object ret = null;
			foreach (_DCypressWebUIEvents sink in Sinks)
				sink.OnPrint(out ret);
			return EventAnswer(ret);
		}

		protected override int FireOnFax()
		{
			object ret = null;
			foreach (_DCypressWebUIEvents sink in Sinks)
				sink.OnFax(out ret);
			return EventAnswer(ret);
		}

		protected override int FireOnStampActivate(string dbName, int docId, int stampType)
		{
			object ret = null;
			foreach (_DCypressWebUIEvents sink in Sinks)
				sink.OnStampActivate(dbName, docId, stampType, out ret);
			return EventAnswer(ret);
		}

		protected override int FireOnInactiveStampDblClicked(int stampType)
		{
			object ret = null;
			foreach (_DCypressWebUIEvents sink in Sinks)
				sink.OnInactiveStampDblClicked(stampType, out ret);
			return EventAnswer(ret);
		}

		protected override int FireOnInactiveStampClicked(int stampType)
		{
			object ret = 0;
			foreach (_DCypressWebUIEvents sink in Sinks)
				sink.OnInactiveStampClicked(stampType, ref ret);
			return EventAnswer(ret);
		}

		protected override int FireRequestActivatingStamp(int stampType)
		{
			object ret = 0;
			foreach (_DCypressWebUIEvents sink in Sinks)
				sink.RequestActivatingStamp(stampType, ref ret);
			return EventAnswer(ret);
		}

		protected override void FireOnStampAllowed(int stampAllowed)
		{
			foreach (_DCypressWebUIEvents sink in Sinks)
				sink.OnStampAllowed(stampAllowed);
		}
		#endregion
	}
}
