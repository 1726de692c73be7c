/*
 * Checks three things: that calls made through the routing workflow client reach an in-process WCF
 * service with their values intact, that binding configuration is chosen by interface name, and
 * that an empty dictionary round-trips through its XML form. The first two tests point the library
 * data root at a fresh temporary folder, so that settings written through DataRegistry go only
 * there. Each of them resets that environment variable and deletes the folder in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;
using cytenor;
using NUnit.Framework;
using Sage.Configuration;

namespace RoutingWorkflows.Tests
{
    // Takes what arrives at the workflow service's contract (the workflow runtime is absent under Mono).
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class ContractRecorder : RoutingWorkflows.ISequentialRoutingWorkflow
    {
        /// <summary>
        /// Each public field keeps the last argument of the matching operation, and
        /// InstanceContextMode.Single makes the host dispatch to this one object, so the test can
        /// read the fields after the calls return.
        /// </summary>
        public InvokeRoutingData Invoke; public RoutingSettingData Settings; public Guid TrackingId;
        public string ResponseType; public Guid ActorId; public string Comment; public List<Guid> Recipients;
        public RoutingDateOverrideData Dates;
        public void StartWorkflow(InvokeRoutingData invokeData, RoutingSettingData settings, Guid routeTrackingId) { Invoke = invokeData; Settings = settings; TrackingId = routeTrackingId; }
        /// <summary>
        /// The true returned here is the value the client's ReceiveResponse call hands back, which
        /// the test asserts.
        /// </summary>
        public bool ReceiveResponse(string responseType, Guid actorId, string comment, List<Guid> recipientsActedUpon) { ResponseType = responseType; ActorId = actorId; Comment = comment; Recipients = recipientsActedUpon; return true; }
        public void OverrideDateEvents(RoutingDateOverrideData data) { Dates = data; }
    }

    public class RoutingWorkflowsTests
    {
        [Test]
        public void WorkflowContractTakesWhatTheRoutingClientSends()
        {
            // The "N" format gives 32 hex digits with no dashes, so each run gets its own folder
            // and stored settings never leak between runs.
            string root = Path.Combine(Path.GetTempPath(), "routingwf-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable(LibraryManager.DataRootVariable, root);
            // Binding to port 0 makes the operating system pick a free port. The listener is
            // stopped right away so the service host can bind that port instead.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // The port is stored in invariant culture as the Defaults Port value under the
            // ServiceModel key. It is written before GetConfiguredInstance builds the client from
            // stored configuration.
            DataRegistry.OpenKeyedValueSet(DataScope.LocalMachine, "Accounting", "ServiceModel").SetValue("Defaults", "Port", port.ToString(CultureInfo.InvariantCulture));
            try
            {
                ContractRecorder recorder = new ContractRecorder();
                // The nested using blocks dispose the client before the host.
                using (ServiceHost host = new ServiceHost(recorder))
                using (SequentialRoutingWorkflowClient client = SequentialRoutingWorkflowClient.GetConfiguredInstance())
                {
                    // The host endpoint reuses the client's own binding and address, so both ends
                    // agree on transport and encoding. Open must come after the endpoint is added.
                    host.AddServiceEndpoint(typeof(RoutingWorkflows.ISequentialRoutingWorkflow), client.Endpoint.Binding, client.Endpoint.Address.Uri);
                    host.Open();
                    Guid trackingId = Guid.NewGuid(), actor = Guid.NewGuid(), skipped = Guid.NewGuid();
                    RoutingSettingData settings = new RoutingSettingData { Name = "AP approval", Sequential = true };
                    // These calls are synchronous and the host has a single instance, so once they
                    // return the recorder already holds every value checked below.
                    client.StartWorkflow(new InvokeRoutingData { DocumentTitle = "Invoice 42", ThresholdValue = 250.5, DueAlertEnabled = true }, settings, trackingId);
                    Assert.IsTrue(client.ReceiveResponse("Skip", actor, "away", new[] { skipped }));
                    client.OverrideDateEvents(new RoutingDateOverrideData { OverrideDueOn = true, DueOn = new DateTime(2030, 1, 2) });

                    // 250.5 is exactly representable as a double, so the exact equality on
                    // ThresholdValue holds after serialization.
                    Assert.AreEqual(trackingId, recorder.TrackingId);
                    Assert.AreEqual("Invoice 42", recorder.Invoke.DocumentTitle);
                    Assert.AreEqual(250.5, recorder.Invoke.ThresholdValue);
                    Assert.IsTrue(recorder.Invoke.DueAlertEnabled);
                    Assert.AreEqual("AP approval", recorder.Settings.Name);
                    Assert.IsTrue(recorder.Settings.Sequential);
                    Assert.AreEqual("Skip", recorder.ResponseType);
                    Assert.AreEqual(actor, recorder.ActorId);
                    Assert.AreEqual("away", recorder.Comment);
                    CollectionAssert.AreEqual(new[] { skipped }, recorder.Recipients);
                    Assert.IsTrue(recorder.Dates.OverrideDueOn);
                    Assert.AreEqual(new DateTime(2030, 1, 2), recorder.Dates.DueOn);
                }
            }
            finally
            {
                // Setting the variable to null removes it for later tests; the folder is deleted
                // only if something created it.
                Environment.SetEnvironmentVariable(LibraryManager.DataRootVariable, null);
                if (Directory.Exists(root)) Directory.Delete(root, true);
            }
        }

        [Test]
        public void WorkflowClientsGetTheContextBindingOfTheChosenKind()
        {
            string root = Path.Combine(Path.GetTempPath(), "routingwf-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable(LibraryManager.DataRootVariable, root);
            try
            {
                // Only IRoutingWorkflowPing gets a stored Binding value of "netTcp".
                // ISequentialRoutingWorkflow has none, and the assertions expect the http kind for
                // it.
                DataRegistry.OpenKeyedValueSet(DataScope.LocalMachine, "Accounting", "ServiceModel").SetValue("IRoutingWorkflowPing", "Binding", "netTcp");
                Binding tcp = null, http = null;
                EndpointAddress tcpAddress = null, httpAddress = null;
                AccountingServerServiceModelConfiguration.GetBinding("IRoutingWorkflowPing", ref tcp, ref tcpAddress);
                AccountingServerServiceModelConfiguration.GetBinding("ISequentialRoutingWorkflow", ref http, ref httpAddress);

                // Where the context bindings are missing (Mono) the plain binding of the kind is given.
                Type tcpContext = typeof(NetTcpBinding).Assembly.GetType("System.ServiceModel.NetTcpContextBinding");
                // Both context binding types are looked up by name in the System.ServiceModel
                // assembly; GetType returns null when they are absent there.
                Type httpContext = typeof(NetTcpBinding).Assembly.GetType("System.ServiceModel.BasicHttpContextBinding");
                // When the context type exists it must be the binding returned; otherwise the
                // plain binding of the same kind is expected.
                Assert.AreEqual(tcpContext ?? typeof(NetTcpBinding), tcp.GetType());
                Assert.AreEqual(httpContext ?? typeof(BasicHttpBinding), http.GetType());
                // No Port value is written in this test, so both addresses are expected on port
                // 8731, with the interface name as the path.
                Assert.AreEqual("net.tcp://127.0.0.1:8731/IRoutingWorkflowPing", tcpAddress.Uri.ToString());
                Assert.AreEqual("http://127.0.0.1:8731/ISequentialRoutingWorkflow", httpAddress.Uri.ToString());
            }
            finally
            {
                Environment.SetEnvironmentVariable(LibraryManager.DataRootVariable, null);
                if (Directory.Exists(root)) Directory.Delete(root, true);
            }
        }

        [Test]
        public void AnEmptyContextComesBackFromItsXml()
        {
            Dictionary<string, string> read = new Dictionary<string, string>();
            // The empty dictionary is turned into XML and read back into a fresh dictionary passed
            // by ref, which must stay empty.
            RulesBasedRoutingSupport.DictionarySerializer.GetDictionary(RulesBasedRoutingSupport.DictionarySerializer.GetXml(new Dictionary<string, string>()), ref read);
            Assert.AreEqual(0, read.Count);
        }
    }
}
