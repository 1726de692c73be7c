/*
 * These tests drive a document-management settings library against a real local WCF service. The
 * service writes ordinary files under a temporary data root. One-time setup builds the folder tree
 * and writes a routing catalog that sends the Describe and IsShown messages to TextService. It
 * also stores a free port and a compression switch in the registry, then hosts one ServerSide
 * instance for three persistence contracts. Each test then loads the shipped
 * DocumentManagement.xml and changes it. The changes go through index, document type, operator,
 * security, query and log classes, and the results are checked in memory or in the files the host
 * wrote.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Xml;
using System.Xml.XPath;
using NUnit.Framework;
using Sage.Configuration;
using Sage.Messaging;
using VelraZo.DMCommon;
using VelraZo.DMData;
using VelraZo.DMIndex;
using VelraZo.DMInterfaces;
using VelraZo.DMItemLists;
using VelraZo.DMItems;
using VelraZo.DMQuery;
using VelraZo.DMServiceManager;

namespace DMSettings.Tests
{
    /// <summary>The server side of the persistence contracts as 006 answers them: local files under DMServer.</summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class ServerSide : IXmlPersistService, IXmlNodeValueService, ICategoryReader
    {
        /// <summary>
        /// Reads only Category from the descriptor and takes the file name from the separate
        /// argument, whereas Save takes both from the descriptor's Category and FileName entries.
        /// </summary>
        static XmlFileSpec Spec(string mtd, string file) { return new XmlFileSpec(new MessageTypeDescriptorReader(mtd)["Category"], file); }

        public string Save(string mtd, string xml)
        {
            MessageTypeDescriptorReader reader = new MessageTypeDescriptorReader(mtd);
            // The write time comes back as ticks written with the invariant culture, so the number
            // carries no locale-dependent separators.
            DateTime written = new LocalXmlPersist().Save(new XmlFileSpec(reader["Category"], reader["FileName"]), xml);
            SuccessResponse response = new SuccessResponse("Save");
            response.ReturnParams.Add(new ReturnParam("LastWriteTime", written.Ticks.ToString(CultureInfo.InvariantCulture), "xsd:datetime"));
            return response.Xml;
        }

        public string Delete(string mtd, string filename)
        {
            new LocalXmlPersist().Delete(Spec(mtd, filename));
            return new SuccessResponse("Delete").Xml;
        }

        public string GetXmlFileInfo(string mtd, string filename)
        {
            IXmlFileInfo info = new LocalXmlPersist().GetXmlFileInfo(Spec(mtd, filename));
            SuccessResponse response = new SuccessResponse("GetXmlFileInfo");
            response.ReturnParams.Add(new ReturnParam("Exists", info.Exists ? "true" : "false", "xsd:boolean"));
            response.ReturnParams.Add(new ReturnParam("LastWriteTime", info.LastWriteTime.Ticks.ToString(CultureInfo.InvariantCulture), "xsd:datetime"));
            response.ReturnParams.Add(new ReturnParam("Xml", info.Xml, "xsd:string"));
            return response.Xml; // uncompressed: the test turns General\CompressDMXml off (GZip text does not survive WCF under Mono)
        }

        /// <summary>
        /// Calls to these members fail with NotSupportedException, so any test whose path reaches
        /// one of them fails with that exception.
        /// </summary>
        public DateTime LastWrite(string category, string filename) { throw new NotSupportedException(); }

        public string WriteSingleNode(string category, string fileSpec, string xpath, string value)
        {
            new XmlNodeValueReaderWriter().WriteSingleNode(ServerLocator.BuildLocalFilePath(category, fileSpec), xpath, value);
            return new SuccessResponse("WriteSingleNode").Xml;
        }

        public string ReadSingleNode(string category, string fileSpec, string xpath) { throw new NotSupportedException(); }
        public string DeleteNodes(string category, string fileSpec, string xpath) { throw new NotSupportedException(); }
        public string ReadOuterXml(string category, string fileSpec, string xpath) { throw new NotSupportedException(); }
        public string GetCategoryList(string fileSpec, string fileNameXPath, string[] categories) { throw new NotSupportedException(); }

        /// <summary>
        /// Builds one SuccessResponse per requested category, in the order given, and each response
        /// holds one ReturnParam per matching file, named after the category.
        /// </summary>
        public string GetCategoryContents(string fileSpec, string[] categories)
        {
            MessageResponseCollection responses = new MessageResponseCollection();
            foreach (string category in categories)
            {
                SuccessResponse response = new SuccessResponse("GetCategoryContents");
                // fileSpec is used as a Directory.GetFiles search pattern. A folder with no
                // matches yields a response with no parameters, and a missing folder throws
                // DirectoryNotFoundException.
                foreach (string file in Directory.GetFiles(ServerLocator.BuildLocalFolderPath(category), fileSpec))
                    response.ReturnParams.Add(new ReturnParam(category, XmlFileInfoConvert.ToXml(new LocalXmlPersist().GetXmlFileInfo(new XmlFileSpec(category, Path.GetFileName(file)))), "xsd:string"));
                responses.Add(response);
            }
            return responses.Xml;
        }
    }

    /// <summary>A DM service as the service extensions answer: the Text attribute of the ContextXml node.</summary>
    public class TextService : IMessageTargetWithReturn
    {
        public string ReceiveMessage(string xmlTypeDescriptor, object argument)
        {
            // The argument must be a ServiceState, or the cast throws InvalidCastException, and
            // its ContextXml entry must hold well-formed XML for LoadXml.
            ServiceState state = (ServiceState)argument;
            XmlDocument context = new XmlDocument();
            context.LoadXml((string)state["ContextXml"]);
            string text = context.DocumentElement.GetAttribute("Text");
            // IsShown gets a bool and every other message gets the raw text. For example,
            // Text='yes' under IsShown gives true, while Text='Job number' under Describe gives
            // "Job number".
            state["ReturnValue"] = new MessageTypeDescriptorReader(xmlTypeDescriptor).MessageId == "IsShown" ? text == "yes" : text;
            return new SuccessResponse("TextService").Xml;
        }
    }

    /// <summary>
    /// NonParallelizable because setup changes a process environment variable, machine registry
    /// values and one shared server folder that several tests write into.
    /// </summary>
    [TestFixture, NonParallelizable]
    public class DMSettingsTests
    {
        /// <summary>
        /// _root is the temporary data root deleted at teardown, and _server is the DMServer folder
        /// under the version folder where the host reads and writes files.
        /// </summary>
        string _root, _server;
        ServiceHost _host;

        [OneTimeSetUp]
        public void InstallServer()
        {
            // The "N" format gives 32 hex digits without hyphens, so each run gets its own fresh
            // folder, and the copies below never find an existing target.
            _root = Path.Combine(Path.GetTempPath(), "dmsettings-" + Guid.NewGuid().ToString("N"));
            // Set first, so every path built after this point, including the one from
            // VersionLocator, is built while the variable points at the temporary root.
            Environment.SetEnvironmentVariable(LibraryManager.DataRootVariable, _root);
            string version = new VersionLocator().FolderPath, bin = TestContext.CurrentContext.TestDirectory;
            _server = Path.Combine(version, "DMServer");
            // CreateDirectory also makes missing parent folders and does nothing when the folder
            // exists. Queries/User receives the saved query files and LogFiles the event log.
            foreach (string sub in new[] { "Queries/System", "Queries/User", "Settings/Default", "LogFiles" })
                Directory.CreateDirectory(Path.Combine(_server, sub));
            // File.Copy without an overwrite flag throws if the target exists, which relies on the
            // fresh folder made above.
            File.Copy(Path.Combine(bin, "Settings", "Default", "ControlSpecifications.xml"), Path.Combine(_server, "Settings", "Default", "ControlSpecifications.xml"));
            Directory.CreateDirectory(Path.Combine(version, "DMClient"));
            File.Copy(Path.Combine(bin, "DMClient", "DMClientCatalog.xml"), Path.Combine(version, "DMClient", "DMClientCatalog.xml"));
            // Both catalog messages name the same target, so descriptions and display conditions
            // are both answered by TextService in this test assembly.
            string target = "<Target TargetId='TextService' QualifiedTypeName='DMSettings.Tests.TextService' Assembly='DMSettings.Tests' />";
            File.WriteAllText(Path.Combine(version, "DMClient", "ServiceCatalog.xml"), "<RoutingCatalog ServerName=''><Message MessageId='Describe'>"
                + target + "</Message><Message MessageId='IsShown'>" + target + "</Message></RoutingCatalog>");

            // Binding to port 0 makes the operating system choose a free port. The listener is
            // stopped straight away so the WCF host can take that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // The port is stored before the bindings are built below, and it is read from the same
            // registry scope as the client configuration.
            DataRegistry.OpenKeyedValueSet(DataScope.LocalMachine, "DocumentManagement", "DVServices").SetValue("Server", "Port", port.ToString(CultureInfo.InvariantCulture));
            // CreateSubKey opens the key when it already exists, so running the setup twice does
            // not fail. The value is the string "false", and RemoveServer deletes it.
            Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Software\Timberline\General").SetValue("CompressDMXml", "false");
            // Hosting an existing instance requires the Single instance mode declared on
            // ServerSide, so every call across the three contracts reaches this one object.
            _host = new ServiceHost(new ServerSide());
            foreach (Type contract in new[] { typeof(IXmlPersistService), typeof(IXmlNodeValueService), typeof(ICategoryReader) })
            {
                System.ServiceModel.Channels.Binding binding = null;
                EndpointAddress address = null;
                // Binding and address are filled in by reference from the client configuration for
                // each contract name, so the host listens where that configuration points.
                DVClientConfiguration.GetBinding(contract.Name, ref binding, ref address);
                _host.AddServiceEndpoint(contract, binding, address.Uri);
            }
            _host.Open();
        }

        [OneTimeTearDown]
        public void RemoveServer()
        {
            // Undoes setup in reverse: it closes the host and removes the compression value,
            // passing false so a missing value does not throw. It then clears the data root
            // variable and deletes the temporary tree recursively.
            _host.Close();
            Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Software\Timberline\General").DeleteValue("CompressDMXml", false);
            Environment.SetEnvironmentVariable(LibraryManager.DataRootVariable, null);
            Directory.Delete(_root, true);
        }

        /// <summary>
        /// Loads a fresh copy on each call, so changes one test makes to its document never reach
        /// another test.
        /// </summary>
        static XmlDocument ShippedSettings()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(TestContext.CurrentContext.TestDirectory, "Settings", "DocumentManagement.xml"));
            return doc;
        }

        /// <summary>
        /// The IndexList needs an OperatorList built on the same ServiceManager before its list
        /// persist can load the IndexDefinitions section.
        /// </summary>
        static IndexList LoadIndexes(XmlDocument doc, ServiceManager sm)
        {
            IndexList indexes = new IndexList(sm, new OperatorList(sm));
            indexes.CreateListPersist().LoadFrom(doc);
            return indexes;
        }

        [Test]
        public void EverySettingsSectionKeepsAChangeThroughSaveAndLoad()
        {
            ServiceManager sm = new ServiceManager(false);
            XmlDocument doc = ShippedSettings();
            // Set before loading, so the final IsFalse(settings.SetupMode) proves the value
            // survived a save and reload.
            doc.DocumentElement["Settings"].SetAttribute("SetupMode", "false");
            OperatorList ops = new OperatorList(sm);
            IndexList indexes = new IndexList(sm, ops);
            DocumentGroupList groups = new DocumentGroupList(sm);
            DocumentTypeList types = new DocumentTypeList(sm, indexes, false, groups);
            OperatorGroupList opGroups = new OperatorGroupList(sm, ops);
            SecurityPersist security = new SecurityPersist(ops, sm);
            EmailSettingsPersist email = new EmailSettingsPersist();
            ConfigurationSettings settings = new ConfigurationSettings();
            // persists and sections are parallel arrays: entry i of one must match entry i of the
            // other. Adding a persist therefore needs its section name at the same position.
            IXmlDocumentPersist[] persists = { indexes.CreateListPersist(), groups.CreateListPersist(), types.CreateListPersist(),
                ops.CreateListPersist(), opGroups.CreateListPersist(), security, email, settings };
            string[] sections = { "IndexDefinitions", "DocumentGroups", "DocumentTypes", "Operators", "OperatorGroups", "SecurableObjects", "EmailSetup", "Settings" };
            for (int i = 0; i < persists.Length; i++)
            {
                persists[i].LoadFrom(doc);
                // GetFragment returns an XPathNavigator positioned on that persist's section
                // element, whose Name is compared with the expected section.
                Assert.AreEqual(sections[i], ((XPathNavigator)persists[i].GetFragment(doc)).Name);
            }

            // Each statement from here to the saves makes one change in a different section, and
            // each change is checked after the reload.
            Index custom = new Index("TS_Job");
            custom.DisplayTypeDescription = "TextBox";
            indexes.AddCustomIndex(custom);
            groups["AP"].IsActive = false;
            ((DocumentType)types.InnerList[0]).Description = "Vendor invoice";
            ((DocumentType)types.InnerList[0]).Security = null;
            // The third argument, "7", is the key later used for ops["7"] and for the secured
            // operator entry.
            DMOperator clerk = new DMOperator("clerk", "SITE", "7", "Clerk");
            clerk.IsConfidentialOne = true;
            ops.Add(clerk);
            OperatorGroup approvers = new OperatorGroup("Approvers");
            approvers.AddMember(clerk);
            opGroups.Add(approvers);
            PermissionItemCollection perms = new PermissionItemCollection();
            perms.Add("Access", new PermissionItem(DmSecurityPermissionTypes.Access, true, false));
            security.Security.OperatorLevelSecurity.DocSecurity.Security.SecuredOperators.Add(new OperatorSecurityItem("", "7", perms));
            email.EmailSettings.SMTPAccountPassword = "s3cret";
            settings.CurrentPanel = 3;
            // Every persist writes its section back into the same document it loaded from.
            foreach (IXmlDocumentPersist persist in persists)
                persist.SaveTo(doc);
            // The password is not stored as plain text in the XML, yet it reads back as "s3cret"
            // after the reload, so the persist both encodes and decodes it.
            Assert.AreNotEqual("s3cret", doc.SelectSingleNode("//EmailSetup/@SMTPAccountPassword").Value);

            XmlDocument saved = new XmlDocument();
            // Reparsing OuterXml gives a separate document, so the reload cannot see the DOM
            // objects that SaveTo just changed.
            saved.LoadXml(doc.OuterXml);
            // All objects are rebuilt empty, so the assertions below can only pass through what
            // the saved XML holds.
            ops = new OperatorList(sm);
            indexes = new IndexList(sm, ops);
            groups = new DocumentGroupList(sm);
            types = new DocumentTypeList(sm, indexes, false, groups);
            opGroups = new OperatorGroupList(sm, ops);
            security = new SecurityPersist(ops, sm);
            email = new EmailSettingsPersist();
            settings = new ConfigurationSettings();
            foreach (IXmlDocumentPersist persist in new IXmlDocumentPersist[] { indexes.CreateListPersist(), groups.CreateListPersist(),
                types.CreateListPersist(), ops.CreateListPersist(), opGroups.CreateListPersist(), security, email, settings })
                persist.LoadFrom(saved);

            Assert.IsTrue(indexes["TS_Job"].IsCustom);
            Assert.IsFalse(groups["AP"].IsActive);
            Assert.AreEqual("Vendor invoice", ((DocumentType)types.InnerList[0]).Description);
            Assert.IsTrue(ops["7"].IsConfidentialOne);
            Assert.AreEqual(1, ((OperatorGroup)opGroups.InnerList[0]).MemberCount);
            Assert.IsTrue(security.Security.OperatorLevelSecurity.DocSecurity.Security.SecuredOperators["7"].Permissions[DmSecurityPermissionTypes.PermissionAccess].HasPermission);
            Assert.AreEqual("s3cret", email.EmailSettings.SMTPAccountPassword);
            Assert.AreEqual(3, settings.CurrentPanel);
            Assert.IsFalse(settings.SetupMode);

            // An operator without a domain is saved without a Domain attribute; a rename keeps its old name.
            DMOperator local = new DMOperator("local");
            local.SageUserId = "8";
            local.Name = "Local";
            ops.Add(local);
            // The first save records the name "Local". The rename and second save then check that
            // OldName still holds it.
            ops.CreateListPersist().SaveTo(saved);
            local.Name = "Local clerk";
            ops.CreateListPersist().SaveTo(saved);
            Assert.AreEqual("Local", local.OldName);
        }

        [Test]
        public void DeletedDocumentTypeStaysDeletedThroughLoadAndSave()
        {
            ServiceManager sm = new ServiceManager(false);
            XmlDocument doc = ShippedSettings();
            ((XmlElement)doc.SelectSingleNode("//DocumentTypes/Document[@DocumentID='APInvoice']")).SetAttribute("Delete", "true");
            // Indexes and groups are loaded first because the DocumentTypeList constructor takes
            // both.
            IndexList indexes = LoadIndexes(doc, sm);
            DocumentGroupList groups = new DocumentGroupList(sm);
            groups.CreateListPersist().LoadFrom(doc);
            DocumentTypeList types = new DocumentTypeList(sm, indexes, false, groups);
            types.CreateListPersist().LoadFrom(doc);
            // Loads and saves into the same document. The asserts then check that exactly one
            // APInvoice element remains and that its Delete flag is kept, not dropped or
            // duplicated.
            types.CreateListPersist().SaveTo(doc);

            XmlNodeList saved = doc.SelectNodes("//DocumentTypes/Document[@DocumentID='APInvoice']");
            Assert.AreEqual(1, saved.Count);
            Assert.AreEqual("true", ((XmlElement)saved[0]).GetAttribute("Delete"));
        }

        [Test]
        public void CustomIndexIsAddedHiddenRemovedAndMarkedInUseOnTheServer()
        {
            ServiceManager sm = new ServiceManager(false);
            XmlDocument doc = ShippedSettings();
            IndexList indexes = LoadIndexes(doc, sm);
            Index custom = new Index("TS_Job");
            custom.DisplayTypeDescription = "TextBox";
            indexes.AddCustomIndex(custom);
            // The custom index is hidden from query yet still counted once. If the shipped file
            // held 10 Index elements, CustomIndexes plus QueryIndexes would have to total 11.
            custom.SetHideInQuery(true);
            Assert.AreEqual(doc.SelectNodes("//IndexDefinitions/Index").Count + 1, indexes.CustomIndexes.Count + indexes.QueryIndexes.Count);
            indexes.CreateListPersist().SaveTo(doc);
            // Saved into the server's Settings folder, which is the file the following server-side
            // update must change.
            doc.Save(Path.Combine(_server, "Settings", "DocumentManagement.xml"));

            indexes.SetCustomIndexUsed("TS_Job");
            indexes = LoadIndexes(doc, sm);
            XmlDocument onServer = new XmlDocument();
            onServer.Load(Path.Combine(_server, "Settings", "DocumentManagement.xml"));
            // The assertion reads the server file directly, so InDVUse must have been written
            // there and not only in memory.
            Assert.AreEqual("true", onServer.SelectSingleNode("//Index[@IndexID='TS_Job']/@InDVUse").Value);
            indexes.RemoveCustomIndex("TS_Job");
            Assert.IsNull(indexes["TS_Job"]);
        }

        [Test]
        public void IndexAndDocumentTypeReadersAskTheirServices()
        {
            XmlDocument xml = new XmlDocument();
            xml.LoadXml("<Index IndexID='TS_Job'><DisplaySpecification Type='TextBox'><Description ServiceID='Describe' Text='Job number'/></DisplaySpecification></Index>");
            // Uses the default constructor and disposes it at the end of the block. The ServiceIDs
            // Describe and IsShown match the messages routed to TextService in ServiceCatalog.xml.
            using (ServiceManager sm = new ServiceManager())
            {
                Assert.AreEqual("Job number", new IndexDataReader(new Index("TS_Job", xml.DocumentElement), sm).GetDescription());
                DocumentType type = new DocumentType("JobCost", null, "<Document><DisplayConditions ServiceID='IsShown' Text='yes'/></Document>");
                Assert.IsTrue(new DocumentTypeDataReader(type, sm).GetDisplayConditions());
                Assert.AreEqual("Date", new ClassificationFieldTypeBuilder().GetValueFromDisplay("Date"));
            }
        }

        [Test]
        public void LogEventAppendsToTheServerLog()
        {
            IndexList indexes = LoadIndexes(ShippedSettings(), new ServiceManager(false));
            DMIndexesCollection values = new DMIndexesCollection();
            values.Add("TS_AP_VendorName", "Acme");
            // The date is passed as an OLE Automation double, and the log shows it as a short date
            // in the current culture, as the last assertion expects.
            values.Add("TS_AP_InvoiceDate", new DateTime(2024, 2, 10).ToOADate());
            DMLogHelper.LogEvent("Routed", "clerk", "SITE\\clerk", values, indexes);
            DMLogHelper.LogEvent("Approved", "boss", "SITE\\boss", values, indexes);

            XmlDocument log = new XmlDocument();
            log.Load(new DMLog().LogFile);
            // Exactly two events are expected, which holds only while no other test logs into this
            // fixture's log file.
            Assert.AreEqual(2, log.SelectNodes("/DMEventLog/Events/Event").Count);
            Assert.AreEqual(new DateTime(2024, 2, 10).ToString("d"), log.SelectSingleNode("//Event[@Type='Approved']/Field[@Name='TS_AP_InvoiceDate']/@Value").Value);
        }

        [Test]
        public void QueryWithAnOrJoinConvertsFiltersAndIsSavedOnTheServer()
        {
            IndexList indexes = LoadIndexes(ShippedSettings(), new ServiceManager(false));
            Query query = new Query();
            query.IndexListReference = indexes;
            query.QueryName = "Acme or late";
            query.Type = Query.QueryType.UserQuery;
            query.AddCondition("TS_AP_VendorName", ComparisonOperators.Is, "Acme");
            query.AddCondition(JoinOperators.Or, "TS_AP_InvoiceDate", ComparisonOperators.IsAfter, "2024-01-31");
            int errorIndex;
            string error;
            Assert.IsTrue(query.Validate(out errorIndex, out error), error);

            Query copy = new Query();
            copy.IndexListReference = indexes;
            copy.PopulateByXmlString(query.ToXmlString());
            Assert.AreEqual(query.ToCypressExpression(false), copy.ToCypressExpression(false));
            // IsAfter on a date compares against the last second of that day. So "2024-01-31"
            // becomes tstamp(2024,1,31,23,59,59), and January 31 itself does not match.
            Assert.AreEqual("[TS_AP_VendorName] = \"Acme\" OR [TS_AP_InvoiceDate] > tstamp(2024,1,31,23,59,59)", copy.ToCypressExpression(false));
            Assert.AreEqual("Vendor name is Acme or Invoice date is after 2024-01-31", copy.ToEnglishSentenceExpression());

            QueryFilterEngine filter = new QueryFilterEngine();
            filter.IndexListReference = indexes;
            DMIndexesCollection doc = new DMIndexesCollection();
            doc.Add("TS_AP_VendorName", "Bolt");
            doc.Add("TS_AP_InvoiceDate", new DateTime(2024, 1, 15).ToOADate());
            // Bolt on 2024-01-15 fails both sides of the OR, because the vendor is not Acme and
            // the date is not after January 31. Moving the date to February 10 satisfies the date
            // side.
            Assert.IsFalse(filter.EvaluateCriteria(query.ToXmlString(), doc));
            doc.Set("TS_AP_InvoiceDate", new DateTime(2024, 2, 10).ToOADate());
            Assert.IsTrue(filter.EvaluateCriteria(query.ToXmlString(), doc));

            // A last condition that closes two groups: Bolt and (late or (Acme and very late)).
            Query nested = new Query();
            nested.IndexListReference = indexes;
            nested.AddCondition("TS_AP_VendorName", ComparisonOperators.Is, "Bolt");
            nested.AddCondition(JoinOperators.And, "TS_AP_InvoiceDate", ComparisonOperators.IsAfter, "2024-01-31");
            nested.AddCondition(JoinOperators.Or, "TS_AP_VendorName", ComparisonOperators.Is, "Acme");
            nested.AddCondition(JoinOperators.And, "TS_AP_InvoiceDate", ComparisonOperators.IsAfter, "2024-03-31");
            // GetCondition is zero-based. The two opening parentheses go before the second and
            // third conditions, and the last condition closes both groups.
            nested.GetCondition(1).NumLeftParends = 1;
            nested.GetCondition(2).NumLeftParends = 1;
            nested.GetCondition(3).NumRightParends = 2;
            // Bolt on February 10 passes, since the first condition is true and the grouped OR is
            // true through its first branch.
            Assert.IsTrue(filter.EvaluateCriteria(nested.ToXmlString(), doc));

            QueryFileWriter writer = new QueryFileWriter(query);
            // ForceSave writes "Acme or late.xml" into Queries/User. Reading it back must give
            // both conditions, and Delete must remove the file.
            writer.ForceSave();
            Assert.AreEqual(2, new LocalQueryFolderReader(indexes).ReadQuery(Query.QueryType.UserQuery, "Acme or late").NumConditions());
            writer.Delete();
            Assert.IsFalse(File.Exists(Path.Combine(_server, "Queries", "User", "Acme or late.xml")));
        }

        [Test]
        public void QueryListThatFailsToParseIsNotKeptPartly()
        {
            string broken = Path.Combine(_server, "Queries", "User", "Broken.xml");
            // QueryType holds a value no query type accepts, so parsing this file fails while the
            // user query list is filled.
            File.WriteAllText(broken, "<DMQuery><QueryName>Broken</QueryName><QueryType>Nonsense</QueryType></DMQuery>");
            try
            {
                QueryFolderReader reader = new QueryFolderReader(LoadIndexes(ShippedSettings(), new ServiceManager(false)));
                // GetHashCode only forces the property to be read. The first read must throw
                // DMBaseException, and the second read proves the failed fill did not leave a
                // cached list behind.
                Assert.Throws<DMBaseException>(() => reader.UserQueries.GetHashCode());
                Assert.Throws<DMBaseException>(() => reader.UserQueries.GetHashCode()); // no partial list kept from the failed fill
            }
            finally { File.Delete(broken); }
        }

        [Test]
        public void QueryRefusesAnIndexHiddenFromQueryAndMaintenance()
        {
            IndexList indexes = LoadIndexes(ShippedSettings(), new ServiceManager(false));
            // The index is hidden from both query and maintenance, and in that state AddCondition
            // must throw rather than accept the condition.
            indexes["TS_AP_Amount"].SetHideInQuery(true);
            indexes["TS_AP_Amount"].SetHideInMaintenance(true);
            Query query = new Query();
            query.IndexListReference = indexes;
            Assert.Throws<DMBaseException>(() => query.AddCondition("TS_AP_Amount", ComparisonOperators.Is, "5"));
        }
    }
}
