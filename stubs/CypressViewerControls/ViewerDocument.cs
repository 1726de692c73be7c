// Stands in for what the document server's viewer controls (the inbox, web-UI and scan ActiveX
// controls) hold of one document or scan batch: its database and id, title (batch name), pages,
// document (batch) type, queue and status of a batch, index values (of the document and of each
// page), stamps, metadata and security roles. Kept in memory; whoever feeds a
// stand-in control (a test, or VaultDocuments from the document-server stand-in) creates these.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace CypressViewerControls
{
	public class ViewerDocument
	{
		public ViewerDocument(string dbName, int docId, string title, int pageCount, int documentType)
		{
			DbName = dbName;
			DocId = docId;
			Title = title;
			PageCount = pageCount;
			DocumentType = documentType;
		}

		public string DbName { get; private set; }
		public int DocId { get; private set; }
		public string Title { get; set; }
		public int PageCount { get; set; }
		/// <summary>document_type_val: 0 viewer document, 1 file, 2 discrete table, 3 e-mail data, ...</summary>
		public int DocumentType { get; set; }
		public string MetaData { get; set; }
		/// <summary>The queue of a scan batch.</summary>
		public string Queue { get; set; }
		/// <summary>The status of a scan batch: 0 ready, 1 pending, 2 released, 3 error.</summary>
		public int Status { get; set; }
		/// <summary>Recipient and inbox the document was routed to (RouteToInbox), else null.</summary>
		public string RoutedTo { get; set; }
		/// <summary>The vault ("vault@machine") the document was read from; index changes go back to it.</summary>
		public string SourceVault { get; set; }

		/// <summary>Index name to value, in the order they were first set.</summary>
		public readonly OrderedDictionary Indexes = new OrderedDictionary(StringComparer.OrdinalIgnoreCase);
		/// <summary>Page number (1-based) to that page's index values.</summary>
		public readonly Dictionary<int, OrderedDictionary> PageIndexes = new Dictionary<int, OrderedDictionary>();
		/// <summary>Stamp type to stamp.</summary>
		public readonly Dictionary<int, ViewerStamp> Stamps = new Dictionary<int, ViewerStamp>();
		public readonly List<string> SecurityRoles = new List<string>();

		public bool Is(string dbName, int docId)
		{
			return docId == DocId && string.Equals(dbName, DbName, StringComparison.OrdinalIgnoreCase);
		}

		public override string ToString()
		{
			return string.Format("{0} #{1}  {2}", DbName, DocId, Title);
		}
	}

	public class ViewerStamp
	{
		public object Bitmap;
		public object Data;
		public int Transparent;
		public bool Active;
	}
}
