// Stands in for what the document server's viewer controls fetch from their vault (the DocuVault
// property, "vault@machine"): the documents a query finds, those routed to the inboxes of the
// logged-on account's recipient and the batches of the scan queues, read
// through the document-server stand-in (stubs/Cypress.DVA) over the same vault folder, with
// their titles, page counts, queues, index values and stamps; a control reads the index values of such a
// document from the vault when asked, and those set or cleared in it go back to the vault; a
// document deleted, routed or stamped in a control is deleted, routed or stamped in the vault. The
// vault's name is their database name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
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

		/// <summary>
		/// The documents routed to any inbox of the recipients in the vault's address book whose
		/// identity holds the account domain\account (the one the control logs on with).
		/// </summary>
		public static List<ViewerDocument> Inbox(string docuVault, string domain, string account)
		{
			CypressDVAClass dva = Connect(docuVault);
			List<object> ids = new List<object>();
			foreach (XmlElement recipient in AddressBook(dva).SelectNodes("//recipient"))
			{
				bool holds = false;
				foreach (XmlElement user in recipient.SelectNodes("identity/user"))
					holds |= string.Equals(user.GetAttribute("account_name"), account, StringComparison.OrdinalIgnoreCase)
						&& string.Equals(user.GetAttribute("domain_name"), domain, StringComparison.OrdinalIgnoreCase);
				if (!holds)
					continue;
				foreach (XmlElement inbox in recipient.SelectNodes("inbox_list/inbox"))
				{
					object found;
					dva.GetInboxDocuments(recipient.GetAttribute("obj_name"), inbox.GetAttribute("obj_name"), out found);
					foreach (object id in (Array)found)
						if (!ids.Contains(id))
							ids.Add(id);
				}
			}
			return Read(dva, docuVault, ids.ToArray());
		}

		/// <summary>Each inbox of each recipient in the vault's address book: { recipient, inbox }.</summary>
		public static List<string[]> Inboxes(string docuVault)
		{
			List<string[]> inboxes = new List<string[]>();
			foreach (XmlElement recipient in AddressBook(Connect(docuVault)).SelectNodes("//recipient"))
				foreach (XmlElement inbox in recipient.SelectNodes("inbox_list/inbox"))
					inboxes.Add(new[] { recipient.GetAttribute("obj_name"), inbox.GetAttribute("obj_name") });
			return inboxes;
		}

		static XmlDocument AddressBook(CypressDVAClass dva)
		{
			string folder = Path.Combine(Path.GetTempPath(), "inbox-" + Guid.NewGuid().ToString("N"));
			XmlDocument book = new XmlDocument();
			try
			{
				dva.Export((int)DvaExportTypes.Recipient, "", folder);
				book.Load(Path.Combine(folder, "DocuVault_address_book.xml"));
			}
			finally
			{
				if (Directory.Exists(folder))
					Directory.Delete(folder, true);
			}
			return book;
		}

		/// <summary>Routes the document to a recipient's inbox in its vault.</summary>
		public static void Route(ViewerDocument doc, string recipient, string inbox)
		{
			Connect(doc.SourceVault).RouteDocToInbox(doc.DocId, recipient, inbox, "", "");
		}

		/// <summary>Puts a stamp set in the control on the document in its vault; false when the vault no longer has it.</summary>
		public static bool WriteStamp(ViewerDocument doc, int stampType, ViewerStamp stamp)
		{
			try
			{
				Connect(doc.SourceVault).SetStamp(doc.DocId, stampType, stamp.Transparent, 0, 0, stamp.Bitmap, stamp.Data);
				return true;
			}
			catch (System.Runtime.InteropServices.COMException)
			{
				return false;
			}
		}

		/// <summary>Deletes the document in its vault; false when the vault no longer has it.</summary>
		public static bool Delete(ViewerDocument doc)
		{
			try
			{
				Connect(doc.SourceVault).DeleteDocument(doc.DocId);
				return true;
			}
			catch (System.Runtime.InteropServices.COMException)
			{
				return false;
			}
		}

		/// <summary>Takes the document's index values from its vault again (the control asks the server each time); false when the vault no longer has it.</summary>
		public static bool ReadIndexes(ViewerDocument doc)
		{
			try
			{
				ReadIndexes(Connect(doc.SourceVault), doc);
				return true;
			}
			catch (System.Runtime.InteropServices.COMException)
			{
				return false;
			}
		}

		static void ReadIndexes(CypressDVAClass dva, ViewerDocument doc)
		{
			object names, values;
			dva.GetDocumentIndexes(doc.DocId, out names, out values);
			doc.Indexes.Clear();
			for (int i = 0; i < ((object[])names).Length; i++)
				doc.Indexes[((object[])names)[i]] = ((object[])values)[i];
		}

		/// <summary>The stamps the document holds in the vault, as the control shows them (active).</summary>
		static void ReadStamps(CypressDVAClass dva, ViewerDocument doc)
		{
			object types, transparencies, bitmaps, data;
			dva.GetStamps(doc.DocId, out types, out transparencies, out bitmaps, out data);
			for (int i = 0; i < ((object[])types).Length; i++)
				doc.Stamps[(int)((object[])types)[i]] = new ViewerStamp { Bitmap = ((object[])bitmaps)[i], Data = ((object[])data)[i], Transparent = (int)((object[])transparencies)[i], Active = true };
		}

		/// <summary>
		/// Writes index values set in the control back to the document's vault: each index named
		/// holds the value given instead of those it had (values null: the index is cleared).
		/// False when the vault no longer has the document.
		/// </summary>
		public static bool WriteIndexes(ViewerDocument doc, Array names, Array values)
		{
			try
			{
				CypressDVAClass dva = Connect(doc.SourceVault);
				foreach (object name in names)
					ClearValues(dva, doc.DocId, (string)name);
				if (values != null)
					dva.SetDocumentIndexes(doc.DocId, names, values);
				return true;
			}
			catch (System.Runtime.InteropServices.COMException)
			{
				return false;
			}
		}

		static void ClearValues(CypressDVAClass dva, int docId, string name)
		{
			object names, values;
			dva.GetDocumentIndexes(docId, out names, out values);
			for (int i = 0; i < ((object[])names).Length; i++)
				if (string.Equals((string)((object[])names)[i], name, StringComparison.OrdinalIgnoreCase))
					dva.ClearDocumentIndex(docId, (string)((object[])names)[i], ((object[])values)[i]);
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
				int docId = Convert.ToInt32(id);
				dva.GetDocumentInfo(docId, out title, out pages, out queue);
				ViewerDocument doc = new ViewerDocument(dbName, docId, title, pages, 0);
				doc.Queue = queue;
				doc.SourceVault = docuVault;
				ReadIndexes(dva, doc);
				ReadStamps(dva, doc);
				found.Add(doc);
			}
			return found;
		}
	}
}
