/*
 * Exercises the data layer against a throwaway data root: local XML persistence keyed by category
 * and file name, XPath node editing, file-info round-tripping, and remote clients reaching an
 * in-process WCF host. One-time setup points the data-root environment variable at a fresh temp
 * folder and creates the server's Queries and Settings folders, which every test relies on.
 * Teardown clears the variable and deletes the tree. ServerSide answers both contracts by handing
 * work to the same local persistence and node writer, so the remote test can check results on
 * disk. It also records each descriptor it receives, so the test can inspect what the client sent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using Microsoft.Win32;
using NUnit.Framework;
using Sage.Configuration;
using Sage.Messaging;
using VelraZo.DMCommon;
using VelraZo.DMData;
using VelraZo.DMInterfaces;

namespace DMData.Tests
{
    /// <summary>
    /// The server side of the two WCF contracts as 006 answers them:
    /// local persistence under the server folders, the descriptors it received kept for the test.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class ServerSide : IXmlPersistService, IXmlNodeValueService
    {
        /// <summary>
        /// Every descriptor Save receives, in arrival order; the remote test reads index 1 to see
        /// what the second save carried.
        /// </summary>
        public readonly List<MessageTypeDescriptorReader> Received = new List<MessageTypeDescriptorReader>();
        /// <summary>
        /// Must match the client's compression setting, because GetXmlFileInfo compresses its reply
        /// only while this is true; the remote test switches both off together.
        /// </summary>
        public bool Compress = true;

        public string Save(string mtd, string xml)
        {
            MessageTypeDescriptorReader reader = new MessageTypeDescriptorReader(mtd);
            Received.Add(reader);
            try
            {
                XmlFileSpec spec = new XmlFileSpec(reader["Category"], reader["FileName"]);
                // An empty or absent LastWriteTime gives an unconditional save; otherwise the
                // value is parsed as invariant-culture ticks and passed as the expected write
                // time, so a mismatch raises DMConcurrencyException.
                string last = reader["LastWriteTime"];
                DateTime written = string.IsNullOrEmpty(last) ? new LocalXmlPersist().Save(spec, xml)
                    : new LocalXmlPersist().Save(spec, new DateTime(long.Parse(last, CultureInfo.InvariantCulture)), xml);
                SuccessResponse response = new SuccessResponse("Save");
                // The new write time goes back in the same ticks encoding the descriptor uses, so
                // the client can send it unchanged on its next conditional save.
                response.ReturnParams.Add(new ReturnParam("LastWriteTime", written.Ticks.ToString(CultureInfo.InvariantCulture), "xsd:datetime"));
                return response.Xml;
            }
            catch (DMConcurrencyException e)
            {
                // A concurrency conflict is returned as an error response naming the exception,
                // not as a service fault.
                return new ErrorResponse("DMConcurrencyException", e).Xml;
            }
        }

        /// <summary>
        /// Contract members the tests never call throw NotSupportedException.
        /// </summary>
        public string Delete(string mtd, string filename) { throw new NotSupportedException(); }

        public string GetXmlFileInfo(string mtd, string filename)
        {
            // The category comes from the descriptor, while the file name comes from the separate
            // argument.
            IXmlFileInfo info = new LocalXmlPersist().GetXmlFileInfo(new XmlFileSpec(new MessageTypeDescriptorReader(mtd)["Category"], filename));
            SuccessResponse response = new SuccessResponse("GetXmlFileInfo");
            response.ReturnParams.Add(new ReturnParam("Exists", info.Exists ? "true" : "false", "xsd:boolean"));
            response.ReturnParams.Add(new ReturnParam("LastWriteTime", info.LastWriteTime.Ticks.ToString(CultureInfo.InvariantCulture), "xsd:datetime"));
            response.ReturnParams.Add(new ReturnParam("Xml", info.Xml, "xsd:string"));
            return Compress ? StringCompressor.Compress(response.Xml) : response.Xml;
        }

        public DateTime LastWrite(string category, string filename) { throw new NotSupportedException(); }

        public string WriteSingleNode(string category, string fileSpec, string xpath, string value)
        {
            // Works on the file path built from category and file spec directly, with no
            // descriptor involved.
            new XmlNodeValueReaderWriter().WriteSingleNode(ServerLocator.BuildLocalFilePath(category, fileSpec), xpath, value);
            return new SuccessResponse("WriteSingleNode").Xml;
        }

        public string ReadSingleNode(string category, string fileSpec, string xpath) { throw new NotSupportedException(); }
        public string DeleteNodes(string category, string fileSpec, string xpath) { throw new NotSupportedException(); }
        public string ReadOuterXml(string category, string fileSpec, string xpath) { throw new NotSupportedException(); }
    }

    public class DMDataTests
    {
        /// <summary>
        /// _root is the temporary data root; _server is the DMServer folder under the version
        /// folder.
        /// </summary>
        string _root, _server;

        [OneTimeSetUp]
        public void MakeDataRoot()
        {
            _root = Path.Combine(Path.GetTempPath(), "dmdata-" + Guid.NewGuid().ToString("N"));
            // Set before VersionLocator is read, and teardown deletes only _root, so every file
            // the tests write has to land under this folder.
            Environment.SetEnvironmentVariable(LibraryManager.DataRootVariable, _root);
            _server = Path.Combine(new VersionLocator().FolderPath, "DMServer");
            // Queries/System and Queries/User back the SystemQuery and UserQuery categories used
            // below, as the escape check and the remote save show; Settings holds the settings
            // files.
            foreach (string sub in new[] { "Queries/System", "Queries/User", "Settings/Default" })
                Directory.CreateDirectory(Path.Combine(_server, sub));
        }

        [OneTimeTearDown]
        public void DropDataRoot()
        {
            Environment.SetEnvironmentVariable(LibraryManager.DataRootVariable, null);
            Directory.Delete(_root, true);
        }

        [Test]
        public void LocalPersistSavesReadsAndDeletesByCategory()
        {
            LocalXmlPersist persist = new LocalXmlPersist();
            XmlFileSpec spec = new XmlFileSpec("UserQuery", "Unpaid.xml");
            // Save returns the write time it stamped, and the reader must report that same value;
            // the XML comes back reserialized with double quotes and a space before the slash.
            DateTime first = persist.Save(spec, "<Query Name='Unpaid'/>");
            IXmlFileInfo info = new LocalXmlFileReader().Read(spec);
            Assert.IsTrue(info.Exists);
            Assert.AreEqual(first, info.LastWriteTime);
            Assert.AreEqual("<Query Name=\"Unpaid\" />", info.Xml);

            // A save conditioned on the time just returned succeeds; the next one claims a time
            // five seconds older, conflicts, and leaves the Rev version in place.
            persist.Save(spec, first, "<Query Name='Unpaid' Rev='2'/>");
            Assert.Throws<DMConcurrencyException>(() => persist.Save(spec, first.AddSeconds(-5), "<Query/>"));
            StringAssert.Contains("Rev", persist.GetXmlFileInfo(spec).Xml);

            // A file name that climbs out of its category folder is refused, and nothing appears
            // in the sibling System folder.
            Assert.Throws<ArgumentException>(() => persist.Save(new XmlFileSpec("UserQuery", "../System/Evil.xml"), "<x/>"));
            Assert.IsFalse(File.Exists(Path.Combine(_server, "Queries", "System", "Evil.xml")));

            // After deletion the info reports no file, and LastWrite falls back to
            // DateTime.MinValue.
            persist.Delete(spec);
            Assert.IsFalse(persist.GetXmlFileInfo(spec).Exists);
            Assert.AreEqual(DateTime.MinValue, persist.LastWrite(spec));
        }

        [Test]
        public void NodeReaderWriterAndFileInfoConvert()
        {
            string file = Path.Combine(_server, "Settings", "Nodes.xml");
            File.WriteAllText(file, "<Settings><Path Server='old'/><Old Delete='true'/></Settings>");
            XmlNodeValueReaderWriter rw = new XmlNodeValueReaderWriter();
            rw.WriteSingleNode(file, "//Path/@Server", "new");
            Assert.AreEqual("new", rw.ReadSingleNode(file, "//Path/@Server"));
            // Deletes every element whose Delete attribute is 'true', so Old is gone and its outer
            // XML reads back as an empty string.
            rw.DeleteNodes(file, "//*[@Delete='true']");
            Assert.AreEqual("", rw.ReadOuterXml(file, "//Old"));

            // The Settings category maps to the folder just written, so this reads the edited
            // file; ToXml then FromXml must keep all three fields.
            IXmlFileInfo info = new LocalXmlPersist().GetXmlFileInfo(new XmlFileSpec("Settings", "Nodes.xml"));
            IXmlFileInfo back = XmlFileInfoConvert.FromXml(XmlFileInfoConvert.ToXml(info));
            Assert.AreEqual(info.Exists, back.Exists);
            Assert.AreEqual(info.LastWriteTime, back.LastWriteTime);
            Assert.AreEqual(info.Xml, back.Xml);
        }

        [Test]
        public void NodeWriterDeletesTheSelectedAttributes()
        {
            string file = Path.Combine(_server, "Settings", "Attributes.xml");
            File.WriteAllText(file, "<Settings><Path Server='old' Local='c'/></Settings>");
            // DeleteNodes also takes an attribute selection: Server is removed and Local stays.
            new XmlNodeValueReaderWriter().DeleteNodes(file, "//Path/@Server");
            Assert.AreEqual("<Path Local=\"c\" />", new XmlNodeValueReaderWriter().ReadOuterXml(file, "//Path"));
        }

        static int FreePort()
        {
            // Port 0 lets the OS pick a free loopback port, which is read and released so the
            // service can bind it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Test]
        public void RemoteClientsReachTheServerAtTheConfiguredAddress()
        {
            IKeyedValues settings = DataRegistry.OpenKeyedValueSet(DataScope.LocalMachine, "DocumentManagement", "DVServices");
            // Stored before the endpoints are built below, so the bindings use this port.
            settings.SetValue("Server", "Port", FreePort().ToString(CultureInfo.InvariantCulture));
            ServerSide server = new ServerSide();
            // CompressDMXml under this key is switched off later and removed again in the finally
            // block.
            RegistryKey general = Registry.LocalMachine.CreateSubKey(@"Software\Timberline\General");
            // The service behavior is InstanceContextMode.Single, so this one ServerSide instance
            // answers every call and its Received list stays visible to the test.
            using (ServiceHost host = new ServiceHost(server))
            {
                foreach (Type contract in new[] { typeof(IXmlPersistService), typeof(IXmlNodeValueService) })
                {
                    System.ServiceModel.Channels.Binding binding = null;
                    EndpointAddress address = null;
                    // Fills binding and address by contract name; the host listens on the
                    // address's URI.
                    DVClientConfiguration.GetBinding(contract.Name, ref binding, ref address);
                    host.AddServiceEndpoint(contract, binding, address.Uri);
                }
                host.Open();
                try
                {
                    File.WriteAllText(Path.Combine(_server, "Settings", "DocumentManagement.xml"), "<Settings Company='A'/>");
                    // Goes through the node-value service, which writes the settings file on the
                    // server; the assert then reads it from disk.
                    new SettingsNodeValueReaderWriter().WriteSingleNode("//Settings/@Company", "B");
                    StringAssert.Contains("Company=\"B\"", File.ReadAllText(Path.Combine(_server, "Settings", "DocumentManagement.xml")));

                    // A conditional save, then a plain one on the same persist object.
                    RemoteXmlPersist persist = new RemoteXmlPersist();
                    XmlFileSpec spec = new XmlFileSpec("SystemQuery", "Open.xml");
                    // DateTime.MinValue still gives a conditional save, since its ticks encode as
                    // a non-empty value.
                    DateTime written = persist.Save(spec, DateTime.MinValue, "<Query Rev='1'/>");
                    // Moving the file's time a minute ahead makes any save still conditioned on
                    // the first time conflict, so the plain save below must succeed.
                    File.SetLastWriteTime(Path.Combine(_server, "Queries", "System", "Open.xml"), written.AddMinutes(1));
                    persist.Save(spec, "<Query Rev='2'/>");
                    Assert.IsNull(server.Received[1]["LastWriteTime"]);

                    // Client and server follow the same compression switch.
                    general.SetValue("CompressDMXml", "false");
                    // Switched off on both sides at once; otherwise the reader would get
                    // compressed XML it does not expect, or expect compression it does not get.
                    server.Compress = false;
                    Assert.AreEqual("<Query Rev=\"2\" />", new RemoteXmlFileReader().Read(spec).Xml);
                }
                finally
                {
                    // Cleanup runs even when an assert fails, so the registry value and the port
                    // key never reach later runs.
                    general.DeleteValue("CompressDMXml", false);
                    settings.RemoveKey("Server", "Port");
                }
            }
        }
    }
}
