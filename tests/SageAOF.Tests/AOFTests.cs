/*
 * Exercises an agent framework through a small AddAgent, which reads "n" from a working set, adds
 * Step and writes the sum back, and also exposes a validator message target. Agents are run
 * directly, inside composites, after being loaded from a factory XML file, after serialization,
 * and through a licensed service. Further tests cover persisted settings, the settings
 * coordinator's save message, transaction events and a sortable data view. One setup step points
 * the data root at a fresh temporary folder shared by all tests in the fixture, so the XML files
 * the tests write never touch real configuration.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using NUnit.Framework;
using Sage.AOF;
using Sage.Configuration;
using Sage.Messaging;

namespace SageAOF.Tests
{
    /// <summary>
    /// Declares "n" as an Int32 input and output, and registers Validator as a message target at
    /// Local working-set scope. LastValidation is static, so a test can read the argument from
    /// whichever instance received the message.
    /// </summary>
    [AgentInput("n", "System.Int32"), AgentOutput("n", "System.Int32")]
    [AgentTargets("Validator", WorkingSetScope.Local)]
    public class AddAgent : Agent
    {
        public static Exception LastValidation;
        public int Step { get; set; } = 1;
        /// <summary>
        /// The cast throws if "n" is missing or is not an int. With n = 1 and the default Step of
        /// 1, the stored value becomes 2.
        /// </summary>
        protected override void OnActivate() { workingSet.SetValue("n", (int)workingSet.GetValue("n") + Step); }
        void Validator(IMessageTypeDescriptorReader reader, object argument) { LastValidation = (Exception)argument; }
    }

    [AgentFactory]
    public class TestFactory : IAgentFactory
    {
        [AgentId("add")] public IAgent Add() { return new AddAgent(); }
        /// <summary>
        /// GetAgent does not call Add itself; it hands the id to a new ReflectionAgentFactory. The
        /// factory-XML test depends on that lookup returning an AddAgent for "add".
        /// </summary>
        public IAgent GetAgent(string agentId) { return new ReflectionAgentFactory().GetAgent(agentId); }
    }

    // The test's own service and its own key; the product's services and keys are not used.
    public class TestService : ServiceBase
    {
        protected override void InitializeFactory() { Factory = new ReflectionAgentFactory(); }
        /// <summary>
        /// The runtime key is the string a caller must present; the service test passes the same
        /// string to get a licensed service.
        /// </summary>
        protected override string RuntimeLicense { get { return "test-service-key"; } }
        protected override string DeveloperLicense { get { return null; } }
    }

    public class Prefs { public int Width; }

    [TestFixture]
    public class AOFTests
    {
        /// <summary>
        /// CreateDirectory does nothing if the folder already exists, so tests may ask for the same
        /// name more than once.
        /// </summary>
        static string Dir(string name)
        {
            string dir = Path.Combine(LibraryManager.DataRoot, name);
            Directory.CreateDirectory(dir);
            return dir;
        }

        [OneTimeSetUp]
        public void DataRoot()
        {
            // The variable is set once for the whole fixture and is not cleared here.
            Environment.SetEnvironmentVariable(LibraryManager.DataRootVariable, Path.Combine(Path.GetTempPath(), "SageAOF.Tests." + Guid.NewGuid().ToString("N")));
        }

        [Test]
        public void CompositeAgentRunsStepsAndItsTargetsGetTaskSessionMessages()
        {
            // n starts at 1 and the two steps add 1 and then 10, giving 12.
            TaskSession session = new TaskSession();
            session.AddValue("n", 1);
            CompositeAgent composite = new CompositeAgent();
            composite.AddAgent(new AddAgent());
            composite.AddAgent(new AddAgent { Step = 10 });
            composite.Activate(session);
            Assert.AreEqual(12, session.GetValue("n"));

            // Both agents in the composite answer the validation message, so two successes come
            // back. LastValidation holds the exception that was sent.
            string responses = session.SendValidation(new Exception("bad value"));
            Assert.AreEqual(2, new MessageResponseCollection(responses).SuccessCount);
            Assert.AreEqual("bad value", AddAgent.LastValidation.Message);
        }

        [Test]
        public void ActivationErrorNamesTheFailedStep()
        {
            // An empty WorkingSet has no "n", so activation fails. The thrown Exception names the
            // ValidateInputs step and wraps the ArgumentException.
            Exception e = Assert.Throws<Exception>(() => new AddAgent().Activate(new WorkingSet()));
            StringAssert.Contains("ValidateInputs", e.Message);
            Assert.IsInstanceOf<ArgumentException>(e.InnerException);
        }

        [Test]
        public void TaskSessionOfAppDomainScopeSendsToTheBoardItsAgentsUse()
        {
            // With AppDomain scope, the session sends on the same board the agent's target joined.
            // The agent is disposed only after the send, so it is still registered when the
            // message arrives.
            TaskSession session = new TaskSession { Scope = WorkingSetScope.AppDomain };
            session.AddValue("n", 1);
            AddAgent agent = new AddAgent();
            agent.Activate(session);
            session.SendValidation(new Exception("app domain"));
            agent.Dispose();
            Assert.AreEqual("app domain", AddAgent.LastValidation.Message);
        }

        [Test]
        public void AgentsFromFactoryXmlReflectionAndSerializer()
        {
            string dir = Dir("AgentFactories");
            // The XML maps the name "tests" to TestFactory in this assembly, which
            // AgentFactoryProvider reads from the folder.
            File.WriteAllText(Path.Combine(dir, "factories.xml"),
                "<AgentFactories><AgentFactory Name='tests' Assembly='SageAOF.Tests' Type='SageAOF.Tests.TestFactory'/></AgentFactories>");
            AddAgent add = (AddAgent)new AgentFactoryProvider(dir).GetFactory("tests").GetAgent("add");
            add.Step = 5;
            CompositeAgent composite = new CompositeAgent();
            composite.AddAgent(add);

            // Step 5 must survive serialization of the composite and its sub-agent: 1 + 5 = 6.
            IAgent copy = AgentSerializer.Deserialize(AgentSerializer.Serialize(composite));
            WorkingSet workingSet = new WorkingSet();
            workingSet.AddValue("n", 1);
            copy.Activate(workingSet);
            Assert.AreEqual(6, workingSet.GetValue("n"));
        }

        [Test]
        public void AgentPropertyWithAnApostropheSurvivesSerialization()
        {
            // An apostrophe in a property value must come back unchanged after passing through the
            // serialized form.
            IAgent copy = AgentSerializer.Deserialize(AgentSerializer.Serialize(new AddAgent { InstanceName = "Bob's add" }));
            Assert.AreEqual("Bob's add", ((AddAgent)copy).InstanceName);
        }

        [Test]
        public void SerializedDataWithoutComponentGivesNoAgent()
        {
            // Serialized data with no component entry yields null rather than an exception.
            Assert.IsNull(AgentSerializer.Deserialize("<SubAgents/>"));
        }

        [Test]
        public void ServiceRunsCommandOnlyForALicensedCaller()
        {
            // services.xml is written under the user configuration location, in
            // AOFServices/Domain, where Services.DomainServices looks up "calc".
            string dir = Path.Combine(LibraryManager.UserConfigLocation, "AOFServices", "Domain");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "services.xml"),
                "<Services><Service Name='calc' Assembly='SageAOF.Tests' Type='SageAOF.Tests.TestService'/></Services>");

            IService licensed = Services.DomainServices.Service("calc", new[] { "test-service-key" });
            // The "add" agent runs with n = 1, and the Hashtable returns only the listed output
            // names, here n = 2.
            Hashtable output = licensed.ExecuteAndReturn("add", new Hashtable { { "n", 1 } }, new[] { "n" });
            Assert.AreEqual(2, output["n"]);

            // With no keys, getting the service still succeeds, but executing a command throws
            // LicenseException.
            IService unlicensed = Services.DomainServices.Service("calc", new string[0]);
            Assert.Throws<LicenseException>(() => unlicensed.Execute("add"));
        }

        [Test]
        public void UnknownServiceNameGivesNoService()
        {
            // A folder with no services.xml gives null for any name.
            Assert.IsNull(new ServiceFactory(Dir("NoServices")).Service("none", new string[0]));
        }

        [Test]
        public void SettingsStoreLoadAndSaveOnRequest()
        {
            // A second instance with the same name and file must load the 42 that the first
            // instance saved.
            PersistedSettings<Prefs> stored = new PersistedSettings<Prefs>("SageAOF.Tests", "prefs.xml");
            stored.Data.Width = 42;
            Assert.IsTrue(stored.Save());
            PersistedSettings<Prefs> loaded = new PersistedSettings<Prefs>("SageAOF.Tests", "prefs.xml");
            Assert.IsTrue(loaded.Load());
            Assert.AreEqual(42, loaded.Data.Width);

            WorkingSet workingSet = new WorkingSet();
            SettingsCoordinator coordinator = new SettingsCoordinator(workingSet);
            bool saved = false;
            coordinator.Save += (s, e) => saved = true;
            // Sending the coordinator's save message on the AppDomain board raises its Save event.
            // Dispose is called only after the send.
            workingSet.MessageBoard(WorkingSetScope.AppDomain).SendMessage(new MessageTypeDescriptor(Constants.RaiseSaveforSettingsCoordinator).Xml, null);
            coordinator.Dispose();
            Assert.IsTrue(saved);
        }

        [Test]
        public void TransactionCommitAbortAndRefusedCommit()
        {
            TransactionController controller = new TransactionController();
            string log = "";
            controller.TransactionCommitted += (s, e) => log += "c";
            controller.TransactionAborted += (s, e) => log += "a";
            controller.BeginTransaction();
            controller.CommitTransaction();
            controller.BeginTransaction();
            controller.AbortTransaction();
            // After one commit ("c") and one abort ("a"), a cancelling CanCommit handler makes the
            // next commit throw. No further event fires, so the log stays "ca".
            controller.CanCommit += (s, e) => e.Cancel = true;
            controller.BeginTransaction();
            Assert.Throws<InvalidOperationException>(() => controller.CommitTransaction());
            Assert.AreEqual("ca", log);
        }

        [Test]
        public void SortableDataViewSortsDescendingWithEmptyLast()
        {
            DataTable table = new DataTable();
            table.Columns.Add("v", typeof(string));
            foreach (string v in new[] { "b", "", "c", "a" }) table.Rows.Add(v);
            SortableDataView view = new SortableDataView(table.DefaultView);
            // Rows b, "", c and a come out in the order c, b, a, "".
            view.Sort("v", ListSortDirection.Descending);
            Assert.AreEqual(new[] { "c", "b", "a", "" }, Enumerable.Range(0, 4).Select(i => (string)((DataRowView)view[i])["v"]).ToArray());
        }

        [Test]
        public void SortedViewReportsAnEditedRowAtItsSortedPosition()
        {
            DataTable table = new DataTable();
            table.Columns.Add("v", typeof(string));
            table.Columns.Add("note", typeof(string));
            foreach (string v in new[] { "b", "c", "a" }) table.Rows.Add(v, "");
            SortableDataView view = new SortableDataView(table.DefaultView);
            view.Sort("v", ListSortDirection.Ascending);
            ListChangedEventArgs changed = null;
            view.ListChanged += (s, e) => changed = e;
            // Rows[2] is "a", which sorts first. NewIndex reports its position in the sorted view,
            // 0, not its table position, 2.
            table.Rows[2]["note"] = "edited";
            Assert.AreEqual(ListChangedType.ItemChanged, changed.ListChangedType);
            Assert.AreEqual("a", ((DataRowView)view[changed.NewIndex])["v"]);
        }
    }
}
