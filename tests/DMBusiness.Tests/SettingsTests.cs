/*
 * Runs integration tests for the document-management business layer against a throwaway data root
 * and an in-process WCF host. TestRoot, as the assembly-wide setup fixture, builds the temp folder
 * tree and points the data-root variable at it. It copies in the client files and the baseline
 * settings XML, records a free loopback port in the keyed-value settings, and opens ServerSide on
 * the endpoints that DVClientConfiguration resolves for the two persistence contracts. ServerSide
 * handles settings saves and reads against local files and keeps route tracking in memory, while
 * RecordingMediator captures vault-configuration calls. SettingsTests restores the settings file
 * and drops the cached mediator before each test, then drives every path through that host.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Xml;
using NUnit.Framework;
using RulesBasedRoutingSupport;
using Sage.Configuration;
using Sage.Messaging;
using VelraZo.DMBusiness;
using VelraZo.DMCommon;
using VelraZo.DMData;
using VelraZo.DMInterfaces;
using VelraZo.DMItemLists;
using VelraZo.DMItems;

namespace DMBusiness.Tests
{
    /// <summary>
    /// One data root for the whole assembly (the locators read it once): DMClient files, the DM
    /// server folders, and a WCF stand-in for 006's settings persistence and routing persistence.
    /// </summary>
    [SetUpFixture]
    public class TestRoot
    {
        /// <summary>
        /// Root is the temp data root, Server is the DMServer folder under the version folder, and
        /// SettingsFile is the server copy of DocumentManagement.xml that ResetSettings overwrites;
        /// tests read them as statics.
        /// </summary>
        public static string Root, Server, SettingsFile;
        /// <summary>
        /// Kept so Remove can close the host that Install opened.
        /// </summary>
        ServiceHost _host;

        [OneTimeSetUp]
        public void Install()
        {
            // A GUID-named folder gives each run its own tree. The variable must be set before any
            // locator is built, because the locators read the root once.
            Root = Path.Combine(Path.GetTempPath(), "dmbusiness-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable(LibraryManager.DataRootVariable, Root);
            // VersionLocator resolves its folder under the root set just above, so this line has
            // to come after the variable is set.
            string version = new VersionLocator().FolderPath, bin = TestContext.CurrentContext.TestDirectory;
            Server = Path.Combine(version, "DMServer");
            SettingsFile = Path.Combine(Server, "Settings", "DocumentManagement.xml");
            // The server folders must exist before ResetSettings copies the file into Settings.
            foreach (string sub in new[] { "Settings/Default", "Temp", "LogFiles" })
                Directory.CreateDirectory(Path.Combine(Server, sub));
            Directory.CreateDirectory(Path.Combine(version, "DMClient"));
            // Copies every file from the DMClient folder in the test output; the target folder was
            // just created, so no overwrite is needed.
            foreach (string file in Directory.GetFiles(Path.Combine(bin, "DMClient")))
                File.Copy(file, Path.Combine(version, "DMClient", Path.GetFileName(file)));
            ResetSettings();
            // Reading the two properties forces the locator types to initialise at this point,
            // after the root and settings file are in place; GC.KeepAlive only gives the joined
            // string a use.
            GC.KeepAlive(ServerLocator.ServerSettingsFolderPath + ClientLocator.DocuVaultName); // the locators take this root now

            // Port 0 lets the OS pick a free loopback port; the listener is stopped at once and
            // only the number is kept.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // Stored as an invariant string under DVServices, Server, Port, before the endpoint
            // addresses are resolved in the loop below.
            DataRegistry.OpenKeyedValueSet(DataScope.LocalMachine, "DocumentManagement", "DVServices").SetValue("Server", "Port", port.ToString(CultureInfo.InvariantCulture));
            // Set before the host starts; Remove deletes this value again.
            Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Software\Timberline\General").SetValue("CompressDMXml", "false");
            // Passing an instance to ServiceHost requires InstanceContextMode.Single on
            // ServerSide, so one object, with its tracking dictionary, serves every call for the
            // whole run.
            _host = new ServiceHost(new ServerSide());
            foreach (Type contract in new[] { typeof(IXmlPersistService), typeof(IRoutingPersistence) })
            {
                System.ServiceModel.Channels.Binding binding = null;
                EndpointAddress address = null;
                // GetBinding fills binding and address by contract name, so the host listens
                // where, and with the binding that, the client proxies resolve from the same
                // configuration.
                DVClientConfiguration.GetBinding(contract.Name, ref binding, ref address);
                _host.AddServiceEndpoint(contract, binding, address.Uri);
            }
            _host.Open();
        }

        /// <summary>The settings file of 047, as installed on the server.</summary>
        public static void ResetSettings()
        {
            // Overwrite is on so every call restores the same baseline file, whatever earlier
            // tests saved.
            File.Copy(Path.Combine(TestContext.CurrentContext.TestDirectory, "Settings", "DocumentManagement.xml"), SettingsFile, true);
        }

        [OneTimeTearDown]
        public void Remove()
        {
            // The host is closed first. Then the registry value and the variable are cleared, and
            // the whole root is deleted recursively.
            _host.Close();
            Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Software\Timberline\General").DeleteValue("CompressDMXml", false);
            Environment.SetEnvironmentVariable(LibraryManager.DataRootVariable, null);
            Directory.Delete(Root, true);
        }
    }

    /// <summary>The server side as 006 answers: settings through 043's CypressSettingsXmlPersist, route tracking by id.</summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class ServerSide : IXmlPersistService, IRoutingPersistence
    {
        /// <summary>
        /// Route data keyed by tracking id; it lives as long as the single service instance, so
        /// entries outlast one test but not the run.
        /// </summary>
        readonly Dictionary<Guid, string> _tracking = new Dictionary<Guid, string>();

        /// <summary>
        /// Only a descriptor whose MessageId is SettingsXmlPersist goes through
        /// CypressSettingsXmlPersist, which gets the descriptor's PersistDmSettingsXml value; any
        /// other message is saved through LocalXmlPersist.
        /// </summary>
        IXmlFilePersist Persist(MessageTypeDescriptorReader reader)
        {
            if (reader.MessageId != "SettingsXmlPersist")
                return new LocalXmlPersist();
            CypressSettingsXmlPersist persist = new CypressSettingsXmlPersist();
            persist.PersistDmSettingsXml = reader["PersistDmSettingsXml"];
            return persist; // the vault push itself is job 4's
        }

        /// <summary>
        /// The file spec comes from the descriptor's Category and FileName. An empty LastWriteTime
        /// means an unconditional save. Otherwise the value is parsed as invariant ticks and passed
        /// as the expected write time, so "5000" becomes new DateTime(5000).
        /// </summary>
        public string Save(string mtd, string xml)
        {
            MessageTypeDescriptorReader reader = new MessageTypeDescriptorReader(mtd);
            XmlFileSpec spec = new XmlFileSpec(reader["Category"], reader["FileName"]);
            DateTime written;
            try
            {
                written = string.IsNullOrEmpty(reader["LastWriteTime"]) ? Persist(reader).Save(spec, xml)
                    : Persist(reader).Save(spec, new DateTime(long.Parse(reader["LastWriteTime"], CultureInfo.InvariantCulture)), xml);
            }
            catch (DMConcurrencyException ex)
            {
                // A concurrency failure goes back as an ErrorResponse named DMConcurrencyException
                // instead of a fault; other exceptions propagate out of the call.
                return new ErrorResponse("DMConcurrencyException", ex).Xml;
            }
            SuccessResponse response = new SuccessResponse("Save");
            // The new write time is sent back as invariant ticks, the same form the caller passes
            // in LastWriteTime on its next save.
            response.ReturnParams.Add(new ReturnParam("LastWriteTime", written.Ticks.ToString(CultureInfo.InvariantCulture), "xsd:datetime"));
            return response.Xml;
        }

        /// <summary>
        /// Always reads through LocalXmlPersist, taking the category from the descriptor but the
        /// file name from the parameter, and returns Exists, LastWriteTime ticks and Xml as three
        /// return params.
        /// </summary>
        public string GetXmlFileInfo(string mtd, string filename)
        {
            MessageTypeDescriptorReader reader = new MessageTypeDescriptorReader(mtd);
            IXmlFileInfo info = new LocalXmlPersist().GetXmlFileInfo(new XmlFileSpec(reader["Category"], filename));
            SuccessResponse response = new SuccessResponse("GetXmlFileInfo");
            response.ReturnParams.Add(new ReturnParam("Exists", info.Exists ? "true" : "false", "xsd:boolean"));
            response.ReturnParams.Add(new ReturnParam("LastWriteTime", info.LastWriteTime.Ticks.ToString(CultureInfo.InvariantCulture), "xsd:datetime"));
            response.ReturnParams.Add(new ReturnParam("Xml", info.Xml, "xsd:string"));
            return response.Xml;
        }

        public string Delete(string mtd, string filename) { throw new NotSupportedException(); }
        public DateTime LastWrite(string category, string filename) { throw new NotSupportedException(); }

        /// <summary>
        /// A second call with the same id replaces the earlier data.
        /// </summary>
        public void PersistRouteTracking(string routeData, Guid routeTrackingId) { _tracking[routeTrackingId] = routeData; }
        public string RetrieveRouteTracking(Guid routeTrackingId)
        {
            string data;
            // An unknown id gives an empty string rather than null.
            return _tracking.TryGetValue(routeTrackingId, out data) ? data : string.Empty;
        }
        public void PersistRoutingWorkflow(Guid instanceId, Guid contextId, string data, DateTime nextEvent) { throw new NotSupportedException(); }
        public string RetrieveRoutingWorkflow(Guid instanceId, Guid contextId) { throw new NotSupportedException(); }
        public void DeleteWorkflow(Guid instanceId) { throw new NotSupportedException(); }
        public Dictionary<Guid, DateTime> RetrievePersistedWorkflowsNextTimingEvents() { throw new NotSupportedException(); }
    }

    /// <summary>Stands for the server's configure-the-vault call.</summary>
    class RecordingMediator : IConfigureDVMediator
    {
        /// <summary>
        /// Each call is recorded as name@server, in call order.
        /// </summary>
        public readonly List<string> Calls = new List<string>();
        public void ConfigureDV(string dvName, string dvServer, string fullDMConfigFilePath)
        {
            Calls.Add(dvName + "@" + dvServer);
            // Asserting inside the call checks that the config file exists at the moment the vault
            // is configured.
            Assert.IsTrue(File.Exists(fullDMConfigFilePath));
        }
    }

    /// <summary>
    /// Not parallelizable, because the tests share the settings file, the registry values and the
    /// static mediator instance.
    /// </summary>
    [TestFixture, NonParallelizable]
    public class SettingsTests
    {
        [SetUp]
        public void FreshSettings()
        {
            // Runs before every test: the baseline file is restored and the cached mediator
            // dropped, so the next Settings or Instance reads from disk.
            TestRoot.ResetSettings();
            ConfigurationMediator.ClearStaticInstance();
        }

        [Test]
        public void SettingsOpenChangeSaveAndReopen()
        {
            DocumentManager dm = DocumentManager.Make("/data/company1", "clerk", "pw");
            // Make is expected to set the current accounting connection, whose Database is the
            // path passed in.
            Assert.AreEqual("/data/company1", ((Sage.Data.CRE.AccountingConnectionInfo)Sage.Data.CRE.CurrentConnectionInfo.GetAccountingInfo()).Database);
            ConfigurationMediator settings = dm.Settings;
            // These counts come from the baseline file: 30 indexes, one document type and one
            // group, no operators or operator groups, mail port 25, and setup mode on.
            Assert.AreEqual(30, settings.IndexList.Count);
            Assert.AreEqual(1, settings.DocumentTypeList.Count);
            Assert.AreEqual(1, settings.DocumentGroupList.Count);
            Assert.AreEqual(0, settings.OperatorList.Count + settings.OperatorGroupList.Count);
            Assert.AreEqual(25, settings.EmailSettings.Port);
            Assert.IsNotNull(settings.Security.OperatorLevelSecurity);
            Assert.IsTrue(settings.ConfigurationSettings.SetupMode);
            // A freshly loaded object is clean; adding an operator or changing a description marks
            // it dirty, and Save clears that.
            Assert.IsFalse(settings.IsDirty());

            settings.OperatorList.Add(new DMOperator("clerk", "SITE", Guid.NewGuid().ToString(), "Clerk"));
            ((DocumentType)settings.DocumentTypeList.InnerList[0]).Description = "Vendor invoice";
            Assert.IsTrue(settings.IsDirty());
            settings.Save();
            Assert.IsFalse(settings.IsDirty());
            settings.OperatorList[0].EmailAddress = "clerk@example.test";
            settings.Save(); // a second save on the same instance is not taken for a concurrent change

            // Without clearing the static instance, the reopen would return the cached object
            // instead of reading the saved file.
            ConfigurationMediator.ClearStaticInstance();
            ConfigurationMediator reopened = DocumentManager.Make("/data/company1", "clerk", "pw").Settings;
            Assert.AreNotSame(settings, reopened);
            Assert.AreEqual("clerk@example.test", reopened.OperatorList[0].EmailAddress);
            Assert.AreEqual("Vendor invoice", ((DocumentType)reopened.DocumentTypeList.InnerList[0]).Description);
        }

        [Test]
        public void SaveRefusesToOverwriteSettingsChangedByAnother()
        {
            // Backdating the file by five minutes makes the other save below give it a clearly
            // later write time than the one settings loaded with.
            File.SetLastWriteTime(TestRoot.SettingsFile, DateTime.Now.AddMinutes(-5));
            ConfigurationMediator settings = DocumentManager.Make().Settings;
            settings.ConfigurationSettings.CurrentPanel = 2;
            // A separate object from dm.Settings, so its save changes the file beneath the first
            // instance.
            ConfigurationMediatorLight other = ConfigurationMediatorLight.Instance();
            other.ConfigurationSettings.CurrentPanel = 3;
            other.Save();
            // settings still holds the older write time, so its save must be refused.
            Assert.Throws<DMConcurrencyException>(() => settings.Save());
        }

        [Test]
        public void CurrentOperatorPermissionIsReadFromTheSecurityUnion()
        {
            ConfigurationMediatorLight settings = ConfigurationMediatorLight.Instance();
            string id = Guid.NewGuid().ToString();
            // Added under the current user name and domain so that DoesCurrentUserHavePermission
            // matches this operator.
            settings.OperatorList.Add(new DMOperator(Environment.UserName, Environment.UserDomainName, id, "Me"));
            PermissionItemCollection perms = new PermissionItemCollection();
            // Read is set up with true and ModifyDocuments with false; Route has no entry at all.
            perms.Add("Read", new PermissionItem(DmSecurityPermissionTypes.Read, true, false));
            perms.Add("ModifyDocuments", new PermissionItem(DmSecurityPermissionTypes.ModifyDocuments, false, false));
            SecurityItem security = new SecurityItem();
            security.SecuredOperators.Add(new OperatorSecurityItem("Me", id, perms));

            Assert.IsTrue(settings.DoesCurrentUserHavePermission(security.SecurityUnion, DmSecurityPermissionTypes.Read));
            Assert.IsFalse(settings.DoesCurrentUserHavePermission(security.SecurityUnion, DmSecurityPermissionTypes.ModifyDocuments));
            // A permission with no entry in the collection counts as not granted.
            Assert.IsFalse(settings.DoesCurrentUserHavePermission(security.SecurityUnion, DmSecurityPermissionTypes.Route));
            // Once the operator is gone even Read fails, so the check depends on the operator list
            // and not only on the security union.
            settings.OperatorList.Remove(id);
            Assert.IsFalse(settings.DoesCurrentUserHavePermission(security.SecurityUnion, DmSecurityPermissionTypes.Read));
        }

        [Test]
        public void ServerSideSettingsSaveAndConfigureTheVaultOnlyWhenAsked()
        {
            RecordingMediator mediator = new RecordingMediator();
            // Passing the mediator sends vault configuration through RecordingMediator instead of
            // the server call.
            ConfigurationMediatorLight settings = ConfigurationMediatorLight.Instance(mediator);
            Assert.AreEqual("AP invoice", settings.DocumentTypeList.FindFromDescription("AP invoice").Description);
            settings.ConfigurationSettings.IntendedSetupMode = false;
            // With OverridePersistToDv not set, this save makes no vault call.
            settings.Save();
            Assert.IsEmpty(mediator.Calls);

            settings.OperatorList.Add(new DMOperator("boss", "SITE", Guid.NewGuid().ToString(), "Boss"));
            // Setting OverridePersistToDv makes the next save call ConfigureDV once, with the
            // vault name and this machine's name.
            settings.OverridePersistToDv = true;
            settings.Save();
            Assert.AreEqual(new[] { Locator.DocuVaultName + "@" + Environment.MachineName }, mediator.Calls);

            XmlDocument onServer = new XmlDocument();
            onServer.Load(TestRoot.SettingsFile);
            // Read back from the server file: DocuVaultConfigured is true and SetupMode is false.
            Assert.AreEqual("true", onServer.SelectSingleNode("//Settings/@DocuVaultConfigured").Value);
            Assert.IsFalse(bool.Parse(onServer.SelectSingleNode("//Settings/@SetupMode").Value));
            // The operator added before the second save is first in the list that Instance()
            // returns.
            Assert.AreEqual("Boss", ConfigurationMediatorLight.Instance().OperatorList[0].SageUserName);
        }

        [Test]
        public void RouteTrackingIsKeptThroughThePlugInLoadedByName()
        {
            // The factory builds the routing plug-in from the name DM alone.
            Assert.IsInstanceOf<DMRulesBasedRoutingPlugIn>(RoutingPlugInFactory.CreateRoutingPlugInObject("DM"));
            RoutingTracking route = new RoutingTracking { RoutingTrackingId = Guid.NewGuid(), DocumentTitle = "Invoice 7", WorkflowStatus = "Pending",
                Actions = new List<RoutingTrackingActions> { new RoutingTrackingActions { ActorName = "Boss", ActionTaken = "Approve" } } };
            // The save crosses the WCF host into ServerSide's dictionary.
            RouteTrackingPersistence.PersistRouteTracking(route);

            RoutingTracking read = RouteTrackingPersistence.RetrieveRouteTracking(route.RoutingTrackingId);
            Assert.AreEqual("Invoice 7", read.DocumentTitle);
            Assert.AreEqual("Approve", read.Actions[0].ActionTaken);
            // LastUpdated survives the round trip unchanged.
            Assert.AreEqual(route.LastUpdated, read.LastUpdated);
            // An unknown id yields null on this side, from the empty string that ServerSide
            // returns.
            Assert.IsNull(RouteTrackingPersistence.RetrieveRouteTracking(Guid.NewGuid()));
        }
    }
}
