/*
 * Opens the document-vault services in-process on free loopback ports over a fresh data root, then
 * calls each service through its configured client or a channel factory. The setup rewrites the
 * shipped settings with one fixed operator, extra index definitions, a received stamp and two more
 * document types. These are the values the later tests look for in the vault. On platforms without
 * LogonUser every impersonated call fails, so the tests branch on Unix. They then run the update
 * and configuration steps directly, through reflection or the operation classes, with what the
 * server would run after impersonation. The static helpers parse reply XML, build message
 * descriptors from flat key-value pairs, configure the vault and read its exports back. All tests
 * share one vault and one settings file, so credentials, configuration and documents written by
 * one test remain for the others.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using System.Xml;
using DocuVaultServicesHost;
using NUnit.Framework;
using Sage.Configuration;
using Sage.Messaging;
using VelraZo.DMCommon;
using VelraZo.DMData;
using VelraZo.DMQuery;

namespace DocuVaultServices.Tests
{
    /// <summary>
    /// The DocuVault services opened by the example host on a free port; 042's and 043's clients call them.
    /// One data root for the run: the server folders, the vault of the document-server stand-in and the setting.
    /// </summary>
    [TestFixture, NonParallelizable]
    public class DocuVaultServicesTests
    {
        /// <summary>
        /// Static so that the static helpers, such as the vault configuration and the exports, can
        /// reach the paths.
        /// </summary>
        static string _root, _server, _settingsFile;
        ServicesHost _host;

        [OneTimeSetUp]
        public void OpenServices()
        {
            _root = Path.Combine(Path.GetTempPath(), "dvservices-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable(LibraryManager.DataRootVariable, _root);
            // The server folder lies under the version folder resolved after the data root is set.
            _server = Path.Combine(new VersionLocator().FolderPath, "DMServer");
            foreach (string sub in new[] { "Queries/System", "Queries/User", "Settings/Default", "Temp", "LogFiles" })
                Directory.CreateDirectory(Path.Combine(_server, sub));
            string bin = TestContext.CurrentContext.TestDirectory;
            foreach (string file in Directory.GetFiles(Path.Combine(bin, "Settings", "Default")))
                File.Copy(file, Path.Combine(_server, "Settings", "Default", Path.GetFileName(file)));
            string client = Path.Combine(new VersionLocator().FolderPath, "DMClient");
            Directory.CreateDirectory(client);
            // Client files are copied into a DMClient folder created beside DMServer.
            foreach (string file in Directory.GetFiles(Path.Combine(bin, "DMClient")))
                File.Copy(file, Path.Combine(client, Path.GetFileName(file)));
            XmlDocument settings = new XmlDocument();
            settings.Load(Path.Combine(bin, "Settings", "DocumentManagement.xml"));
            // One operator with a fixed logon and domain. Its user id 101 is reused by the routing
            // and security-sync tests.
            settings.SelectSingleNode("//Operators").InnerXml =
                "<Operator LogonID='jdoe' Domain='TESTDOM' Name='Jane Doe' SageUserId='101' SageUserName='jane' Email='jane@example.com' Delete='false' />";
            // Seven text-box index definitions, each described by its own id. Appending through
            // InnerXml reparses the existing content along with the new text.
            foreach (string index in new[] { "CP_DM_TYPE", "TS_DM_Title", "TS_DM_ReceivedStamp", "TS_DM_DateReceived", "TS_AP_Vendor", "TS_DM_InvoiceNumber", "TS_DM_DataFolderId" })
                settings.SelectSingleNode("//IndexDefinitions").InnerXml += "<Index IndexID='" + index + "'><DisplaySpecification Type='TextBox'><Description Value='" + index + "' /></DisplaySpecification></Index>";
            // A number-typed index for the linked flag, which matches the double column in the
            // invoice data set of the update test.
            settings.SelectSingleNode("//IndexDefinitions").InnerXml += "<Index IndexID='TS_DM_Linked'><DisplaySpecification Type='Number'><Description Value='Linked' /></DisplaySpecification></Index>";
            ((XmlElement)settings.SelectSingleNode("//Document[@DocumentID='APInvoice']")).SetAttribute("ReceivedStampID", "RCV");
            // Adds a History type, the target of the move to history and later renamed, and a type
            // that maps two indexes to Invoice table columns. The line above gives APInvoice the
            // received stamp RCV, which the send test finds in the vault.
            settings.SelectSingleNode("//DocumentTypes").InnerXml += "<Document DocumentID='History' Description='History' Active='true' Delete='false' ReceivedStampID='' CodingStampID='' ReviewedStampID='' ApprovedStampID=''>"
                + "<Index IndexID='TS_AP_Vendor' InUse='true' /><Index IndexID='TS_DM_InvoiceNumber' InUse='true' /></Document>"
                + "<Document DocumentID='TS_APInvoice' Description='AP data' Active='true' Delete='false' ReceivedStampID='' CodingStampID='' ReviewedStampID='' ApprovedStampID=''>"
                + "<Index IndexID='TS_AP_VendorName' InUse='true' FieldName='VendorName' DbTableName='Invoice' /><Index IndexID='TS_DM_Linked' InUse='true' FieldName='Linked' DbTableName='Invoice' /></Document>";
            // Kept so tests can reload, edit and check the settings on disk.
            _settingsFile = Path.Combine(_server, "Settings", "DocumentManagement.xml");
            settings.Save(_settingsFile);

            IKeyedValues services = DataRegistry.OpenKeyedValueSet(DataScope.LocalMachine, "DocumentManagement", "DVServices");
            services.SetValue("Server", "Port", FreePort());
            // Mono's HTTP text encoding turns a CR in a string into LF, which breaks the compressed
            // GetXmlFileInfo replies; the binary net.tcp encoding carries them intact.
            services.SetValue("Endpoints", "IXmlPersistService", "net.tcp://127.0.0.1:" + FreePort() + "/DocuVaultServices/XmlPersistService");
            // Opened only after both registry values are written, since the host reads its
            // addresses from them.
            _host = ServicesHost.Open();
            System.Net.ServicePointManager.MaxServicePointIdleTime = 0; // Mono's HTTP client may wait out its timeout on a kept-alive connection
        }

        [OneTimeTearDown]
        public void CloseServices()
        {
            // The host is closed before the data root it uses is deleted.
            _host.Dispose();
            Environment.SetEnvironmentVariable(LibraryManager.DataRootVariable, null);
            Directory.Delete(_root, true);
        }

        static string FreePort()
        {
            // Port 0 lets the system pick a free loopback port, which Stop releases so the host
            // can bind it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port.ToString(CultureInfo.InvariantCulture);
        }

        static MessageResponseCollection Responses(string xml)
        {
            return new MessageResponseCollection(xml);
        }

        static void Succeeded(string xml)
        {
            // The reply is parsed once for the error count and again for the formatted errors
            // shown when the assertion fails.
            Assert.AreEqual(0, Responses(xml).ErrorCount, Responses(xml).FormattedErrorString);
        }

        [Test]
        public void PingAnswersForTheServiceAndTheStoredAccount()
        {
            string credentials = Path.Combine(_server, "Settings", "DVCfg.cf");
            // File.Delete does not throw for a missing file, so this works whether or not an
            // earlier test saved credentials.
            File.Delete(credentials);
            DocuVaultPingClient ping = DocuVaultPingClient.GetConfiguredInstance();
            Assert.IsFalse(ping.CanImpersonateDVUser());
            // The saved domain is read back by a new impersonator, which shows that writing and
            // reading use the same stored form.
            STO.LinkedSourceCodeFiles.DVImpersonator.SaveCredentials("dvuser", "secret", "TESTDOM");
            using (STO.LinkedSourceCodeFiles.DVImpersonator stored = new STO.LinkedSourceCodeFiles.DVImpersonator())
                Assert.AreEqual("TESTDOM", stored.DVDomain);
            // The stored account is read (one DES key for writer and reader) but cannot be logged on:
            // LogonUser (advapi32) is Windows-only, and on Windows the account is made up.
            Assert.IsFalse(DocuVaultPingClient.GetConfiguredInstance().CanImpersonateDVUser());
            // There is no Windows service "Cypress" here to ask.
            Assert.Throws<FaultException>(() => DocuVaultPingClient.GetConfiguredInstance().IsCypressServiceRunning());
        }

        [Test]
        public void LogRefCountAndUpgradeServices()
        {
            DMIndexesCollection idxs = new DMIndexesCollection();
            // The index collection is sent as XML, and its value then has to show up in the server
            // log file.
            idxs.Add("TS_AP_VendorName", "Acme");
            using (LogDocuVaultMessageClient log = LogDocuVaultMessageClient.GetConfiguredInstance())
                Succeeded(log.LogMessage("jdoe", "Routed", "jane", idxs.ToXml()));
            // Reads the first ServerLog file; the log has to contain both the user and the index
            // value.
            string serverLog = File.ReadAllText(Directory.GetFiles(Path.Combine(_server, "LogFiles"), "ServerLog*.xml")[0]);
            StringAssert.Contains("jdoe", serverLog);
            StringAssert.Contains("Acme", serverLog);

            using (RefCountClient refCount = RefCountClient.GetConfiguredInstance())
            {
                refCount.AddRef("DmSettingsRefCount", "ws1", "jane", "c1", 0); // 0 = no lease interval
                refCount.AddRef("DmSettingsRefCount", "ws2", "john", "c2", 200);
                // The one-second wait is what lets c2's lease run out before the count is read.
                Thread.Sleep(1000);
                StringAssert.Contains(">1<", refCount.Count("DmSettingsRefCount")); // c2's lease expired, c1's has none
                StringAssert.Contains("jane", refCount.UserNames("DmSettingsRefCount"));
                StringAssert.Contains("DV Impersonation failed", refCount.KeepAlive("DmSettingsRefCount", "c1")); // no LogonUser here
                // Releasing the only reference that is left brings the count to 0.
                StringAssert.Contains(">0<", refCount.Release("DmSettingsRefCount", "c1"));
            }

            string old = Path.Combine(_server, "Settings", "Old_DocumentManagement.xml");
            // With no old settings file the upgrade check succeeds. Once an Old_ file is present
            // it reports exactly one error, and the file is then removed for the other tests.
            Succeeded(UpgradeSucceededClient.GetConfiguredInstance().DidDocuVaultUpgradeSucceed());
            File.WriteAllText(old, "<DocumentManagementConfiguration/>");
            Assert.AreEqual(1, Responses(UpgradeSucceededClient.GetConfiguredInstance().DidDocuVaultUpgradeSucceed()).ErrorCount);
            File.Delete(old);
        }

        [Test]
        public void RoutingStateIsPersistedRetrievedAndDeleted()
        {
            System.ServiceModel.Channels.Binding binding = null;
            EndpointAddress address = null;
            // The client configuration fills in binding and address by ref for the named contract.
            DVClientConfiguration.GetBinding("IRoutingPersistence", ref binding, ref address);
            ChannelFactory<IRoutingPersistence> factory = new ChannelFactory<IRoutingPersistence>(binding, address);
            IRoutingPersistence routing = factory.CreateChannel();
            Guid workflow = Guid.NewGuid(), tracking = Guid.NewGuid();
            DateTime next = new DateTime(2030, 5, 1, 8, 30, 0);
            // Guid.Empty is passed as the second id, and retrieval has to use the same pair.
            routing.PersistRoutingWorkflow(workflow, Guid.Empty, "<state step='2'/>", next);
            routing.PersistRouteTracking("<route to='jdoe'/>", tracking);
            Assert.AreEqual("<state step='2'/>", routing.RetrieveRoutingWorkflow(workflow, Guid.Empty));
            // The timing dictionary is keyed by workflow id and its DateTime must match exactly.
            Assert.AreEqual(next, routing.RetrievePersistedWorkflowsNextTimingEvents()[workflow]);
            Assert.AreEqual("<route to='jdoe'/>", routing.RetrieveRouteTracking(tracking));
            routing.DeleteWorkflow(workflow);
            // After deletion the workflow no longer appears among the timing events.
            Assert.IsFalse(routing.RetrievePersistedWorkflowsNextTimingEvents().ContainsKey(workflow));
            factory.Close();
        }

        [Test]
        public void NoTimingEventsBeforeAnyWorkflowIsPersisted()
        {
            // Removes any workflows persisted by other tests so that the store starts empty.
            string persisted = Path.Combine(_server, "Settings", "Routing", "PersistedWorkflows");
            if (Directory.Exists(persisted))
                Directory.Delete(persisted, true);
            System.ServiceModel.Channels.Binding binding = null;
            EndpointAddress address = null;
            DVClientConfiguration.GetBinding("IRoutingPersistence", ref binding, ref address);
            ChannelFactory<IRoutingPersistence> factory = new ChannelFactory<IRoutingPersistence>(binding, address);
            CollectionAssert.IsEmpty(factory.CreateChannel().RetrievePersistedWorkflowsNextTimingEvents());
            factory.Close();
        }

        [Test]
        public void SettingsFilesAreServedNodeByNodeWholeAndByCategory()
        {
            File.WriteAllText(Path.Combine(_server, "Settings", "Notes.xml"), "<Notes><Old/></Notes>");
            XmlNodeValueReaderWriterClient nodes = new XmlNodeValueReaderWriterClient();
            // The category chooses the server folder that node paths are resolved in.
            nodes.Mtd["Category"] = "Settings";
            // The XPath selects an attribute, so the value read back is its plain text "7".
            nodes.WriteSingleNode("DocumentManagement.xml", "//Settings/@PanelID", "7");
            Assert.AreEqual("7", nodes.ReadSingleNode("DocumentManagement.xml", "//Settings/@PanelID"));
            StringAssert.Contains("PanelID=\"7\"", nodes.ReadOuterXml("DocumentManagement.xml", "//Settings"));
            nodes.DeleteNodes("Notes.xml", "//Old");
            // A null reply is treated as empty, so either answer means the node is gone.
            Assert.IsEmpty(nodes.ReadOuterXml("Notes.xml", "//Old") ?? "");

            RemoteXmlPersist persist = new RemoteXmlPersist();
            // A non-ASCII file name and content check that text survives the compressed reply
            // intact.
            XmlFileSpec spec = new XmlFileSpec("Settings", "Notes é.xml");
            DateTime written = persist.Save(spec, "<Notes>Ωmega €</Notes>");
            VelraZo.DMInterfaces.IXmlFileInfo info = persist.GetXmlFileInfo(spec); // compressed reply
            StringAssert.Contains("Ωmega €", info.Xml);
            // The time returned by Save is the file's last-write time as the server reports it.
            Assert.AreEqual(written, persist.LastWrite(spec));
            persist.Save(spec, written, "<Notes>second</Notes>");
            // Optimistic concurrency: the save with the expected time succeeds and moves the
            // file's time on, so a second save with that same old time throws.
            Assert.Throws<DMConcurrencyException>(() => persist.Save(spec, written, "<Notes>stale</Notes>"));
            persist.Delete(spec);
            // After deletion the file info reports that the file does not exist.
            Assert.IsFalse(persist.GetXmlFileInfo(spec).Exists);

            // The settings file saved through CypressSettingsXmlPersist on the server, without configuring the vault.
            RemoteSettingsXmlPersist settings = new RemoteSettingsXmlPersist();
            XmlFileSpec settingsSpec = new XmlFileSpec("Settings", "DocumentManagement.xml");
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(settings.GetXmlFileInfo(settingsSpec).Xml);
            doc.SelectSingleNode("//DocumentTypes").InnerXml += "<Document DocumentID='Gone' Description='Gone' Active='false' Delete='true' />";
            // The type marked Delete='true' is dropped on save, and the save time is stamped, so
            // on disk it is no longer "0".
            settings.Save(settingsSpec, doc.OuterXml);
            doc.Load(_settingsFile);
            Assert.IsNull(doc.SelectSingleNode("//Document[@DocumentID='Gone']"));
            Assert.AreNotEqual("0", doc.SelectSingleNode("//Settings/@LastSettingsSaveTime").Value);

            Query query = new Query();
            query.QueryName = "Open invoices";
            query.Type = Query.QueryType.UserQuery;
            // Written as UTF-16, the same encoding the DMTasks fixture uses for its query file.
            File.WriteAllText(Path.Combine(_server, "Queries", "User", "Open invoices.xml"), query.ToXmlString(), System.Text.Encoding.Unicode);
            QueryFolderReader reader = new QueryFolderReader();
            CollectionAssert.Contains(reader.GetUserQueryNames(), "Open invoices");
            Assert.AreEqual("Open invoices", reader.ReadQuery(Query.QueryType.UserQuery, "Open invoices").QueryName);
        }

        [Test]
        public void SavedQueriesAreListedWithTheirFileInformation()
        {
            // Saved as the query screens save them; the data root lies outside the host's working folder.
            Query system = new Query(), user = new Query();
            system.QueryName = "All invoices";
            system.Type = Query.QueryType.SystemQuery;
            user.QueryName = "My invoices";
            user.Type = Query.QueryType.UserQuery;
            // ForceSave writes each query into the System or User folder according to its type.
            new QueryFileWriter(system).ForceSave();
            new QueryFileWriter(user).ForceSave();
            QueryFolderReader reader = new QueryFolderReader();
            // The reader's time stamp must equal the file's last write time.
            Assert.AreEqual(File.GetLastWriteTime(Path.Combine(_server, "Queries", "System", "All invoices.xml")), reader.SystemQueries["All invoices"].TimeStamp);
            Assert.AreEqual(Query.QueryType.UserQuery, reader.UserQueries["My invoices"].Type);
        }
        /// <summary>What DVAConfigureSTAThread does once the impersonation has begun (LogonUser is Windows-only).</summary>
        static void ConfigureVaultBeyondImpersonation()
        {
            VelraZo.CypressDVAAdapters.CypressDvaAdapterResources adapter = new VelraZo.CypressDVAAdapters.CypressDvaAdapterResources();
            adapter.Connect("DocuVault", "127.0.0.1");
            XmlDocument doc = new XmlDocument();
            doc.Load(_settingsFile);
            // The private static step is invoked by reflection with the adapter, the vault name
            // and the loaded settings document.
            typeof(DVAConfigureSTAThread).GetMethod("ConfigureEachResource", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .Invoke(null, new object[] { adapter, false, "DocuVault", doc });
            adapter.Disconnect();
        }

        /// <summary>
        /// Exports one resource kind into an export folder under the root and returns the text of
        /// the named file. That name must match the file the export writes.
        /// </summary>
        static string Export(Cypress.DVA.DvaExportTypes type, string fileName)
        {
            Cypress.DVA.CypressDVAClass dva = new Cypress.DVA.CypressDVAClass();
            dva.ConnectDB("DocuVault@127.0.0.1");
            string folder = Path.Combine(_root, "export");
            dva.Export((int)type, "", folder);
            return File.ReadAllText(Path.Combine(folder, fileName));
        }

        [Test]
        public void ConfigureDocuVaultImportsTheEightResourceKinds()
        {
            // The credentials are stored so the service has an account to try impersonating.
            STO.LinkedSourceCodeFiles.DVImpersonator.SaveCredentials("dvuser", "secret", "TESTDOM");
            MessageTypeDescriptor mtd = new MessageTypeDescriptor("ConfigureDV");
            mtd["DVName"] = "DocuVault";
            mtd["DVServer"] = "127.0.0.1";
            mtd["FullDMConfigFilePath"] = _settingsFile;
            string reply = ConfigureDVClient.GetConfiguredInstance().ConfigureDocuVault(mtd.Xml);
            // On Unix the reply names the stored domain and account in its impersonation failure.
            // On other platforms the reply is not checked.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                StringAssert.Contains("DV Impersonation failed for TESTDOM\\dvuser", reply);
                // The server's own mediator (used when settings are saved) now passes the failure on.
                StringAssert.Contains("DV Impersonation failed", Assert.Throws<MessageResponseErrorException>(
                    () => new ConfigureDVMediatorServer().ConfigureDV("DocuVault", "127.0.0.1", _settingsFile)).Message);
            }
            // Configures the vault directly, so the export checks below run on every platform.
            ConfigureVaultBeyondImpersonation();
            string roles = Export(Cypress.DVA.DvaExportTypes.Role, "DocuVault_roles.xml");
            StringAssert.Contains("obj_name=\"jdoe\"", roles);
            StringAssert.Contains("account_name=\"dvuser\"", roles); // the service account in the Super Role
            // Each row gives an export kind, its file and a text it must contain. The parameter
            // row checks a multi-line fragment, so the export's line breaks and six-space
            // indentation matter.
            foreach (string[] kind in new[] { new[] { "Recipient", "DocuVault_address_book.xml", "jdoe" }, new[] { "Stock", "DocuVault_stocks.xml", "DM_Letter" },
                new[] { "Format", "DocuVault_formats.xml", "APInvoice" }, new[] { "Imaging", "DocuVault_imaging.xml", "queue" },
                new[] { "Index", "DocuVault_indexes.xml", "TS_AP_VendorName" }, new[] { "DVParam", "DocuVault_dv_params.xml", "<view>\n      <web max_document_hits=\"500\" />\n    </view>\n    <email>" } })
            {
                string export = Export((Cypress.DVA.DvaExportTypes)Enum.Parse(typeof(Cypress.DVA.DvaExportTypes), kind[0]), kind[1]);
                // The kind name is passed as the message so a failure shows which export lacked
                // its text.
                StringAssert.Contains(kind[2], export, kind[0]);
            }

            // An operator marked deleted leaves the roles that stay (DMUser, the document types) too.
            XmlDocument deleted = new XmlDocument();
            deleted.Load(_settingsFile);
            ((XmlElement)deleted.SelectSingleNode("//Operator[@LogonID='jdoe']")).SetAttribute("Delete", "true");
            VelraZo.CypressDVAAdapters.CypressDvaAdapterResources adapter = new VelraZo.CypressDVAAdapters.CypressDvaAdapterResources();
            adapter.Connect("DocuVault", "127.0.0.1");
            // Roles are reconfigured from the edited document with the operator marked deleted;
            // afterwards the roles export no longer lists that account.
            new RoleManager("DocuVault").Configure(adapter, true, deleted);
            adapter.Disconnect();
            StringAssert.DoesNotContain("account_name=\"jdoe\"", Export(Cypress.DVA.DvaExportTypes.Role, "DocuVault_roles.xml"));
        }
        /// <summary>
        /// The message id doubles as TargetId. The extra arguments are flat key-value pairs, so
        /// they must come in an even number or more[i + 1] goes out of range.
        /// </summary>
        static string Synch(string targetId, string key, string value, params string[] more)
        {
            MessageTypeDescriptor mtd = new MessageTypeDescriptor(targetId);
            mtd["TargetId"] = targetId;
            mtd[key] = value;
            // For example, more = {"NewLogonId","x","OldLogonId","y"} sets two keys in two passes.
            for (int i = 0; i < more.Length; i += 2)
                mtd[more[i]] = more[i + 1];
            return SageSecurityIntegratorClient.GetConfiguredInstance().SynchWithSageSecurity(mtd.Xml);
        }

        [Test]
        public void SageSecurityChangesReachTheVaultAndTheSettings()
        {
            STO.LinkedSourceCodeFiles.DVImpersonator.SaveCredentials("dvuser", "secret", "TESTDOM");
            ConfigureVaultBeyondImpersonation();
            XmlDocument settings = new XmlDocument();
            settings.Load(_settingsFile);
            XmlElement flags = (XmlElement)settings.SelectSingleNode("//Settings");
            // Reports one error until the vault-configured and security-upgraded flags are both
            // true in the settings on disk.
            Assert.AreEqual(1, Responses(SageSecurityIntegratorClient.GetConfiguredInstance().IsSageSecurityApplied()).ErrorCount);
            flags.SetAttribute("DocuVaultConfigured", "true");
            flags.SetAttribute("SageSecurityUpgraded", "true");
            settings.Save(_settingsFile);
            Succeeded(SageSecurityIntegratorClient.GetConfiguredInstance().IsSageSecurityApplied());

            // Each change is made in the vault, then DocumentManagement.xml is saved and pushed to the vault
            // through the impersonated configuration; without LogonUser that push fails and the save is rolled back.
            bool logonUser = Environment.OSVersion.Platform != PlatformID.Unix;
            // On platforms with LogonUser each sync has to succeed. On Unix the reply has to carry
            // the impersonation failure, while the vault change made before it remains.
            Action<string> saved = reply => { if (logonUser) Succeeded(reply); else StringAssert.Contains("DV Impersonation failed", reply); };
            VelraZo.CypressDVAAdapters.CypressDvaAdapterRoles roles = new VelraZo.CypressDVAAdapters.CypressDvaAdapterRoles();
            roles.Connect("DocuVault", "127.0.0.1");
            // The vault role name is the prefix plus 7, the id of the role object below, which is
            // the name the assertions look up.
            roles.AddRoleToDV(new VelraZo.CypressDVAAdapters.CypressRole("SageRole_7", VelraZo.CypressDVAAdapters.CypressRoleType.DM_ONLY));
            VelraZo.DMSecurityManager.SageRole approvers = new VelraZo.DMSecurityManager.SageRole("7", "Approvers");
            approvers.Members.Add("101", new VelraZo.DMSecurityManager.SageUser("101", "jane", "jdoe", "TESTDOM", false));
            // The role XML is escaped because it travels as the value of a message key.
            saved(Synch("SecurityRoleUpdated", "SageRole", Sage.Xml.XmlStringEscape.Escape(approvers.ToXml())));
            // Members are listed as domain\logon.
            Assert.IsTrue(roles.GetRolesFromDV()["SageRole_7"].MemberList.Contains("TESTDOM\\jdoe"));
            saved(Synch("SecurityRoleDeleted", "SageRole", Sage.Xml.XmlStringEscape.Escape(approvers.ToXml())));
            // The indexer returns null for a role that is no longer in the vault.
            Assert.IsNull(roles.GetRolesFromDV()["SageRole_7"]);

            saved(Synch("SecurityUserUpdated", "SageId", "101", "NewSageUserName", "jane", "OldSageUserName", "jane",
                "NewLogonId", "jdoe2", "OldLogonId", "jdoe", "NewDomain", "TESTDOM", "OldDomain", "TESTDOM"));
            StringAssert.Contains("account_name=\"jdoe2\"", Export(Cypress.DVA.DvaExportTypes.Recipient, "DocuVault_address_book.xml"));
            Assert.IsNotNull(roles.GetRolesFromDV()["jdoe2"]);
            settings.Load(_settingsFile);
            // The settings show the new logon only where the push to the vault succeeds. On Unix
            // the save is rolled back and the old logon stays.
            Assert.IsNotNull(settings.SelectSingleNode(logonUser ? "//Operator[@LogonID='jdoe2']" : "//Operator[@LogonID='jdoe']"));

            saved(Synch("SecurityUserDeleted", "SageId", "101", "NewSageUserName", "jane", "NewLogonId", "jdoe2", "NewDomain", "TESTDOM"));
            StringAssert.DoesNotContain("jdoe2", Export(Cypress.DVA.DvaExportTypes.Recipient, "DocuVault_address_book.xml"));
            // Deleting the user removes both its address-book entry and its own role.
            Assert.IsNull(roles.GetRolesFromDV()["jdoe2"]);
            roles.Disconnect();
        }
        /// <summary>
        /// Runs one update operation the way the server does once impersonation has begun: with a
        /// new impersonator, the given adapter, a reader over the message and the server mediator.
        /// The extra arguments are key-value pairs, as in Synch.
        /// </summary>
        static string Update(IDVAUpdate operation, VelraZo.DMBusiness.CypressDvaAdapterDocuments adapter, string arg, params string[] keysAndValues)
        {
            MessageTypeDescriptor mtd = new MessageTypeDescriptor("DVUpdate");
            for (int i = 0; i < keysAndValues.Length; i += 2)
                mtd[keysAndValues[i]] = keysAndValues[i + 1];
            using (STO.LinkedSourceCodeFiles.DVImpersonator impersonator = new STO.LinkedSourceCodeFiles.DVImpersonator())
                return operation.DoUpdate(impersonator, adapter, new MessageTypeDescriptorReader(mtd.Xml), arg,
                    VelraZo.DMBusiness.ConfigurationMediatorLight.Instance(new ConfigureDVMediatorServer()));
        }

        [Test]
        public void SendFileToDVOfAnUnknownDocumentTypeFailsAndStoresNothing()
        {
            ConfigureVaultBeyondImpersonation();
            // The documents store of the vault lies under the data root.
            string file = Path.Combine(_root, "unknown type.txt"), documents = Path.Combine(_root, "Cypress", "DocuVault", "documents.xml");
            File.WriteAllText(file, "invoice");
            VelraZo.DMBusiness.CypressDvaAdapterDocuments adapter = new VelraZo.DMBusiness.CypressDvaAdapterDocuments();
            adapter.Connect("DocuVault", "127.0.0.1");
            string reply = Update(new DVASendFileToDV(), adapter, "<Indexes><Index Name='CP_DM_TYPE' Value='NoSuchType' /><Index Name='TS_AP_Vendor' Value='ACME' /></Indexes>",
                "FileName", Sage.Xml.XmlStringEscape.Escape(file), "Creator", "jane", "RetentionPeriod", "-1", "FileSharedInDV", "false");
            adapter.Disconnect();
            Assert.AreEqual(1, Responses(reply).ErrorCount);
            // Passes if the store does not exist or does not mention the file, so nothing was
            // stored for the unknown type.
            Assert.IsFalse(File.Exists(documents) && File.ReadAllText(documents).Contains("unknown type.txt"));
        }

        [Test]
        public void UpdateDocuVaultMethodsChangeTheVault()
        {
            STO.LinkedSourceCodeFiles.DVImpersonator.SaveCredentials("dvuser", "secret", "TESTDOM");
            ConfigureVaultBeyondImpersonation();
            // The ampersand in the file name checks that the title is stored XML-escaped.
            string file = Path.Combine(_root, "inv & co.txt"), documents = Path.Combine(_root, "Cypress", "DocuVault", "documents.xml");
            File.WriteAllText(file, "invoice");
            string indexes = "<Indexes><Index Name='CP_DM_TYPE' Value='APInvoice' /><Index Name='TS_AP_Vendor' Value='ACME' /><Index Name='TS_DM_InvoiceNumber' Value='INV-1' /><Index Name='TS_DM_Linked' Value='1' /><Index Name='TS_DM_DataFolderId' Value='F1' /></Indexes>";
            MessageTypeDescriptor mtd = new MessageTypeDescriptor("DVUpdate");
            mtd["MethodName"] = "SendFileToDV";
            using (DVUpdaterClient updater = DVUpdaterClient.GetConfiguredInstance())
            {
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                    StringAssert.Contains("DV Impersonation failed for TESTDOM\\dvuser", updater.UpdateDocuVault(mtd.Xml, indexes));
                // A descriptor with no method name and an empty argument is rejected on every
                // platform, before any impersonation.
                StringAssert.Contains("Invalid input parameter.", updater.UpdateDocuVault(new MessageTypeDescriptor("DVUpdate").Xml, ""));
            }

            // What DVAUpdateSTAThread runs once the impersonation has begun.
            VelraZo.DMBusiness.CypressDvaAdapterDocuments adapter = new VelraZo.DMBusiness.CypressDvaAdapterDocuments();
            adapter.Connect("DocuVault", "127.0.0.1");
            Succeeded(Update(new DVASendFileToDV(), adapter, indexes, "FileName", Sage.Xml.XmlStringEscape.Escape(file), "Creator", "jane", "RetentionPeriod", "-1", "FileSharedInDV", "false"));
            string vault = File.ReadAllText(documents);
            // The stored document carries the type description, the RCV received stamp and a stamp
            // of type 0.
            StringAssert.Contains("title=\"inv &amp; co.txt\"", vault);
            StringAssert.Contains(">AP invoice<", vault);
            StringAssert.Contains(">RCV<", vault);
            StringAssert.Contains("<stamp type=\"0\"", vault);
            // The document id, as escaped XML, is passed to the operations that address one
            // document.
            string docId = Sage.Xml.XmlStringEscape.Escape(new CypressDocId(1, CypressDocType.Document).ToXml());
            // Querying by type description returns a reply that has to contain the id 1.
            StringAssert.Contains("1", Update(new DVAQuery(), adapter, DMXmlQueryExprHelper.DocType("AP invoice")));

            Succeeded(Update(new DVASetSecurity(), adapter, null, "CypressDocId", docId, "CypressSecurity", "<security><role obj_name='DMUser' docuvault='DocuVault' permission='0003' /></security>"));
            StringAssert.Contains("DMUser", Update(new DVAGetSecurity(), adapter, null, "CypressDocId", docId));
            // The inbox name is sent escaped. Routing with recipient index updates stores the
            // recipient's display name in the document.
            Succeeded(Update(new DVARouteDocument(), adapter, null, "CypressDocId", "1", "RecipientId", "101", "InboxName", "&lt;Default&gt;", "UpdateRecipIdx", "true"));
            StringAssert.Contains(">Jane Doe<", File.ReadAllText(documents));

            Succeeded(Update(new DVASetWorkflowIndexes(), adapter, "<Indexes><Index Name='TS_DM_RecipientNeedToRespond' Value='Jane Doe' /><Index Name='TS_DM_RouteStatus' Value='Done' /></Indexes>",
                "CypressDocId", "1", "RecipientNeedToRespond", "true"));
            StringAssert.Contains(">Done<", File.ReadAllText(documents));
            // The route status is stored, but the need-to-respond index is not stored under its
            // own name.
            StringAssert.DoesNotContain("\"TS_DM_RecipientNeedToRespond\"", File.ReadAllText(documents));
            string linked = Update(new DVAGetInvoicesLinkedWithDM(), adapter, "<MsgQItems><MsgQItem MsgQItemName='q1' Vendor='ACME' Invoice='INV-1' DataFolderID='F1' />"
                + "<MsgQItem MsgQItemName='q2' Vendor='ACME' Invoice='INV-2' DataFolderID='F1' /></MsgQItems>");
            // Only the item whose vendor, invoice and data folder all match the stored document
            // comes back, and INV-2 does not.
            StringAssert.Contains(">q1<", linked);
            StringAssert.DoesNotContain(">q2<", linked);

            System.Data.DataSet invoice = new System.Data.DataSet("Invoices");
            invoice.Tables.Add("Invoice").Columns.Add("VendorName");
            invoice.Tables[0].Columns.Add("Linked", typeof(double));
            invoice.Tables[0].Rows.Add("Acme Supply Co", 1.0);
            // The table and column names match the mapping of the type appended in setup, so the
            // vendor name from the data set is written into the document.
            Succeeded(Update(new DVAUpdateDoc(), adapter, invoice.GetXml(), "Vendor", "ACME", "Invoice", "INV-1", "InvoiceDataSetSchema", Sage.Xml.XmlStringEscape.Escape(invoice.GetXmlSchema())));
            StringAssert.Contains(">Acme Supply Co<", File.ReadAllText(documents));

            // Moving to history ends the impersonation to log, then begins it again (LogonUser, Windows-only).
            TestDelegate toHistory = () => Update(new DVAUnlinkDoc(), adapter, null, "MethodName", "MoveToHistory", "Vendor", "ACME", "Invoice", "INV-1", "Operator", "jdoe", "UserID", "jane");
            // On Unix any exception is accepted. The History check that follows runs on every
            // platform, so the move happens before impersonation is begun again.
            if (Environment.OSVersion.Platform == PlatformID.Unix) Assert.Catch(toHistory); else toHistory();
            StringAssert.Contains(">History<", File.ReadAllText(documents));
            // Renaming the type changes it on the stored document too.
            Succeeded(Update(new DVARenameDocType(), adapter, null, "OldDocType", "History", "NewDocType", "Archive"));
            StringAssert.Contains(">Archive<", File.ReadAllText(documents));

            Cypress.DVA.CypressDVAClass dva = new Cypress.DVA.CypressDVAClass();
            dva.ConnectDB("DocuVault@127.0.0.1");
            // The batch is captured into the Default queue, and its id has to appear in the batch
            // list for that queue.
            int batch = dva.CaptureBatch(Path.Combine(_server, "Settings", "Default", "DMStocks.xml"), "Default", "jane");
            StringAssert.Contains(batch.ToString(CultureInfo.InvariantCulture), Update(new DVAGetBatchList(), adapter, null, "QueueName", "Default"));
            adapter.Disconnect();
        }
    }
}
