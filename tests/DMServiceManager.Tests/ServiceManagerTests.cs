/*
 * Routes ServiceManager questions and events through a catalog staged under a temporary data root
 * to the small targets defined here. Those targets answer by writing ReturnValue or a counter into
 * the ServiceState they are handed. The ServiceID in ContextXml picks the catalog message, and the
 * manager's typed Get calls read the state back or throw on an error response. SystemSP, declared
 * in the test assembly itself, is copied into the shared libraries folder so
 * StoredProcsNameResolver has a procedure class to reflect over.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using NUnit.Framework;
using Sage.Configuration;
using Sage.Messaging;
using VelraZo.DMServiceManager;

namespace DMServiceManager.Tests
{
    /// <summary>
    /// A DM service as the service extensions write them: reads the ServiceID element of ContextXml
    /// and the Parameters of the state, answers in ReturnValue.
    /// </summary>
    public class FieldServiceTarget : IMessageTargetWithReturn
    {
        /// <summary>
        /// Takes Field from the first element anywhere in ContextXml that carries a ServiceID; an
        /// absent Field reads as empty and yields an error response. HasField answers whether
        /// Parameters has that key, and every other message describes the field: Field Invoice with
        /// Parameters {Invoice: 20} gives Invoice (20).
        /// </summary>
        public string ReceiveMessage(string xmlTypeDescriptor, object argument)
        {
            ServiceState state = (ServiceState)argument;
            XmlDocument context = new XmlDocument();
            context.LoadXml((string)state["ContextXml"]);
            string field = ((XmlElement)context.SelectSingleNode("//*[@ServiceID]")).GetAttribute("Field");
            IDictionary lengths = (IDictionary)state["Parameters"];
            if (field.Length == 0)
            {
                return new ErrorResponse("FieldServiceTarget", new ArgumentException("no Field")).Xml;
            }
            if (new MessageTypeDescriptorReader(xmlTypeDescriptor).MessageId == "HasField")
            {
                state["ReturnValue"] = lengths.Contains(field);
            }
            else
            {
                // A Hashtable gives null for a missing key, which prints as empty parentheses.
                state["ReturnValue"] = field + " (" + lengths[field] + ")";
            }
            return new SuccessResponse("FieldServiceTarget").Xml;
        }
    }

    /// <summary>A listener of a service event: counts the events in the state it is sent.</summary>
    public class DescriptionsListener : IMessageTarget
    {
        public void ReceiveMessage(string xmlTypeDescriptor, object argument)
        {
            ServiceState state = (ServiceState)argument;
            // EventsSeen is null before the first event, so the count starts from 0; the state
            // outlives each send, so two events leave 2.
            state["EventsSeen"] = (int)(state["EventsSeen"] ?? 0) + 1;
        }
    }

    [TestFixture, NonParallelizable]
    public class ServiceManagerTests
    {
        private static readonly string Data = Path.Combine(TestContext.CurrentContext.TestDirectory, "Data");
        private string _root;

        [OneTimeSetUp]
        public void InstallClientFolder()
        {
            _root = Path.Combine(Path.GetTempPath(), "DMServiceManagerTests_" + System.Diagnostics.Process.GetCurrentProcess().Id);
            Environment.SetEnvironmentVariable("DM_DATA_ROOT", _root);
            string client = Path.Combine(new VersionLocator().FolderPath, "DMClient");
            Directory.CreateDirectory(client);
            foreach (string file in new[] { "DMClientCatalog.xml", "ServiceCatalog.xml" })
            {
                // File.Copy without overwrite throws if the file is already there.
                File.Copy(Path.Combine(Data, file), Path.Combine(client, file));
            }
            Directory.CreateDirectory(LibraryManager.SharedLibrariesLocation);
            // The assembly holding SystemSP below, that is this test assembly, is copied under the
            // file name the resolver's answer is expected to show.
            File.Copy(typeof(VelraZo.DMData.SystemSP).Assembly.Location,
                      Path.Combine(LibraryManager.SharedLibrariesLocation, "DM.StoredProcedures.System.dll"));
        }

        [OneTimeTearDown]
        public void DeleteDataRoot()
        {
            Directory.Delete(_root, true);
        }

        [Test]
        public void ServiceIdInContextXmlReachesTheCatalogTargetAndItsAnswerIsReturned()
        {
            using (ServiceManager manager = new ServiceManager())
            {
                manager.ServiceState["Parameters"] = new Hashtable { { "Invoice", 20 } };
                manager.ServiceState["ContextXml"] = "<Index><Description ServiceID=\"Describe\" Field=\"Invoice\"/></Index>";
                Assert.AreEqual("Invoice (20)", manager.GetStringResponse());

                manager.ServiceState["ContextXml"] = "<Index><Active ServiceID=\"HasField\" Field=\"Vendor\"/></Index>";
                Assert.IsFalse(manager.GetBooleanResponse());
                manager.ServiceState["ContextXml"] = "<Index><Active ServiceID=\"HasField\" Field=\"Invoice\"/></Index>";
                Assert.IsTrue(manager.GetBooleanResponse());
            }
        }

        [Test]
        public void ServiceErrorIsThrownToTheCaller()
        {
            using (ServiceManager manager = new ServiceManager())
            {
                manager.ServiceState["Parameters"] = new Hashtable();
                manager.ServiceState["ContextXml"] = "<Index><Description ServiceID=\"Describe\" Field=\"\"/></Index>";
                // An empty Field makes the target return an error response, which surfaces as an
                // exception to the caller.
                Assert.Throws<MessageResponseErrorException>(() => manager.GetStringResponse());
            }
        }

        [Test]
        public void ServiceEventReachesItsListeners()
        {
            using (ServiceManager manager = new ServiceManager())
            {
                manager.SendServiceEvent(ServiceEvents.UpdatedCustomDescriptions);
                manager.SendServiceEvent(ServiceEvents.UpdatedCustomDescriptions);
                Assert.AreEqual(2, manager.ServiceState["EventsSeen"]);
            }
        }

        [Test]
        public void StoredProcNameListsTheProcedureParameters()
        {
            string dll = Path.Combine(LibraryManager.SharedLibrariesLocation, "DM.StoredProcedures.System.dll");
            // The answer joins the library path, the class name and the procedure, with one
            // [!Type:@Name] entry per __param argument and its prefix dropped; the connection and
            // out arguments are left out.
            Assert.AreEqual(dll + ";VelraZo.DMData.SystemSP;spJob [!String:@Job] [!Int32:@Status]",
                            StoredProcsNameResolver.SystemName("spJob"));
        }
    }
}

namespace VelraZo.DMData
{
    /// <summary>
    /// Shaped as the stored-procedure classes StoredProcsNameResolver reflects over: the procedure's
    /// SQL parameters are the arguments named "__param...".
    /// </summary>
    public class SystemSP
    {
        /// <summary>
        /// Only the signature is read by the test.
        /// </summary>
        public static System.Data.DataSet spJob(object dbconnection, string __paramJob, int __paramStatus, out int recordsaffected)
        {
            recordsaffected = 0;
            return null;
        }
    }
}
