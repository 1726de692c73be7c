/*
 * Integration tests that stage a complete client and server folder layout under a fresh temporary
 * data root, host SettingsServer on a loopback WCF endpoint for settings reads, and then check the
 * service extensions end to end. Most tests put ContextXml naming a ServiceID, and sometimes
 * Parameters or an Index, into a ServiceManager's state, then read the answer back as a boolean,
 * string or object. The rest build query providers from accounting records through DMQueryLauncher
 * and compare the filter expressions those providers produce. Install must run before any test,
 * because the data root variable, the registry values and the host are shared by every test in the
 * fixture, which is also marked not to run in parallel.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.Xml;
using NUnit.Framework;
using Sage.Configuration;
using Sage.Data.CRE;
using Sage.Messaging;
using VelraZo.DMBusiness;
using VelraZo.DMCommon;
using VelraZo.DMData;
using VelraZo.DMInterfaces;
using VelraZo.DMQuery;
using VelraZo.DMQueryProviders;
using VelraZo.DMServiceExtensions;
using VelraZo.DMServiceManager;

namespace DMServiceExtensions.Tests
{
    /// <summary>The settings side of 006 as the client reads it: the DMServer files through 043's LocalXmlPersist.</summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class SettingsServer : IXmlPersistService
    {
        /// <summary>
        /// Serves a settings read: the category comes from the message type descriptor and the file
        /// name from the call. The local lookup's existence flag, its last write time as a tick
        /// count and its XML text go back as typed return parameters of a success response.
        /// </summary>
        public string GetXmlFileInfo(string mtd, string filename)
        {
            IXmlFileInfo info = new LocalXmlPersist().GetXmlFileInfo(new XmlFileSpec(new MessageTypeDescriptorReader(mtd)["Category"], filename));
            SuccessResponse response = new SuccessResponse("GetXmlFileInfo");
            response.ReturnParams.Add(new ReturnParam("Exists", info.Exists ? "true" : "false", "xsd:boolean"));
            response.ReturnParams.Add(new ReturnParam("LastWriteTime", info.LastWriteTime.Ticks.ToString(), "xsd:datetime"));
            response.ReturnParams.Add(new ReturnParam("Xml", info.Xml, "xsd:string"));
            return response.Xml;
        }

        /// <summary>
        /// Only reads are served; the other contract members throw NotSupportedException, so any
        /// client path that saves, deletes or asks a write time through this host fails the test.
        /// </summary>
        public string Save(string mtd, string xml) { throw new NotSupportedException(); }
        public string Delete(string mtd, string filename) { throw new NotSupportedException(); }
        public DateTime LastWrite(string category, string filename) { throw new NotSupportedException(); }
    }

    [TestFixture, NonParallelizable]
    public class DMServiceExtensionsTests
    {
        private static readonly string Here = TestContext.CurrentContext.TestDirectory;
        /// <summary>
        /// Fresh per run through a GUID, so leftovers of an earlier run cannot collide; teardown
        /// deletes it whole.
        /// </summary>
        private string _root;
        private ServiceHost _host;

        /// <summary>
        /// Copies only the files directly inside from, not its subfolders, and overwrites
        /// same-named files; the target is created first because File.Copy does not create folders.
        /// </summary>
        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
        }

        [OneTimeSetUp]
        public void Install()
        {
            _root = Path.Combine(Path.GetTempPath(), "DMServiceExtensionsTests_" + Guid.NewGuid().ToString("N"));
            // The data root is redirected before any locator or library path below is read.
            Environment.SetEnvironmentVariable(LibraryManager.DataRootVariable, _root);
            string version = new VersionLocator().FolderPath, server = Path.Combine(version, "DMServer");
            Copy(Path.Combine(Here, "DMClient"), Path.Combine(version, "DMClient"));
            // Copy is flat, so the provider definition subfolder needs its own call.
            Copy(Path.Combine(Here, "DMClient", "QueryProvider", "Timberline"), Path.Combine(version, "DMClient", "QueryProvider", "Timberline"));
            Copy(Path.Combine(Here, "Settings"), Path.Combine(server, "Settings"));
            Copy(Path.Combine(Here, "Data", "System"), Path.Combine(_root, "System"));
            Copy(Path.Combine(Here, "DbCommands"), Path.Combine(LibraryManager.SharedConfigLocation, "DbCommands"));
            Directory.CreateDirectory(LibraryManager.SharedLibrariesLocation);
            // The stored procedure assemblies are the ones already loaded for AccountingSP and
            // SystemSP, placed in the shared libraries folder under fixed file names.
            File.Copy(typeof(AccountingSP).Assembly.Location, Path.Combine(LibraryManager.SharedLibrariesLocation, "DM.StoredProcedures.Accounting.dll"), true);
            File.Copy(typeof(SystemSP).Assembly.Location, Path.Combine(LibraryManager.SharedLibrariesLocation, "DM.StoredProcedures.System.dll"), true);
            // Reads both locator properties now, while the data root points at the temporary
            // folder; KeepAlive only gives the concatenated value a use.
            GC.KeepAlive(ServerLocator.ServerSettingsFolderPath + ClientLocator.DocuVaultName);

            // Listening on port 0 makes the system assign a free loopback port. The listener is
            // stopped at once so the port is free again, and the port is recorded as the Server
            // Port value of the DVServices set before the binding is built.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            DataRegistry.OpenKeyedValueSet(DataScope.LocalMachine, "DocumentManagement", "DVServices").SetValue("Server", "Port", port.ToString());
            // Responses are sent as plain XML text while the fixture runs.
            Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Software\Timberline\General").SetValue("CompressDMXml", "false");
            System.ServiceModel.Channels.Binding binding = null;
            EndpointAddress address = null;
            // GetBinding fills both references for the named contract, so the host listens on the
            // same binding and address the client side is given.
            DVClientConfiguration.GetBinding("IXmlPersistService", ref binding, ref address);
            // Passing a ready instance to ServiceHost requires the single instance mode declared
            // on SettingsServer; WCF refuses other modes when the host opens.
            _host = new ServiceHost(new SettingsServer());
            _host.AddServiceEndpoint(typeof(IXmlPersistService), binding, address.Uri);
            _host.Open();
        }

        [OneTimeTearDown]
        public void Remove()
        {
            _host.Close();
            // The false argument makes deleting an absent value a no-op rather than an exception.
            Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Software\Timberline\General").DeleteValue("CompressDMXml", false);
            Directory.Delete(_root, true);
        }

        [Test]
        public void AppExistsIsAnsweredByTheInstalledAppsTargetOfTheShippedCatalog()
        {
            // The test expects AppExists to be answered from the folders under the accounting
            // install folder: JC gets a folder and PM never does.
            Directory.CreateDirectory(Path.Combine(Paths.Accounting.InstallFolder, "JC"));
            using (ServiceManager manager = new ServiceManager())
            {
                // ContextXml wraps one element named for the question, here Active; its ServiceID
                // picks the catalog service and its Params text is handed to that service.
                manager.ServiceState["ContextXml"] = "<Index><Active ServiceID=\"AppExists\"><Params>JC</Params></Active></Index>";
                Assert.IsTrue(manager.GetBooleanResponse());
                manager.ServiceState["ContextXml"] = "<Index><Active ServiceID=\"AppExists\"><Params>PM</Params></Active></Index>";
                Assert.IsFalse(manager.GetBooleanResponse());
            }
        }

        [Test]
        public void CustomDescriptionsComeFromTheFormattingServiceTheConnectionEventBuilt()
        {
            string company = Path.Combine(_root, "Company");
            Copy(Path.Combine(Here, "Data", "Company"), company);
            // The accounting connection points at the copied company folder, with an empty user id
            // and password.
            CurrentConnectionInfo.SetAccountingInfo(new CREPervasiveConnectionInfo { Database = company, UserId = "", EncryptedPassword = "" });
            using (ServiceManager manager = new ServiceManager())
            {
                // Sent before any question, because the descriptions and lists asked below come
                // from the formatting service this event builds from the connection set above.
                manager.SendServiceEvent(ServiceEvents.UpdatedAccountingConnection);
                manager.ServiceState["ContextXml"] = "<Index><Description ServiceID=\"TS_CustomDesc\"><Params>{9.4} {40:P}</Params></Description></Index>";
                Assert.AreEqual("Department Statuses", manager.GetStringResponse());
                manager.ServiceState["ContextXml"] = "<Index><List ServiceID=\"TS_CustomList\"><Params>{40}</Params></List></Index>";
                // A Description question is read as a string, and a List question as the
                // StringCollection the service returns.
                CollectionAssert.AreEqual(new[] { "Open", "Closed" }, (StringCollection)manager.GetObjectResponse());
            }
        }

        [Test]
        public void JobListRunsTheAccountingProcedureOverTheDataFolder()
        {
            Directory.CreateDirectory(Path.Combine(Paths.Accounting.InstallFolder, "JC"));
            CurrentConnectionInfo.SetAccountingInfo(new CREPervasiveConnectionInfo { Database = Path.Combine(Here, "Data", "Accounting") });
            using (ServiceManager manager = new ServiceManager())
            {
                manager.ServiceState["Index"] = new VelraZo.DMIndex.Index("TS_JC_Job");
                manager.ServiceState["ContextXml"] = "<Index><List ServiceID=\"JobList\"><Params/></List></Index>";
                DataTable jobs = (DataTable)manager.GetObjectResponse();
                // Select with no filter returns every row in table order, so exactly these two job
                // numbers must come back, in this order.
                CollectionAssert.AreEqual(new[] { "03-001", "03-002" }, Array.ConvertAll(jobs.Select(), r => r["JOB"]));
                // the cost codes of the job's extra (the company tracks extras), else the standard ones
                DMIndexesCollection parameters = new DMIndexesCollection();
                parameters.Add("TS_JC_Job", "03-001");
                parameters.Add("TS_JC_Extra", "1");
                // Parameters carries the values of other indexes, here a job and its extra, that
                // narrow the cost code list.
                manager.ServiceState["Parameters"] = parameters;
                manager.ServiceState["ContextXml"] = "<Index><List ServiceID=\"JCCostCodeList\"><Params/></List></Index>";
                CollectionAssert.AreEqual(new[] { "01-100", "02-200" }, Array.ConvertAll(((DataTable)manager.GetObjectResponse()).Select(), r => r["COST_CODE"]));
                // The collection is changed without being stored in the state again; the test
                // expects the next call to see the unknown job and answer with three rows.
                parameters["TS_JC_Job"] = "99-999";
                Assert.AreEqual(3, ((DataTable)manager.GetObjectResponse()).Rows.Count);
                // Cleared so the job and extra do not reach the JobList call below.
                manager.ServiceState["Parameters"] = null;
                // the list's Active gate: no PM application, no list
                manager.ServiceState["ContextXml"] = "<Index><List ServiceID=\"JobList\"><Params><Active Type=\"AppExists\">PM</Active></Params></List></Index>";
                // A failed Active gate yields null rather than an empty table.
                Assert.IsNull(manager.GetObjectResponse());
            }
        }

        [Test]
        public void InvoiceProviderBuildsItsQueryFromTheOpenRecord()
        {
            string folder = Path.Combine(Here, "Data", "Accounting");
            DocumentManager dm = DocumentManager.Make(folder, "", "");
            APInvoiceQueryProvider provider = new APInvoiceQueryProvider(folder, "", "", 3, 1, dm);
            // The type pair is bracketed: the vault's filter binds AND tighter than OR.
            Assert.AreEqual("([CP_DM_TYPE] = \"Invoice\" OR [CP_DM_TYPE] = \"AP Invoice\") AND [TS_DM_InvoiceNumber] = \"123\" AND [TS_AP_Vendor] = \"1000\"",
                            provider.BuildQuery().ToCypressExpression(false));
        }
            /// <summary>
            /// Finds the file number of abbr in XIO_FILES, where a row matches when its APP_ABBR
            /// and FILE_TYPE joined read abbr, for example APM. A later match replaces an earlier
            /// one, and no match leaves file 0. It then initializes a launcher on that file and
            /// record, asserts that it allows a query, and gets the provider from the launcher's
            /// non-public GetQueryProviderInstance.
            /// </summary>
            private static QueryProviderBase LaunchersProvider(string folder, string abbr, short record)
        {
            short file = 0;
            foreach (DataRow entry in new FileDataBridge(folder).ReadTable("XIO_FILES").Rows)
                if ((string)entry["APP_ABBR"] + entry["FILE_TYPE"] == abbr) file = Convert.ToInt16(entry["FILE_NUM"]);
            DMQueryLauncher launcher = new DMQueryLauncher();
            launcher.Initialize(folder, file, record, "", "");
            // The message, for example PJD3, names the abbreviation and record that failed.
            Assert.IsTrue(launcher.AllowQuery(), abbr + record);
            // what LaunchQuery does past the service check (ServiceController, not in Mono)
            DocumentManager dm = DocumentManager.Make(folder, "", "");
            // Found by name through reflection: if the method is renamed or its parameters change,
            // GetMethod returns null and this line throws NullReferenceException.
            return (QueryProviderBase)typeof(DMQueryLauncher).GetMethod("GetQueryProviderInstance", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(launcher, new object[] { dm });
        }

        [Test]
        public void EveryShippedProviderBuildsItsQueryFromARecordOfTheCompany()
        {
            string folder = Path.Combine(Here, "Data", "Accounting");
            int providers = 0;
            foreach (string file in Directory.GetFiles(Path.Combine(Here, "DMClient", "QueryProvider", "Timberline")))
            {
                // A definition file named APMQueryProvider.xml yields the abbreviation APM.
                string abbr = Path.GetFileName(file).Replace("QueryProvider.xml", "");
                XmlDocument definitions = new XmlDocument();
                definitions.Load(file);
                foreach (XmlElement definition in definitions.SelectNodes("/QueryProviderDefinitions/QueryProvider"))
                {
                    // Each QueryProvider element's XioRecordNum is the record of that file the
                    // provider is built from.
                    string expression = LaunchersProvider(folder, abbr, short.Parse(definition.GetAttribute("XioRecordNum"))).BuildQuery().ToCypressExpression(false);
                    // An empty quoted value means some field of the query was not filled from the
                    // record; the definition's Type labels the failure.
                    StringAssert.DoesNotContain("\"\"", expression, definition.GetAttribute("Type"));
                    providers++;
                }
            }
            // This is the total over every definition file, so adding or removing a shipped
            // definition must change the count.
            Assert.AreEqual(28, providers);
            // the PJ job id of the record becomes the job number through spPJJobNum
            Assert.AreEqual("[CP_DM_TYPE] = \"Drawing\" AND [TS_DM_DrawingNumber] = \"A-101\" AND [TS_JC_Job] = \"03-001\"",
                            LaunchersProvider(folder, "PJD", 3).BuildQuery().ToCypressExpression(false));
        }

        [Test]
        public void ChangeProvidersLookUpTheJobNumberOfTheRecordsJobId()
        {
            Assert.AreEqual("[CP_DM_TYPE] = \"Change Request\" AND [TS_DM_ChangeRequestNumber] = \"CR-2\" AND [TS_JC_Job] = \"03-001\"",
                            LaunchersProvider(Path.Combine(Here, "Data", "Accounting"), "PJD", 18).BuildQuery().ToCypressExpression(false));
            Assert.AreEqual("[CP_DM_TYPE] = \"Change Order\" AND [TS_DM_ChangeOrderNumber] = \"CO-3\" AND [TS_JC_Job] = \"03-001\"",
                            LaunchersProvider(Path.Combine(Here, "Data", "Accounting"), "PJD", 22).BuildQuery().ToCypressExpression(false));
        }

        [Test]
        public void LauncherInitializedAgainTakesTheNewFileAndRecord()
        {
            string folder = Path.Combine(Here, "Data", "Accounting");
            DMQueryLauncher launcher = new DMQueryLauncher();
            // The launcher is initialized twice; the provider type shows that the second file and
            // record replaced the first.
            launcher.Initialize(folder, 9, 1, "", "");
            Assert.IsTrue(launcher.AllowQuery());
            launcher.Initialize(folder, 13, 3, "", "");
            Assert.IsTrue(launcher.AllowQuery());
            object provider = typeof(DMQueryLauncher).GetMethod("GetQueryProviderInstance", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(launcher, new object[] { DocumentManager.Make(folder, "", "") });
            Assert.IsInstanceOf<PJDrawingQueryProvider>(provider);
        }

        [Test]
        public void LaunchedQueryFindsTheRecordsDocumentsInTheVault()
        {
            string folder = Path.Combine(Here, "Data", "Accounting"), document = Path.Combine(_root, "scan.tif");
            // One scratch file is captured once per tag row below, giving seven documents.
            File.WriteAllText(document, "scan");
            CypressDvaAdapterDocuments vault = new CypressDvaAdapterDocuments();
            vault.Connect("DocuVault", "127.0.0.1");
            // Each row holds a document type, an index name and that index's value for one
            // captured document.
            string[][] tags =
            {
                new[] { "Invoice", "TS_AP_Vendor", "1000" }, new[] { "Lien Waiver", "TS_AP_Vendor", "1000" }, new[] { "Invoice", "TS_AP_Vendor", "2000" },
                new[] { "Contract", "TS_JC_Job", "03-001" }, new[] { "Drawing", "TS_JC_Job", "03-001" }, new[] { "Contract", "TS_JC_Job", "03-002" },
                new[] { "Memo", "TS_GL_Account", "1010.00" },
            };
            foreach (string[] tag in tags)
            {
                CypressDocId id = new CypressDocId(vault.CaptureFileToDV(document, "DOM\\clerk", tag[0], 30, 1), CypressDocType.Document);
                DMIndexesCollection indexes = new DMIndexesCollection();
                indexes.Add("CP_DM_TYPE", tag[0]);
                indexes.Add(tag[1], tag[2]);
                vault.SetIndexes(id, indexes);
            }
            // Each launched query is expected to match exactly two of the seven documents.
            Assert.AreEqual(2, vault.DoQueryDV(LaunchersProvider(folder, "APM", 9).BuildQuery().ToCypressExpression(false)).Count);
            Assert.AreEqual(2, vault.DoQueryDV(LaunchersProvider(folder, "JCM", 1).BuildQuery().ToCypressExpression(false)).Count);
            vault.Disconnect();
        }
    }
}
