// Stands in for the document server's inbox ActiveX control (CYPRESSINBOXLib, CLSID
// 9f73a958-3084-11d3-8c1b-006008b059ff), which can't be had here and which Mono's AxHost could not
// host anyway. The AxCypressInbox wrapper (002) uses it when no ActiveX control can be created: it
// implements the control's dispatch interface _DCypressInbox and calls the _DCypressInboxEvents sinks
// advised to it, as the control calls its connection point. Connected to a vault (DocuVault), it
// logs on as the current account (LogonDomain, else the account's own domain) and lists the
// documents routed to the inboxes of the recipients whose identity holds that account
// (VaultDocuments). What else it keeps and does: see DocumentViewerStandIn.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using CYPRESSINBOXLib;

namespace CypressViewerControls
{
	public class CypressInboxStandIn : DocumentViewerStandIn, _DCypressInbox
	{
		readonly Dictionary<int, _DCypressInboxEvents> sinks = new Dictionary<int, _DCypressInboxEvents>();
		int nextCookie = 1;

		public CypressInboxStandIn() : base("Inbox (stand-in for the inbox control)")
		{
		}

		/// <summary>Connects an event sink, as the control's connection point does; returns its cookie.</summary>
		public int Advise(_DCypressInboxEvents sink)
		{
			sinks.Add(nextCookie, sink);
			return nextCookie++;
		}

		public void Unadvise(int cookie)
		{
			sinks.Remove(cookie);
		}

		IEnumerable<_DCypressInboxEvents> Sinks { get { return new List<_DCypressInboxEvents>(sinks.Values); } }

		/// <summary>Lists the documents in the inboxes of the logged-on account's recipients; a vault that can't be reached lists none.</summary>
		protected override void OnDocuVaultChanged()
		{
			try
			{
				string domain = string.IsNullOrEmpty(LogonDomain) ? Environment.UserDomainName : LogonDomain;
				foreach (ViewerDocument doc in VaultDocuments.Inbox(DocuVault, domain, Environment.UserName))
					if (FindDocument(doc.DbName, doc.DocId) == null)
						documents.Add(doc);
				ShowState();
			}
			catch (COMException)
			{
			}
		}

		#region Inbox properties
		public string RecipDbase { get; set; }
		public int RecipID { get; set; }
		public double FolderID { get; set; }
		public double DticID { get; set; }
		public short ShowAllRecip { get; set; }
		public short ShowRecentDTIC { get; set; }
		public string DticLink { get; set; }
		public string TreeBGColor { get; set; }
		public string ListBGColor { get; set; }
		public string DocBGColor { get; set; }
		public string ColHdrCreator { get; set; }
		public string ColHdrCreated { get; set; }
		public string ColHdrTitle { get; set; }
		public string ColHdrSubject { get; set; }
		public int RefreshInterval { get; set; }
		public string DocumentTicketTitle { get; set; }
		#endregion

		/// <summary>Deletes the selected document tickets from the inbox.</summary>
		public int DeleteSelectedDTIC()
		{
			if (selection.Count == 0)
				return NotAllowed;
			foreach (ViewerDocument doc in selection.ToArray())
				RemoveDocument(doc);
			return Success;
		}

		/// <summary>The user switches the ticket view (0 document, 1 note): AfterTicketViewChange.</summary>
		public void ChangeTicketView(int viewType)
		{
			foreach (_DCypressInboxEvents sink in Sinks)
				sink.AfterTicketViewChange(viewType);
		}

		#region Events
		protected override int FireBeforeDocumentChange(string dbName, int docId, int canCancel)
		{
			object ret = null;
			foreach (_DCypressInboxEvents sink in Sinks)
				sink.BeforeDocumentChange(dbName, docId, canCancel, out ret);
			return EventAnswer(ret);
		}

		protected override void FireAfterDocumentChange(string dbName, int docId)
		{
			foreach (_DCypressInboxEvents sink in Sinks)
				sink.AfterDocumentChange(dbName, docId);
		}

		protected override void FireAfterPageChange(string dbName, int docId, int pageNum)
		{
			foreach (_DCypressInboxEvents sink in Sinks)
				sink.AfterPageChange(dbName, docId, pageNum);
		}

		protected override void FireOnSelectionChanged(int selectionType, string dbName, int docId)
		{
			foreach (_DCypressInboxEvents sink in Sinks)
				sink.OnSelectionChanged(selectionType, dbName, docId);
		}

		protected override void FireOnButtonClicked(int buttonId)
		{
			foreach (_DCypressInboxEvents sink in Sinks)
				sink.OnButtonClicked(buttonId);
		}

		protected override int FireOnRoute()
		{
			object ret = null;
			foreach (_DCypressInboxEvents sink in Sinks)
				sink.OnRoute(out ret);
			return EventAnswer(ret);
		}

		protected override int FireOnEmail()
		{
			object ret = null;
			foreach (_DCypressInboxEvents sink in Sinks)
				sink.OnEmail(out ret);
			return EventAnswer(ret);
		}

		protected override int FireOnPrint()
		{
			object ret = null;
			foreach (_DCypressInboxEvents sink in Sinks)
				sink.OnPrint(out ret);
			return EventAnswer(ret);
		}

		protected override int FireOnFax()
		{
			object ret = null;
			foreach (_DCypressInboxEvents sink in Sinks)
				sink.OnFax(out ret);
			return EventAnswer(ret);
		}

		protected override int FireOnStampActivate(string dbName, int docId, int stampType)
		{
			object ret = null;
			foreach (_DCypressInboxEvents sink in Sinks)
				sink.OnStampActivate(dbName, docId, stampType, out ret);
			return EventAnswer(ret);
		}

		protected override int FireOnInactiveStampDblClicked(int stampType)
		{
			object ret = null;
			foreach (_DCypressInboxEvents sink in Sinks)
				sink.OnInactiveStampDblClicked(stampType, out ret);
			return EventAnswer(ret);
		}

		protected override int FireOnInactiveStampClicked(int stampType)
		{
			object ret = 0;
			foreach (_DCypressInboxEvents sink in Sinks)
				sink.OnInactiveStampClicked(stampType, ref ret);
			return EventAnswer(ret);
		}

		protected override int FireRequestActivatingStamp(int stampType)
		{
			object ret = 0;
			foreach (_DCypressInboxEvents sink in Sinks)
				sink.RequestActivatingStamp(stampType, ref ret);
			return EventAnswer(ret);
		}

		protected override void FireOnStampAllowed(int stampAllowed)
		{
			foreach (_DCypressInboxEvents sink in Sinks)
				sink.OnStampAllowed(stampAllowed);
		}
		#endregion
	}
}
