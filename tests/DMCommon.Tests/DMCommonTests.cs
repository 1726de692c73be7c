/*
 * Tests the common document-management layer: locators, query text helpers, XML-backed
 * collections, string compression, the security factory and WCF client configuration. One-time
 * setup builds a temp data root holding the client catalog, the server query and settings folders,
 * and an RTS routing catalog; teardown clears the variable and deletes the tree. AllowAllSecurity
 * is the type the security factory is asked to build, and PingService answers the ping contract
 * for the availability check. Tests that change the thread culture or the keyed-value settings put
 * them back in finally blocks.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using System.Xml;
using NUnit.Framework;
using Sage.Configuration;
using VelraZo.DMCommon;

namespace DMCommon.Tests
{
    /// <summary>A custom security check created by DMSecurityFactory from its type configuration.</summary>
    public class AllowAllSecurity : IDMSecurity
    {
        /// <summary>
        /// Always returns true, so the factory test can tell that it built this type.
        /// </summary>
        public bool CheckSecurity() { return true; }
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class PingService : IDocuVaultPing
    {
        /// <summary>
        /// Both answer true, so DocuVaultAvailable sees a running service.
        /// </summary>
        public bool IsCypressServiceRunning() { return true; }
        public bool CanImpersonateDVUser() { return true; }
    }

    public class DMCommonTests
    {
        string _root, _version, _client, _server;

        [OneTimeSetUp]
        public void MakeDataRoot()
        {
            _root = Path.Combine(Path.GetTempPath(), "dmcommon-" + Guid.NewGuid().ToString("N"));
            // Set before VersionLocator is built, so the version folder falls under the new root.
            Environment.SetEnvironmentVariable(LibraryManager.DataRootVariable, _root);
            _version = new VersionLocator().FolderPath;
            _client = Path.Combine(_version, "DMClient");
            _server = Path.Combine(_version, "DMServer");
            Directory.CreateDirectory(_client);
            foreach (string sub in new[] { "Queries/System", "Queries/User", "Settings/Default" })
                Directory.CreateDirectory(Path.Combine(_server, sub));
            string bin = TestContext.CurrentContext.TestDirectory;
            File.Copy(Path.Combine(bin, "DMClient", "DMClientCatalog.xml"), Path.Combine(_client, "DMClientCatalog.xml"));
            // The folder comes from the locator's own path; the catalog starts with an empty
            // ServerName, which demo mode later fills in.
            Directory.CreateDirectory(Path.GetDirectoryName(LocatorCommon.GetFullPathToRTSCatalog()));
            File.WriteAllText(LocatorCommon.GetFullPathToRTSCatalog(), "<RoutingCatalog ServerName=\"\" />");
        }

        [OneTimeTearDown]
        public void DropDataRoot()
        {
            Environment.SetEnvironmentVariable(LibraryManager.DataRootVariable, null);
            Directory.Delete(_root, true);
        }

        static string ServerNameIn(string catalog)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(catalog);
            // GetAttribute returns an empty string when ServerName is absent.
            return doc.DocumentElement.GetAttribute("ServerName");
        }

        [Test]
        public void LocatorsReadDMServerNameWithDemoModeOffAndOn()
        {
            // The file names localhost, yet the assertions expect this machine's name, so
            // localhost is replaced when the locator reads the file.
            File.WriteAllText(Path.Combine(_client, "DMServerName.xml"), "<DMServer ServerName='localhost' Docuvault='Vault1' LeaseInterval='30' />");
            Assert.IsFalse(ClientLocator.IsDemoMode);
            Assert.AreEqual(Environment.MachineName, ClientLocator.ServerName);
            Assert.AreEqual("Vault1@" + Environment.MachineName, ClientLocator.CypressConnectionString);
            // A LeaseInterval of 30 in the file reads back as 30000, and 3 later reads back as
            // 3000: the value is multiplied by 1000.
            Assert.AreEqual(30000, ClientLocator.LeaseInterval);
            Assert.AreEqual(Environment.MachineName, ServerNameIn(Path.Combine(_client, "DMClientCatalog.xml")));
            // The full path is trimmed of a trailing slash so that it compares equal to the joined
            // path.
            Assert.AreEqual(Path.Combine(_client, "Temp"), Path.GetFullPath(ClientLocator.ClientTempFolderPath).TrimEnd('/'));
            Assert.AreEqual("Vault1", Locator.DocuVaultName);
            Assert.IsTrue(Locator.IsClientValid());
            Assert.IsTrue(ServerLocator.IsValid);
            Assert.AreEqual(Path.GetFullPath(Path.Combine(_server, "Settings", "DocumentManagement.xml")),
                Path.GetFullPath(ServerLocator.BuildLocalFilePath("Settings", "DocumentManagement.xml")));
            // A known folder such as Settings builds a path, while Reports is rejected with
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => ServerLocator.BuildLocalFolderPath("Reports"));

            // Demo mode on (as 026 writes it): the client board then uses the RTS catalog.
            File.WriteAllText(Path.Combine(_client, "DMServerName.xml"), "<DMServer ServerName='DMSRV' Docuvault='Vault1' DemoMode='true' LeaseInterval='3' />");
            // Running the static constructor again makes ClientLocator reread the changed file;
            // without it, the values read earlier would stay.
            typeof(ClientLocator).TypeInitializer.Invoke(null, null);
            Assert.IsTrue(ClientLocator.IsDemoMode);
            Assert.AreEqual(3000, ClientLocator.LeaseInterval);
            // In demo mode the file's server name is written to the RTS catalog, while the client
            // catalog keeps this machine's name.
            Assert.AreEqual("DMSRV", ServerNameIn(LocatorCommon.GetFullPathToRTSCatalog()));
            Assert.AreEqual(Environment.MachineName, ServerNameIn(Path.Combine(_client, "DMClientCatalog.xml")));
        }

        [Test]
        public void QueryTextAndDataTypes()
        {
            StringAssert.Contains("ComparisonIndex=\"TS_DM_DocID\" ComparisonOperator=\"Is\" ComparisonValue=\"D1\"", DMXmlQueryExprHelper.DocId("D1"));
            Assert.IsTrue(DMXmlQueryExprHelper.IsQryExprAllDocs(DMXmlQueryExprHelper.AllDocs()));
            // Embedded quotes are doubled inside the quoted value, so Say "hi" becomes "Say
            // ""hi""".
            Assert.AreEqual("[CP_DM_TYPE]=\"Say \"\"hi\"\"\"", CypressQueryExprHelper.DocType("Say \"hi\""));

            DMIndexesCollection idxs = new DMIndexesCollection();
            // Values with &, < and > and a second value under the same name check that escaping
            // and repeats survive ToXml and parsing.
            idxs.Add("Vendor", "A&B <Co>");
            idxs.Add("Vendor", "C");
            DMIndexesCollection back = new DMIndexesCollection(idxs.ToXml());
            Assert.IsTrue(idxs.IndexesAreEqual(back));

            // The id 42 and its Batch type must both survive the XML round trip.
            DMQueryResultsCollection results = new DMQueryResultsCollection(new CypressDocId(42, CypressDocType.Batch));
            CypressDocId id = new DMQueryResultsCollection(results.ToXml())[0];
            Assert.AreEqual(42, id.Id);
            Assert.AreEqual(CypressDocType.Batch, id.Type);

            CypressRoleNameCollection roles = new CypressRoleNameCollection { "Clerks", "A&P \"Managers\"" };
            CollectionAssert.AreEqual(roles, new CypressRoleNameCollection(roles.ToXml()));

            CypressIndexCommon.ValidateIndexName("Invoice Number");
            // Two spaces in a row are rejected.
            Assert.Throws<ArgumentException>(() => CypressIndexCommon.ValidateIndexName("Invoice  Number"));
            // Each illegal character is replaced by the given text, so # becomes _.
            Assert.AreEqual("Inv_No", CypressIndexCommon.StripIllegalIndexNameChars("Inv#No", "_"));
            Assert.IsFalse(CypressRecipientCommon.IsRecipientNameValid(new string('x', 500)));

            // A non-ASCII character and a long run of one letter must come back unchanged from
            // Compress and Decompress.
            string text = "<Settings Name='Zoë'>" + new string('a', 1000) + "</Settings>";
            Assert.AreEqual(text, StringCompressor.Decompress(StringCompressor.Compress(text)));

            // The factory builds the type named by the Assembly and Type attributes of the
            // TypeInstance element.
            IDMSecurity security = DMSecurityFactory.CreateSecurityObject(
                "<TypeInstance TypeLookup='CustomSecurityCheck' Assembly='DMCommon.Tests' Type='DMCommon.Tests.AllowAllSecurity' />");
            Assert.IsTrue(security.CheckSecurity());
        }

        [Test]
        public void AFailedFirstConditionFailsTheJoinedConditions()
        {
            QueryExpressionResultsCollection results = new QueryExpressionResultsCollection();
            // The first result is false with no join and the second is true with And, so the
            // joined outcome must be false.
            results.Add(new SingleExpressionResult(false, JoinOperators.None));
            results.Add(new SingleExpressionResult(true, JoinOperators.And));
            Assert.IsFalse(results.AllConditionsSucceed());
        }

        [Test]
        public void DoublesRoundTripInAnyCulture()
        {
            CultureInfo old = Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as its decimal separator. ToXml must still write 1234.5 with a
            // dot, while GetSingleValue returns 1234,5 in the current culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                DMIndexesCollection idxs = new DMIndexesCollection();
                idxs.Add("Amount", 1234.5);
                StringAssert.Contains("val=\"1234.5\"", idxs.ToXml());
                Assert.AreEqual("1234,5", new DMIndexesCollection(idxs.ToXml()).GetSingleValue("Amount"));
            }
            finally
            {
                // Put back even when an assertion fails, so later tests run in the original
                // culture.
                Thread.CurrentThread.CurrentCulture = old;
            }
        }

        [Test]
        public void CompressedTextKeepsCharactersAboveLatin1()
        {
            // Ω and € lie outside Latin-1, and the round trip must keep both of them.
            string text = "<Settings Company='Ωmega €'/>";
            Assert.AreEqual(text, StringCompressor.Decompress(StringCompressor.Compress(text)));
        }

        static int FreePort()
        {
            // Port 0 lets the OS choose a free port; only the number is kept once the listener
            // stops.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Test]
        public void ClientsTakeBindingAndAddressFromTheSetting()
        {
            IKeyedValues settings = DataRegistry.OpenKeyedValueSet(DataScope.LocalMachine, "DocumentManagement", "DVServices");
            int port = FreePort();
            // Both keys are written before any client is built, and the finally block removes them
            // again.
            settings.SetValue("Server", "Port", port.ToString(CultureInfo.InvariantCulture));
            settings.SetValue("Endpoints", "IRefCount", "net.tcp://127.0.0.1:" + port + "/DocuVaultServices/RefCount");
            try
            {
                RefCountClient refCount = RefCountClient.GetConfiguredInstance();
                // The IRefCount setting is used as written, and its net.tcp scheme yields a
                // NetTcpBinding.
                Assert.AreEqual("net.tcp://127.0.0.1:" + port + "/DocuVaultServices/RefCount", refCount.Endpoint.Address.Uri.ToString());
                Assert.IsInstanceOf<NetTcpBinding>(refCount.Endpoint.Binding);
                Uri pingUri = DocuVaultPingClient.GetConfiguredInstance().Endpoint.Address.Uri;
                // With no ping endpoint set, the address is an http URL built from the Server Port
                // value.
                Assert.AreEqual("http://127.0.0.1:" + port + "/DocuVaultServices/DocuVaultPing.svc", pingUri.ToString());
                using (ServiceHost host = new ServiceHost(new PingService()))
                {
                    // CreateBinding picks the binding from the URI, so the host matches what the
                    // ping client uses.
                    host.AddServiceEndpoint(typeof(IDocuVaultPing), DVClientConfiguration.CreateBinding(pingUri), pingUri);
                    host.Open();
                    bool cypressRunning = false;
                    // Returns true, and sets cypressRunning from the ping service's answer.
                    Assert.IsTrue(RemoteAvailabilityHelper.DocuVaultAvailable(ref cypressRunning));
                    Assert.IsTrue(cypressRunning);
                }
            }
            finally
            {
                settings.RemoveKey("Server", "Port");
                settings.RemoveKey("Endpoints", "IRefCount");
            }
        }
    }
}
