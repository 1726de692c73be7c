using System;
using System.IO;
using System.Runtime.InteropServices;
using Cypress.DVA;
using NUnit.Framework;
using VelraZo.CypressDVAAdapters;
using VelraZo.DMBusiness;
using VelraZo.DMCommon;

namespace CypressDVAAdapters.Tests
{
    /// <summary>The adapters' jobs against the vault stand-in, each on a fresh data root.</summary>
    [TestFixture]
    public class AdapterJobTests
    {
        private string _root;

        [SetUp]
        public void NewDataRoot()
        {
            // A GUID per test avoids clashing with leftover folders and other runs.
            _root = Path.Combine(Path.GetTempPath(), "dva-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("DM_DATA_ROOT", _root);
            // The default settings folder has to exist before stock files are copied there or
            // exports are written.
            Directory.CreateDirectory(Path.Combine(_root, "SharedConfig", "DocumentManagement", "Version 3.0", "DMServer", "Settings", "Default"));
        }

        [TearDown]
        public void RemoveDataRoot()
        {
            Directory.Delete(_root, true);
        }

        /// <summary>
        /// Returns the same adapter, typed as passed, so a test can connect and keep the specific
        /// adapter in one expression.
        /// </summary>
        private static T Connected<T>(T adapter) where T : CypressDvaAdapterBase
        {
            adapter.Connect("DocuVault", "127.0.0.1");
            return adapter;
        }

        [Test]
        public void ConnectsToThisMachineOnlyAndDisconnectsOnce()
        {
            CypressDvaAdapterResources adapter = Connected(new CypressDvaAdapterResources());
            adapter.Disconnect();
            // A second Disconnect is tolerated, but any later call such as Export fails with
            // COMException.
            adapter.Disconnect();
            Assert.Throws<COMException>(() => adapter.Export(DvaExportTypes.Role, ""));

            CypressDvaAdapterBase other = new CypressDvaAdapterBase();
            // Connecting to any other host throws COMException naming that host, yet MachineName
            // still records it.
            StringAssert.Contains("otherhost.invalid", Assert.Throws<COMException>(() => other.Connect("DocuVault", "otherhost.invalid")).Message);
            Assert.AreEqual("otherhost.invalid", other.MachineName);
        }

        [Test]
        public void ImportsStocksAndMaxHitsAndExportsThemThroughTheTempFolder()
        {
            // The stock file is placed in the default settings folder before
            // AddAdditionalStocksToDv runs. The last assert shows that the file is left in place.
            File.Copy(Path.Combine(TestContext.CurrentContext.TestDirectory, "Data", "DMStocks.xml"),
                ServerLocator.ServerSettingsDefaultFolderPath + "\\DMStocks.xml");
            CypressDvaAdapterResources adapter = Connected(new CypressDvaAdapterResources());
            adapter.AddAdditionalStocksToDv();
            CypressDvaAdapterResources.ChangeMaxDVHits(1, adapter);

            string stocks = adapter.Export(DvaExportTypes.Stock, "");
            // ServerTempFolderPath is joined without a separator, unlike the settings folder path,
            // which is joined with a backslash.
            Assert.AreEqual(ServerLocator.ServerTempFolderPath + "DocuVault_stocks.xml", stocks);
            StringAssert.Contains("obj_name=\"DM Invoice Stock\"", File.ReadAllText(stocks));
            StringAssert.Contains("max_document_hits=\"1\"", File.ReadAllText(adapter.Export(DvaExportTypes.DVParam, "")));
            Assert.IsTrue(File.Exists(ServerLocator.ServerSettingsDefaultFolderPath + "\\DMStocks.xml"));
        }

        [Test]
        public void NamedLicencesAreRefused()
        {
            CypressDvaAdapterResources adapter = Connected(new CypressDvaAdapterResources());
            // A named licence is refused with COMException even for localhost.
            Assert.Throws<COMException>(() => adapter.AddNamedLicense("localhost"));
        }

        /// <summary>
        /// Builds one user keyed by its FullName and one inbox named Action required with email
        /// notification. It also turns on email notification at the recipient level.
        /// </summary>
        private static CypressRecipient NewRecipient(string name)
        {
            CypressRecipient recipient = new CypressRecipient();
            recipient.Name = name;
            CypressUser user = new CypressUser("DOM", "ann");
            recipient.Identity.Users.Add(user.FullName, user);
            CypressInbox inbox = new CypressInbox();
            inbox.Name = "Action required";
            inbox.SenderNotification = SenderNotification.Email;
            recipient.Inboxes.Add(inbox.Name, inbox);
            recipient.EmailSettings.Notification.SenderNotification = SenderNotification.Email;
            return recipient;
        }

        [Test]
        public void AddsUpdatesRenamesAndRemovesRecipients()
        {
            CypressDvaAdapterRecipients adapter = Connected(new CypressDvaAdapterRecipients());
            CypressRecipient recipient = NewRecipient("Ann");
            // The order is add, then update with an email address, then rename. Each step works on
            // what the previous one stored.
            adapter.AddRecipientToDV(recipient);
            recipient.EmailSettings.Emails.Add("ann@example.com");
            adapter.UpdateRecipientInDV(recipient);
            adapter.RenameRecipientInDV("Ann", "Ann Archer");

            CypressRecipientCollection book = adapter.GetRecipientsFromDV();
            // Looking up the old name after the rename returns null instead of throwing.
            Assert.IsNull(book["Ann"]);
            CypressRecipient read = book["Ann Archer"];
            Assert.AreEqual("ann@example.com", read.EmailSettings.Emails[0]);
            // Users are keyed as domain backslash name.
            Assert.IsTrue(read.Identity.Users.Contains("DOM\\ann"));
            Assert.AreEqual(SenderNotification.Email, read.EmailSettings.Notification.SenderNotification);
            Assert.AreEqual(SenderNotification.Email, read.Inboxes["Action required"].SenderNotification);

            adapter.RemoveRecipientFromDV("Ann Archer");
            Assert.AreEqual(0, adapter.GetRecipientsFromDV().Count);
        }

        [Test]
        public void StoresAndReadsBackAnEmailAddressWithADisplayName()
        {
            CypressDvaAdapterRecipients adapter = Connected(new CypressDvaAdapterRecipients());
            CypressRecipient recipient = NewRecipient("Ann");
            recipient.EmailSettings.Emails.Add("Ann Archer <ann@example.com>");
            adapter.AddRecipientToDV(recipient);
            // The display-name form is stored and read back exactly as given.
            Assert.AreEqual("Ann Archer <ann@example.com>", adapter.GetRecipientsFromDV()["Ann"].EmailSettings.Emails[0]);
        }

        [Test]
        public void ReadsRolesAddsAUserToTheSuperRoleAndUpdatesARole()
        {
            CypressDvaAdapterRoles adapter = Connected(new CypressDvaAdapterRoles());
            CypressRoleCollection roles = adapter.GetRolesFromDV();
            Assert.AreEqual(CypressRoleType.SUPER, roles["Super Role"].Type);
            // Takes the role collection read above plus the role name, and adds a user that has
            // the full super-role permissions.
            adapter.AddUserToRoleInDV(roles, "Super Role", new CypressUser("DOM", "svc", CypressPermissionsHelper.GetSuperRolePermissions()));
            CypressRole dmUser = new CypressRole("DMUser", CypressRoleType.DM_ONLY);
            adapter.AddRoleToDV(dmUser);
            dmUser.MemberList.Add("DOM\\ann", new CypressUser("DOM", "ann", CypressPermissions.Read | CypressPermissions.Add));
            // The role is added while empty, and its member is added afterwards through
            // UpdateRoleInDV.
            adapter.UpdateRoleInDV(dmUser);

            roles = adapter.GetRolesFromDV();
            Assert.AreEqual(CypressPermissionsHelper.GetSuperRolePermissions(), roles["Super Role"].MemberList["DOM\\svc"].Permissions);
            Assert.AreEqual(CypressRoleType.SUPER, roles["Super Role"].Type);
            Assert.AreEqual(CypressPermissions.Read | CypressPermissions.Add, roles["DMUser"].MemberList["DOM\\ann"].Permissions);
            // An unknown role name raises ArgumentException whose message starts with Role does
            // not exist.
            StringAssert.StartsWith("Role does not exist", Assert.Throws<ArgumentException>(
                () => adapter.AddUserToRoleInDV(roles, "No Such Role", new CypressUser("DOM", "x"))).Message);
        }

        private string NewFile()
        {
            // Every call rewrites the same path, so both captures in a test may come from one
            // file.
            string file = Path.Combine(_root, "invoice.txt");
            File.WriteAllText(file, "invoice");
            return file;
        }

        private static CypressDocId Capture(CypressDvaAdapterDocuments adapter, string file, string vendor)
        {
            // The value returned by CaptureFileToDV becomes a Document id, and its type and vendor
            // indexes are then set.
            CypressDocId id = new CypressDocId(adapter.CaptureFileToDV(file, "DOM\\ann", "Invoice", 30, 1), CypressDocType.Document);
            DMIndexesCollection idxs = new DMIndexesCollection();
            idxs.Add(DMIndexNames.IndexDMType, "Invoice");
            idxs.Add(DMIndexNames.IndexAPVendorNumber, vendor);
            adapter.SetIndexes(id, idxs);
            return id;
        }

        [Test]
        public void SetsReadsQueriesAndClearsDocumentIndexes()
        {
            CypressDvaAdapterDocuments adapter = Connected(new CypressDvaAdapterDocuments());
            string file = NewFile();
            CypressDocId first = Capture(adapter, file, "V1");
            CypressDocId second = Capture(adapter, file, "V2");

            Assert.AreEqual("V2", adapter.GetIndexes(second).GetSingleValue(DMIndexNames.IndexAPVendorNumber));
            // The query uses bracketed index names, quoted values and AND, and matches only the V1
            // document.
            DMQueryResultsCollection hits = adapter.DoQueryDV("[" + DMIndexNames.IndexAPVendorNumber + "] = \"V1\" AND [CP_DM_TYPE] = \"Invoice\"");
            Assert.AreEqual(1, hits.Count);
            Assert.AreEqual(first.Id, hits[0].Id);
            // Both captured documents carry the Invoice type index.
            Assert.AreEqual(2, adapter.DoQuery(DMXmlQueryExprHelper.DocType("Invoice"), CypressDocType.Document, null).Count);

            // Clearing removes every index including the type, so the doc-type query drops from 2
            // to 1.
            adapter.ClearAllIndexes(first);
            Assert.AreEqual(0, adapter.GetIndexes(first).Count);
            Assert.AreEqual(1, adapter.DoQuery(DMXmlQueryExprHelper.DocType("Invoice"), CypressDocType.Document, null).Count);
        }

        [Test]
        public void CountsTheBatchesOfTheQueues()
        {
            CypressDvaAdapterQueues queues = Connected(new CypressDvaAdapterQueues());
            CypressQueueCollection coll = new CypressQueueCollection();
            coll.Add("Default", new CypressQueue("Default", new CypressSecurity()));
            // The Default queue must exist before a batch is captured into it.
            queues.UpdateQueuesInDV(coll, true);
            CypressDvaAdapterDocuments adapter = Connected(new CypressDvaAdapterDocuments());
            // Captures through the underlying Dva object directly, not through an adapter method.
            adapter.Dva.CaptureBatch(NewFile(), "Default", "DOM\\ann");

            Assert.AreEqual(1, adapter.GetBatchCount());
            Assert.AreEqual("Default", adapter.GetBatchList("Default")[0].ParentName);
            // GetBatchList filters by queue name, so another name yields no batches.
            Assert.AreEqual(0, adapter.GetBatchList("Other").Count);
        }

        [Test]
        public void RoutesADocumentToARecipientsInbox()
        {
            // The recipient is added through a separate adapter instance on the same data root.
            Connected(new CypressDvaAdapterRecipients()).AddRecipientToDV(NewRecipient("Ann"));
            CypressDvaAdapterDocuments adapter = Connected(new CypressDvaAdapterDocuments());
            CypressDocId doc = Capture(adapter, NewFile(), "V1");
            adapter.RouteDocToInbox(doc.Id, "Ann", "Action required", "", "please approve");

            object inInbox;
            // The inbox contents come back as an object holding an array of document ids.
            adapter.Dva.GetInboxDocuments("Ann", "Action required", out inInbox);
            CollectionAssert.AreEqual(new object[] { doc.Id }, (Array)inInbox);
            // Routing to an inbox the recipient does not have throws COMException.
            Assert.Throws<COMException>(() => adapter.RouteDocToInbox(doc.Id, "Ann", "No such inbox", "", ""));
        }
    }
}
