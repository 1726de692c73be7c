/*
 * Tests CypressAdapter over each of the three ActiveX wrappers (web UI query, inbox, scan), each
 * placed on a shown WinForms form. FillVault runs once and writes the client settings under a
 * temporary data root. It then fills the vault through CypressDVAClass with documents, indexes, a
 * queue, two batches, a recipient book and inbox routes. Each test builds its form through Open,
 * drives the adapter, and checks the wrapper's StandIn state or reads the vault back. CloseForm
 * disposes only the form Open made last.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using AxCYPRESSINBOXLib;
using AxCYPRESSSCANLib;
using AxCYPRESSWEBUILib;
using Cypress.DVA;
using NUnit.Framework;
using Sage.Configuration;
using VelraZo.CypressUIAdapters;
using VelraZo.DMCommon;
using Buttons = VelraZo.CypressUIAdapters.CypressAdapter.ToolbarButtonVals;

namespace CypressUIAdapters.Tests
{
	/// <summary>
	/// CypressAdapter (040) over the three viewer-control wrappers on a form, as the screens of 049
	/// hold them: the wrappers host the stand-in controls, which read the vault that DMServerName.xml
	/// names through the document-server stand-in.
	/// </summary>
	[TestFixture, Apartment(ApartmentState.STA)]
	public class CypressAdapterTests
	{
		/// <summary>
		/// DocuVault values are this name joined by "@" to the server named in DMServerName.xml.
		/// Event arguments report the bare name.
		/// </summary>
		const string Vault = "UIVault";
		string root;
		/// <summary>
		/// Ids returned by CaptureFile and CaptureBatch in FillVault, kept so assertions can
		/// compare them with what the adapter reports.
		/// </summary>
		int invoice1, invoice2, batch2;
		/// <summary>
		/// Holds only the form Open made most recently, so a test that opens several forms must
		/// dispose the earlier ones itself.
		/// </summary>
		Form form;

		[OneTimeSetUp]
		public void FillVault()
		{
			// A unique folder per run keeps runs from sharing a vault; DropVault deletes it
			// recursively.
			root = Path.Combine(Path.GetTempPath(), "uiadapters-" + Guid.NewGuid().ToString("N"));
			// The data root is set before VersionLocator is read, so the client settings written
			// below land inside the temporary folder.
			Environment.SetEnvironmentVariable(LibraryManager.DataRootVariable, root);
			string client = Path.Combine(new VersionLocator().FolderPath, "DMClient");
			Directory.CreateDirectory(client);
			// The adapter takes its vault from this file, which is why DocuVault later reads as
			// the vault name plus server.
			File.WriteAllText(Path.Combine(client, "DMServerName.xml"), "<DMServer ServerName='127.0.0.1' Docuvault='" + Vault + "' />");
			File.WriteAllText(Path.Combine(client, "DMClientCatalog.xml"), "<RoutingCatalog ServerName=\"\" />");

			CypressDVAClass dva = new CypressDVAClass();
			dva.ConnectDB(Vault + "@127.0.0.1");
			string file = Path.Combine(root, "scan.pdf"), queues = Path.Combine(root, "queues.xml");
			File.WriteAllText(file, "%PDF");
			// The queue has to exist in the vault before CaptureBatch names it further down.
			File.WriteAllText(queues, "<docuvault_settings docuvault_name='" + Vault + "'><queue_list><queue obj_name='AP Invoices' /></queue_list></docuvault_settings>");
			dva.Import(queues, (int)DvaImportTypes.Replace, Path.Combine(root, "import.log"));
			invoice1 = dva.CaptureFile(file, "tester", "Invoice", -1, 3);
			invoice2 = dva.CaptureFile(file, "tester", "Invoice", -1, 1);
			// The third document is never given indexes, so no Vendor query matches it.
			dva.CaptureFile(file, "tester", "Contract", -1, 1);
			// Only the invoices get indexes: invoice1 has Vendor and Amount, invoice2 only Vendor.
			// A query on Vendor therefore finds exactly these two.
			dva.SetDocumentIndexes(invoice1, new object[] { "Vendor", "Amount" }, new object[] { "ACME", 42.5 });
			dva.SetDocumentIndexes(invoice2, new object[] { "Vendor" }, new object[] { "Globex" });
			// Two batches are captured so JumpToBatch can move to one that is not the first; only
			// the second id is kept.
			dva.CaptureBatch(file, "AP Invoices", "tester");
			batch2 = dva.CaptureBatch(file, "AP Invoices", "tester");

			string book = Path.Combine(root, "book.xml"), inbox = "<inbox_list><inbox obj_name='Action required' /></inbox_list>";
			// Recipient "Me" is tied to the account running the tests and the second recipient to
			// another account name, both with the same inbox.
			File.WriteAllText(book, "<docuvault_settings docuvault_name='" + Vault + "'><recipient_list>"
				+ "<recipient obj_name='Me'><identity><user domain_name='" + Environment.UserDomainName + "' account_name='" + Environment.UserName + "' /></identity>" + inbox + "</recipient>"
				+ "<recipient obj_name='Bob'><identity><user domain_name='" + Environment.UserDomainName + "' account_name='bob' /></identity>" + inbox + "</recipient>"
				+ "</recipient_list></docuvault_settings>");
			dva.Import(book, (int)DvaImportTypes.Replace, Path.Combine(root, "import.log"));
			// invoice2 goes to the current account's recipient and invoice1 to the other one, so
			// the inbox test can show that only the account's own inbox is listed.
			dva.RouteDocToInbox(invoice2, "Me", "Action required", "", "");
			dva.RouteDocToInbox(invoice1, "Bob", "Action required", "", "");
		}

		[OneTimeTearDown]
		public void DropVault()
		{
			// The variable is cleared before the folder is deleted, so later fixtures don't
			// resolve paths into a removed folder.
			Environment.SetEnvironmentVariable(LibraryManager.DataRootVariable, null);
			Directory.Delete(root, true);
		}

		[TearDown]
		public void CloseForm()
		{
			// The field is not reset after disposal. Component.Dispose may be called more than
			// once, so tests that already disposed the form are unaffected.
			if (form != null) form.Dispose();
		}

		/// <summary>A form holding the wrapper as the screens' designer code builds it, and the adapter over it.</summary>
		CypressAdapter Open(AxHost control)
		{
			form = new Form { ClientSize = new Size(520, 320), Text = control.GetType().Name };
			((ISupportInitialize)control).BeginInit();
			// The wrapper is set up between BeginInit and EndInit, in the same order designer code
			// uses.
			control.Dock = DockStyle.Fill;
			form.Controls.Add(control);
			((ISupportInitialize)control).EndInit();
			// Show followed by DoEvents lets pending messages run, so the wrapper's handle exists
			// and it is visible before the adapter is built over it.
			form.Show();
			Application.DoEvents();
			return new CypressAdapter(control);
		}

		[Test]
		public void FormOpensWithTheAdapterOverEachControl()
		{
			// controls and types are parallel arrays: controls[i] must report types[i].
			AxHost[] controls = { new AxCypressWebUI(), new AxCypressInbox(), new AxCypressScan() };
			CypressAdapter.CypressControlTypes[] types = { CypressAdapter.CypressControlTypes.Query,
				CypressAdapter.CypressControlTypes.Inbox, CypressAdapter.CypressControlTypes.Scan };
			for (int i = 0; i < controls.Length; i++)
			{
				CypressAdapter adapter = Open(controls[i]);
				Assert.That(form.Visible && controls[i].IsHandleCreated && controls[i].Visible);
				Assert.That(adapter.GetControlType(), Is.EqualTo(types[i]));
				Assert.That(adapter.DocuVault, Is.EqualTo(Vault + "@127.0.0.1"));
				// Disposed inside the loop because each Open overwrites form, and the teardown
				// disposes only the last one.
				form.Dispose();
			}
		}

		[Test]
		public void QueryFindsTheVaultDocumentsWhoseIndexesAreReadAndSet()
		{
			AxCypressWebUI query = new AxCypressWebUI();
			CypressAdapter adapter = Open(query);
			DocumentChangedEventArgs changed = null;
			adapter.DocumentChanged += (s, e) => changed = e;
			// DocumentChanged accepts a single subscriber; a second += throws ArgumentException.
			Assert.Throws<ArgumentException>(() => adapter.DocumentChanged += (s, e) => { }, "one subscriber only");

			// The query asks for "globex" in lower case while the stored value is "Globex", and
			// both invoices are still expected, so the match ignores case.
			Assert.That(adapter.DoQuery("[Vendor] = \"ACME\" OR [Vendor] = \"globex\""), Is.True);
			// The query makes the first result, invoice1, active, and DocumentChanged reports the
			// bare vault name with its id.
			Assert.That(new object[] { changed.DBName, changed.DocId }, Is.EqualTo(new object[] { Vault, invoice1 }));
			Assert.That(query.StandIn.Documents.Count, Is.EqualTo(2));
			// Position 1 of the results is invoice2, the second capture; the out parameter returns
			// its vault for the calls below.
			adapter.SetActiveDocument(1);
			string db;
			Assert.That(adapter.GetActiveDocument(out db), Is.EqualTo(invoice2));
			Assert.That(changed.DocId, Is.EqualTo(invoice2));
			// Amount comes back as the double 42.5 set in FillVault.
			Assert.That(adapter.GetDocumentIndexes(Vault, invoice1).GetSingleValue("Amount"), Is.EqualTo(42.5));

			DMIndexesCollection idxs = new DMIndexesCollection();
			idxs.Add("Invoice Number", "INV-7");
			// Writing Invoice Number adds to invoice2's indexes and keeps Vendor, as the read-back
			// checks.
			adapter.SetDocumentIndexes(db, invoice2, idxs);
			DMIndexesCollection read = adapter.GetDocumentIndexes(db, invoice2);
			Assert.That(new[] { read.GetSingleValue("Vendor"), read.GetSingleValue("Invoice Number") }, Is.EqualTo(new[] { "Globex", "INV-7" }));
			// The lock is taken on the active document, invoice2, and ReleaseDocLock clears
			// LockedDocument again.
			adapter.AcquireDocLock(5);
			Assert.That(query.StandIn.LockedDocument.DocId, Is.EqualTo(invoice2));
			adapter.ReleaseDocLock();
			Assert.That(query.StandIn.LockedDocument, Is.Null);
		}

		[Test]
		public void QueryPutsBackTheVaultThatTheControlLost()
		{
			AxCypressWebUI query = new AxCypressWebUI();
			CypressAdapter adapter = Open(query);
			// With the wrapper's vault blanked, the adapter still queries the configured vault and
			// finds the single match.
			query.DocuVault = "";
			Assert.That(adapter.DoQuery("[Vendor] = \"ACME\""), Is.True);
			Assert.That(query.StandIn.Documents.Count, Is.EqualTo(1));
		}

		[Test]
		public void DocumentLockThatAnotherViewerHoldsIsRefused()
		{
			CypressAdapter holder = Open(new AxCypressWebUI());
			// Open is about to replace form, so the holder's form is kept here and disposed in the
			// finally block.
			Form holderForm = form;
			holder.DoQuery("[Vendor] = \"ACME\"");
			holder.AcquireDocLock(5);
			try
			{
				CypressAdapter other = Open(new AxCypressWebUI());
				other.DoQuery("[Vendor] = \"ACME\"");
				// Both viewers query the same document, and the second lock attempt fails with
				// LockTimeout as the exception's code.
				DMCypressAdapterException ex = Assert.Throws<DMCypressAdapterException>(() => other.AcquireDocLock(5));
				Assert.That(ex.ErrorCode, Is.EqualTo(CypressAdapter.CypressReturnCodes.LockTimeout));
			}
			finally
			{
				// Releasing in finally keeps a failed assertion from leaving the document locked
				// for later tests.
				holder.ReleaseDocLock();
				holderForm.Dispose();
			}
		}

		[Test]
		public void InboxListsWhatIsRoutedToTheLoggedOnAccountsRecipient()
		{
			AxCypressInbox inbox = new AxCypressInbox();
			CypressAdapter adapter = Open(inbox);
			// Only invoice2 is routed to the current account, so position 0 is invoice2 and the
			// list holds a single entry.
			adapter.SetActiveDocument(0);
			string db;
			Assert.That(adapter.GetActiveDocument(out db), Is.EqualTo(invoice2));
			Assert.That(adapter.GetDocumentIndexes(db, invoice2).GetSingleValue("Vendor"), Is.EqualTo("Globex"));
			Assert.That(inbox.StandIn.Documents.Count, Is.EqualTo(1), "Bob's inbox is not listed");
		}

		[Test]
		public void DeletedDocumentIsGoneFromTheVault()
		{
			CypressDVAClass dva = new CypressDVAClass();
			dva.ConnectDB(Vault + "@127.0.0.1");
			// A document of its own, with a vendor no other test uses, so deleting it leaves the
			// fixture's documents alone.
			int doomed = dva.CaptureFile(Path.Combine(root, "scan.pdf"), "tester", "Invoice", -1, 1);
			dva.SetDocumentIndexes(doomed, new object[] { "Vendor" }, new object[] { "Initech" });
			CypressAdapter adapter = Open(new AxCypressWebUI());
			adapter.DoQuery("[Vendor] = \"Initech\"");

			adapter.DeleteDocument(Vault, doomed);
			object found;
			// The vault is queried directly rather than through the adapter, so the assertion sees
			// the vault itself.
			dva.Query("[Vendor] = \"Initech\"", CypressDVAClass.ObjectDocument, out found);
			Assert.That(found, Is.Empty);
		}

		[Test]
		public void ToolbarButtonsMapToTheQueryControlsIds()
		{
			AxCypressWebUI query = new AxCypressWebUI();
			CypressAdapter adapter = Open(query);
			OnButtonClickedEventArgs clicked = null;
			adapter.OnButtonClicked += (s, e) => clicked = e;

			// Unified button values map to the query control's ids as asserted: DisplayInExcel to
			// 20 (Active read back as 1) and SaveAsExcel to 21.
			adapter.SetButtonState(Buttons.DisplayInExcel, CypressAdapter.ToolbarBtnState.Active);
			adapter.ShowButton(Buttons.SaveAsExcel, CypressAdapter.ShowButtonVals.Hide);
			Assert.That(query.StandIn.ButtonStates[20], Is.EqualTo(1), "disp_in_excel_btn_v");
			Assert.That(query.StandIn.ButtonsShown[21], Is.False, "save_as_excel_btn_v");
			// Clicks map back the other way: id 20 arrives as DisplayInExcel, and id 22, which has
			// no unified button, arrives as None.
			query.StandIn.ClickButton(20);
			Assert.That(clicked.ToolbarButton, Is.EqualTo(Buttons.DisplayInExcel));
			query.StandIn.ClickButton(22);
			Assert.That(clicked.ToolbarButton, Is.EqualTo(Buttons.None), "e-mail attach has no unified button");
		}

		[Test]
		public void ScanControlListsTheVaultsBatches()
		{
			CypressAdapter adapter = Open(new AxCypressScan());
			BatchChangedEventArgs changed = null;
			adapter.BatchChanged += (s, e) => changed = e;

			// JumpToBatch raises BatchChanged with vault, batch id and queue. The batch name is
			// the captured file's name.
			adapter.JumpToBatch(Vault, batch2);
			string db;
			Assert.That(adapter.GetActiveBatch(out db), Is.EqualTo(batch2));
			Assert.That(new object[] { changed.DBName, changed.BatchId, changed.QueueName }, Is.EqualTo(new object[] { Vault, batch2, "AP Invoices" }));
			Assert.That(new object[] { adapter.GetQueue(), adapter.GetBatchName() }, Is.EqualTo(new object[] { "AP Invoices", "scan.pdf" }));
		}

		[Test]
		public void FailingControlCallBecomesAdapterExceptionWithItsCode()
		{
			CypressAdapter adapter = Open(new AxCypressWebUI());
			// An id the vault holds no record for: the control's failure code becomes ErrorCode,
			// and the message is that code's text.
			DMCypressAdapterException ex = Assert.Throws<DMCypressAdapterException>(() => adapter.GetDocumentIndexes(Vault, 9999));
			Assert.That(ex.ErrorCode, Is.EqualTo(CypressAdapter.CypressReturnCodes.RecordNotFound));
			Assert.That(ex.Message, Is.EqualTo("The document database record was not found."));
		}
	}
}
