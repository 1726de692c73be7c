// Stands in for what the document server's viewer controls fetch from their vault (the DocuVault
// property, "vault@machine"): the documents a query finds and the batches of the scan queues, read
// through the document-server stand-in (stubs/Cypress.DVA) over the same vault folder, with
// their titles, page counts, queues and index values. The vault's name is their database name.
using System;
using System.Collections.Generic;
using Cypress.DVA;

namespace CypressViewerControls
{
	public static class VaultDocuments
	{
		/// <summary>The documents that satisfy a query expression in the vault's filter language.</summary>
		public static List<ViewerDocument> Query(string docuVault, string expression)
		{
			CypressDVAClass dva = Connect(docuVault);
			object ids;
			dva.Query(expression, CypressDVAClass.ObjectDocument, out ids);
			return Read(dva, docuVault, (Array)ids);
		}

		/// <summary>The batches of every queue.</summary>
		public static List<ViewerDocument> Batches(string docuVault)
		{
			CypressDVAClass dva = Connect(docuVault);
			object ids, queues;
			dva.GetBatchList("", out ids, out queues);
			return Read(dva, docuVault, (Array)ids);
		}

		static CypressDVAClass Connect(string docuVault)
		{
			CypressDVAClass dva = new CypressDVAClass();
			dva.ConnectDB(docuVault);
			return dva;
		}

		static List<ViewerDocument> Read(CypressDVAClass dva, string docuVault, Array ids)
		{
			string dbName = docuVault.Substring(0, docuVault.IndexOf('@'));
			List<ViewerDocument> found = new List<ViewerDocument>();
			foreach (object id in ids)
			{
				string title, queue;
				int pages;
				object names, values;
				int docId = Convert.ToInt32(id);
				dva.GetDocumentInfo(docId, out title, out pages, out queue);
				dva.GetDocumentIndexes(docId, out names, out values);
				ViewerDocument doc = new ViewerDocument(dbName, docId, title, pages, 0);
				doc.Queue = queue;
				for (int i = 0; i < ((object[])names).Length; i++)
					doc.Indexes[((object[])names)[i]] = ((object[])values)[i];
				found.Add(doc);
			}
			return found;
		}
	}
}
