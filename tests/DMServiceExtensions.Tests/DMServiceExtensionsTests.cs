using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using NUnit.Framework;
using Sage.Configuration;
using Sage.Data.CRE;
using Sage.Messaging;
using VelraZo.DMBusiness;
using VelraZo.DMCommon;
using VelraZo.DMData;
using VelraZo.DMInterfaces;
using VelraZo.DMQueryProviders;
using VelraZo.DMServiceManager;

namespace VelraZo.DMData
{
    /// <summary>
    /// The accounting procedure the job list runs, shaped as 024's procedures (the accounting
    /// procedures assembly, DM.StoredProcedures.Accounting.dll, is not in the repo).
    /// </summary>
    public class AccountingSP
    {
        public static DataSet spJCJob(IDataBridge dbconnection, out int recordsaffected)
        {
            DataSet result = new DataSet();
            result.Tables.Add(dbconnection.ExecuteScan("JCM_JOB", "", new Hashtable(), new Hashtable(), new StringCollection(), new Hashtable(), LockAction.None, "JOB"));
            recordsaffected = result.Tables[0].Rows.Count;
            return result;
        }
    }
}

namespace DMServiceExtensions.Tests
{
    /// <summary>The settings side of 006 as the client reads it: the DMServer files through 043's LocalXmlPersist.</summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class SettingsServer : IXmlPersistService
    {
        public string GetXmlFileInfo(string mtd, string filename)
        {
            IXmlFileInfo info = new LocalXmlPersist().GetXmlFileInfo(new XmlFileSpec(new MessageTypeDescriptorReader(mtd)["Category"], filename));
            SuccessResponse response = new SuccessResponse("GetXmlFileInfo");
            response.ReturnParams.Add(new ReturnParam("Exists", info.Exists ? "true" : "false", "xsd:boolean"));
            response.ReturnParams.Add(new ReturnParam("LastWriteTime", info.LastWriteTime.Ticks.ToString(), "xsd:datetime"));
            response.ReturnParams.Add(new ReturnParam("Xml", info.Xml, "xsd:string"));
            return response.Xml;
        }

        public string Save(string mtd, string xml) { throw new NotSupportedException(); }
        public string Delete(string mtd, string filename) { throw new NotSupportedException(); }
        public DateTime LastWrite(string category, string filename) { throw new NotSupportedException(); }
    }

    [TestFixture, NonParallelizable]
    public class DMServiceExtensionsTests
    {
        private static readonly string Here = TestContext.CurrentContext.TestDirectory;
        private string _root;
        private ServiceHost _host;

        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
        }

        [OneTimeSetUp]
        public void Install()
        {
            _root = Path.Combine(Path.GetTempPath(), "DMServiceExtensionsTests_" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable(LibraryManager.DataRootVariable, _root);
            string version = new VersionLocator().FolderPath, server = Path.Combine(version, "DMServer");
            Copy(Path.Combine(Here, "DMClient"), Path.Combine(version, "DMClient"));
            Copy(Path.Combine(Here, "Settings"), Path.Combine(server, "Settings"));
            Copy(Path.Combine(Here, "Data", "System"), Path.Combine(_root, "System"));
            Copy(Path.Combine(Here, "DbCommands"), Path.Combine(LibraryManager.SharedConfigLocation, "DbCommands"));
            Directory.CreateDirectory(LibraryManager.SharedLibrariesLocation);
            File.Copy(typeof(AccountingSP).Assembly.Location, Path.Combine(LibraryManager.SharedLibrariesLocation, "DM.StoredProcedures.Accounting.dll"), true);
            File.Copy(typeof(SystemSP).Assembly.Location, Path.Combine(LibraryManager.SharedLibrariesLocation, "DM.StoredProcedures.System.dll"), true);
            GC.KeepAlive(ServerLocator.ServerSettingsFolderPath + ClientLocator.DocuVaultName);

            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            DataRegistry.OpenKeyedValueSet(DataScope.LocalMachine, "DocumentManagement", "DVServices").SetValue("Server", "Port", port.ToString());
            Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Software\Timberline\General").SetValue("CompressDMXml", "false");
            System.ServiceModel.Channels.Binding binding = null;
            EndpointAddress address = null;
            DVClientConfiguration.GetBinding("IXmlPersistService", ref binding, ref address);
            _host = new ServiceHost(new SettingsServer());
            _host.AddServiceEndpoint(typeof(IXmlPersistService), binding, address.Uri);
            _host.Open();
        }

        [OneTimeTearDown]
        public void Remove()
        {
            _host.Close();
            Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Software\Timberline\General").DeleteValue("CompressDMXml", false);
            Directory.Delete(_root, true);
        }

        [Test]
        public void AppExistsIsAnsweredByTheInstalledAppsTargetOfTheShippedCatalog()
        {
            Directory.CreateDirectory(Path.Combine(Paths.Accounting.InstallFolder, "JC"));
            using (ServiceManager manager = new ServiceManager())
            {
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
            CurrentConnectionInfo.SetAccountingInfo(new CREPervasiveConnectionInfo { Database = company, UserId = "", EncryptedPassword = "" });
            using (ServiceManager manager = new ServiceManager())
            {
                manager.SendServiceEvent(ServiceEvents.UpdatedAccountingConnection);
                manager.ServiceState["ContextXml"] = "<Index><Description ServiceID=\"TS_CustomDesc\"><Params>{9.4} {40:P}</Params></Description></Index>";
                Assert.AreEqual("Department Statuses", manager.GetStringResponse());
                manager.ServiceState["ContextXml"] = "<Index><List ServiceID=\"TS_CustomList\"><Params>{40}</Params></List></Index>";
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
                CollectionAssert.AreEqual(new[] { "03-001", "03-002" }, Array.ConvertAll(jobs.Select(), r => r["JOB"]));
                // the list's Active gate: no PM application, no list
                manager.ServiceState["ContextXml"] = "<Index><List ServiceID=\"JobList\"><Params><Active Type=\"AppExists\">PM</Active></Params></List></Index>";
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
    }
}
