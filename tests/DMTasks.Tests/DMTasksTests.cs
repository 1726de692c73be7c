/*
 * Builds a throwaway data root and runs the document-management plug-in's tasks against it inside
 * a real shell window. The one-time setup lays out the server and client folders and rewrites the
 * shipped settings so the current Windows user is a privileged operator who may classify. It also
 * saves one user query, points the services at free loopback ports, opens the services host
 * in-process, and only then creates the shell and the driver. The tests send task messages on the
 * shell's local board, build task folders and task windows from task XML, and drive the query and
 * scan screens through their controls. The Order attributes matter: the driver is initialized in
 * the first test, and the Find test reuses the query form the previous test left open. The helpers
 * at the end close message boxes on a timer, sample screen pixels and walk control trees.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using NUnit.Framework;
using Sage.Configuration;
using Sage.Messaging;
using Sage.UI.AppShell;
using Cypress.DVA;
using VelraZo.DMPresentation;
using VelraZo.DMQuery;
using VelraZo.DMTasks;

namespace DMTasks.Tests
{
    /// <summary>
    /// The DM plug-in in the shell stand-in, over 006's services opened in-process by the example
    /// host (RefCount for the task monitor, the settings and query files). One data root per run.
    /// </summary>
    [TestFixture, NonParallelizable]
    public class DMTasksTests
    {
        /// <summary>
        /// The task id used as the settings task; starting it takes the settings lock, and exiting
        /// it gives the lock back.
        /// </summary>
        const string SettingsTaskId = "ANNA-BORIS-CLARA-DIEGO-ELENA-FELIX";
        /// <summary>
        /// Unique per run and removed with all its contents in the teardown, so nothing written by
        /// the tests outlives the fixture.
        /// </summary>
        string _root;
        /// <summary>
        /// The running services host; it is disposed last, after the driver and the shell that talk
        /// to it.
        /// </summary>
        IDisposable _host;
        AppShellWindow _shell;
        AppDriver _driver;

        [OneTimeSetUp]
        public void Install()
        {
            // Format "N" gives the GUID as 32 hex digits without dashes, which keeps the folder
            // name short and unique.
            _root = Path.Combine(Path.GetTempPath(), "dmtasks-" + Guid.NewGuid().ToString("N"));
            // Set before the version folder and the tsPath URL are resolved below, so that what
            // the fixture creates is looked up from this run's root.
            Environment.SetEnvironmentVariable(LibraryManager.DataRootVariable, _root);
            string version = new VersionLocator().FolderPath, bin = TestContext.CurrentContext.TestDirectory;
            string server = Path.Combine(version, "DMServer");
            // "../DMClient" makes a DMClient folder beside DMServer, which the client-file copies
            // just below need as their target.
            foreach (string sub in new[] { "Queries/System", "Queries/User", "Settings/Default", "Temp", "LogFiles", "../DMClient" })
                Directory.CreateDirectory(Path.Combine(server, sub));
            // File.Copy without overwrite throws if a file is already there, so this relies on a
            // freshly made version folder.
            foreach (string file in Directory.GetFiles(Path.Combine(bin, "DMClient")))
                File.Copy(file, Path.Combine(version, "DMClient", Path.GetFileName(file)));
            // Task leases of ten minutes: under Mono each keep-alive is refused (LogonUser) with a message box on the lease's thread.
            File.WriteAllText(Path.Combine(version, "DMClient", "DMServerName.xml"), File.ReadAllText(Path.Combine(bin, "DMClient", "DMServerName.xml")).Replace("LeaseInterval='3'", "LeaseInterval='600'"));
            // The default settings files go into Settings/Default, unchanged.
            foreach (string file in Directory.GetFiles(Path.Combine(bin, "Settings", "Default")))
                File.Copy(file, Path.Combine(server, "Settings", "Default", Path.GetFileName(file)));
            // The shipped settings with the Windows user as a privileged operator who may classify AP invoices.
            System.Xml.XmlDocument settings = new System.Xml.XmlDocument();
            // The shipped settings are read from the test output folder, edited in memory and
            // saved into the server folder, so the source file stays as shipped.
            settings.Load(Path.Combine(bin, "Settings", "DocumentManagement.xml"));
            // Replaces every operator with one whose logon and domain are those of the process
            // user, so this run's user is known to the server. Its user id is the same GUID that
            // the secured-operator entry appended to the first document type grants view, read and
            // classification rights.
            settings.SelectSingleNode("//Operators").InnerXml = "<Operator LogonID='" + Environment.UserName + "' Domain='" + Environment.UserDomainName
                + "' Name='Jane Doe' SageUserId='6f1c2a3b-0d4e-4f5a-8b6c-7d8e9fa0b1c2' SageUserName='jane' Email='jane@example.com' Delete='false'><Security Privileged='true' /></Operator>";
            ((System.Xml.XmlElement)settings.SelectSingleNode("//DocumentTypes/Document")).InnerXml += "<Security><Security><SecuredOperators><SecuredOperator SageId='6f1c2a3b-0d4e-4f5a-8b6c-7d8e9fa0b1c2' PermissionView='True' PermissionRead='True' PermissionClassification='True' /></SecuredOperators></Security></Security>";
            // Saved into the server's Settings folder, where the services read it.
            settings.Save(Path.Combine(server, "Settings", "DocumentManagement.xml"));
            // File.Copy does not create folders, so the folder the tsPath URL on the next line
            // points into has to exist first.
            Directory.CreateDirectory(Path.Combine(_root, "Accounting.System"));
            File.Copy(Path.Combine(bin, "DM.ico"), Paths.ResolveUrl("tsPath://Accounting.System/DM.ico"));
            // A user query without conditions. Its name becomes the task id
            // "DM-Query-UserQuery-Open invoices" that the lock tests start and the folder test
            // expects.
            Query query = new Query();
            query.QueryName = "Open invoices";
            query.Type = Query.QueryType.UserQuery;
            // Written as UTF-16 under Queries/User, with the file name matching the query name.
            File.WriteAllText(Path.Combine(server, "Queries", "User", "Open invoices.xml"), query.ToXmlString(), System.Text.Encoding.Unicode);

            // Port and endpoint are written before the host opens, since the host takes its
            // addresses from these values.
            IKeyedValues services = DataRegistry.OpenKeyedValueSet(DataScope.LocalMachine, "DocumentManagement", "DVServices");
            services.SetValue("Server", "Port", FreePort());
            // Each FreePort call asks for a new port, so the server port and this endpoint get
            // separate numbers.
            services.SetValue("Endpoints", "IXmlPersistService", "net.tcp://127.0.0.1:" + FreePort() + "/DocuVaultServices/XmlPersistService");
            _host = DocuVaultServicesHost.ServicesHost.Open();
            // With an idle time of zero, connections that are kept alive but idle are closed at
            // once rather than reused later.
            System.Net.ServicePointManager.MaxServicePointIdleTime = 0; // Mono's HTTP client may wait out its timeout on a kept-alive connection
            // The query screen extends the Windows search path variable "Path" when it closes.
            Environment.SetEnvironmentVariable("Path", Environment.GetEnvironmentVariable("PATH"));

            // Created after the host is open. The driver made next is not initialized here; the
            // first ordered test does that.
            _shell = new AppShellWindow("Shell1");
            _driver = new AppDriver();
        }

        [OneTimeTearDown]
        public void Remove()
        {
            // Disposal runs in reverse order of creation. The data-root variable is cleared before
            // the folder is deleted recursively.
            _driver.Dispose();
            _shell.Dispose();
            _host.Dispose();
            Environment.SetEnvironmentVariable(LibraryManager.DataRootVariable, null);
            Directory.Delete(_root, true);
        }

        static string FreePort()
        {
            // Port 0 lets the system pick any free loopback port. Reading the endpoint after Start
            // gives the number, and Stop frees it so the host can bind it later.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // Invariant culture keeps the digits plain, for example 52341 becomes "52341" with no
            // group separators.
            return port.ToString(CultureInfo.InvariantCulture);
        }

        string Send(string messageId, string taskId)
        {
            // Builds a message carrying the task as extended XML; an empty id gives "<Task
            // Id=''/>". The reply string is the response XML that callers parse with
            // MessageResponseCollection.
            IMessageTypeDescriptor mtd = new MessageTypeDescriptor(messageId);
            mtd.ExtendedXml = "<Task Id='" + taskId + "'/>";
            return _shell.LocalMessageBoard.SendMessage(mtd.Xml, null);
        }

        [Test, Order(1)]
        public void InitializeRegistersTheDriverOnTheShellsBoard()
        {
            // Initialize has to succeed before any DM message sent on the board gets an answer,
            // which is why this test runs first.
            Assert.IsTrue(_driver.Initialize(_shell));
            Assert.IsFalse(_shell.StatusBar.Visible);
            // A refresh reads the settings from the server and tells the shell the user is an operator.
            Send(AppDriver.DMRefreshSettings, "");
            // GetData returns an object, so the boxed value is compared with true.
            Assert.AreEqual(true, _shell.GlobalDataStore.GetData("DocumentManagement.IsOperator"));
        }

        [Test, Order(2)]
        public void ConfiguredPolicyFollowsTheSettings()
        {
            // The task's Enabled state follows DocumentManagementConfigured: it is read when the
            // policy is initialized and again after the settings-changed message.
            SDIWindowTask task = new SDIWindowTask();
            new DMSettings(_shell).DocumentManagementConfigured = true;
            ConfiguredTaskPolicy policy = new ConfiguredTaskPolicy();
            policy.Initialize(_shell, task);
            Assert.IsTrue(task.Enabled);
            // Setting the flag alone is not asserted. It is the DMSettingsChanged message that
            // makes the policy disable the task.
            new DMSettings(_shell).DocumentManagementConfigured = false;
            Send(AppDriver.DMSettingsChanged, "");
            Assert.IsFalse(task.Enabled);
        }

        [Test, Order(3)]
        public void SettingsTaskLocksOutOtherTasksUntilItExits()
        {
            // A start with no errors means the settings task now holds the lock.
            Assert.AreEqual(0, new MessageResponseCollection(Send(AppDriver.DMTaskStart, SettingsTaskId)).ErrorCount);
            // While the lock is held, a query task start comes back with exactly one error, and
            // that error names the lock holder, which here is the current user.
            MessageResponseCollection refused = new MessageResponseCollection(Send(AppDriver.DMTaskStart, "DM-Query-UserQuery-Open invoices"));
            Assert.AreEqual(1, refused.ErrorCount);
            StringAssert.Contains(Environment.UserName, refused.Errors.Item(0).Message);
            // Once the settings task exits, the lock is released and the same query task can
            // start.
            Send(AppDriver.DMTaskExit, SettingsTaskId);
            Assert.AreEqual(0, new MessageResponseCollection(Send(AppDriver.DMTaskStart, "DM-Query-UserQuery-Open invoices")).ErrorCount);
            // The task is exited so that later tests begin with no task running.
            Send(AppDriver.DMTaskExit, "DM-Query-UserQuery-Open invoices");
        }

        /// <summary>Two clients that took the settings lock at once keep out a task until both let go.</summary>
        [Test, Order(3)]
        public void SettingsLockOfTwoClientsLocksOutOtherTasks()
        {
            // Each monitor takes the settings lock for itself. Disposing them at the end of the
            // using block releases both, and only after that may the query task start.
            using (TaskMonitor first = new TaskMonitor())
            using (TaskMonitor second = new TaskMonitor())
            {
                first.LockSettings();
                second.LockSettings();
                Assert.AreEqual(1, new MessageResponseCollection(Send(AppDriver.DMTaskStart, "DM-Query-UserQuery-Open invoices")).ErrorCount);
            }
            Assert.AreEqual(0, new MessageResponseCollection(Send(AppDriver.DMTaskStart, "DM-Query-UserQuery-Open invoices")).ErrorCount);
            Send(AppDriver.DMTaskExit, "DM-Query-UserQuery-Open invoices");
        }

        [Test, Order(4)]
        public void QueryFolderListsTheSavedUserQueries()
        {
            // Both flags are set before the folder is built, because the folder reads them when it
            // initializes.
            new DMSettings(_shell).DocumentManagementConfigured = true;
            new DMSettings(_shell).DocumentManagementOperator = true;
            QueryTaskFolder folder = new QueryTaskFolder();
            // QueryType '2' with a dynamic provider builds one QueryTask for each saved query. At
            // this point the only one saved is the query written in Install.
            folder.Initialize(_shell, "<TaskInfo Name='My queries' QueryType='2'><DynamicProvider><TaskElement><TaskInfo Type='"
                + typeof(QueryTask).AssemblyQualifiedName + "' /></TaskElement></DynamicProvider></TaskInfo>");
            // Indexing comes before the count check, so an empty folder fails here with an
            // out-of-range exception.
            ITask task = folder.SubElements[0];
            Assert.AreEqual(1, folder.SubElements.Count);
            Assert.AreEqual("DM-Query-UserQuery-Open invoices", task.ID);
            Assert.AreEqual("Open invoices", ((QueryTask)task).QueryName);
        }

        /// <summary>A saved query reaches the shell's query folder: the query screen posts its refresh on the shell's named board.</summary>
        [Test, Order(5)]
        public void QueryScreensRefreshReachesTheFolderOverTheShellsBroadcastBoard()
        {
            // Registers the desktop broadcast proxy in the shared messaging configuration, so the
            // query screen's refresh can travel over the shell's named board.
            string proxies = Path.Combine(LibraryManager.SharedConfigLocation, "Messaging", "Version 3.0", "SupportedProxies");
            Directory.CreateDirectory(proxies);
            File.WriteAllText(Path.Combine(proxies, "DesktopShell.xml"), "<SupportedProxies><SupportedProxy Assembly='Sage.UI.AppShell' Type='"
                + typeof(DesktopBroadcastProxySupport).FullName + "'/></SupportedProxies>");
            QueryTaskFolder folder = new QueryTaskFolder();
            folder.Initialize(_shell, "<TaskInfo Name='My queries' QueryType='2'><DynamicProvider><TaskElement><TaskInfo Type='"
                + typeof(QueryTask).AssemblyQualifiedName + "' /></TaskElement></DynamicProvider></TaskInfo>");
            Assert.AreEqual(1, folder.SubElements.Count);
            // The event may be raised on another thread, so the handler signals a
            // ManualResetEvent. WaitOne returns false if no signal arrives within 10 seconds.
            System.Threading.ManualResetEvent changed = new System.Threading.ManualResetEvent(false);
            folder.FolderContentsChanged += delegate { changed.Set(); };
            // RefreshQueryFolders is private and static, so it is invoked by reflection with a
            // null instance and no arguments.
            typeof(VelraZo.DMPresentation.QueryForm).GetMethod("RefreshQueryFolders", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
            Assert.IsTrue(changed.WaitOne(10000));
        }

        /// <summary>A query window whose screen was never made closes when asked, leaving the count of open form windows alone.</summary>
        [Test, Order(5)]
        public void QueryWindowWithoutItsScreenCloses()
        {
            // The window type is not public; passing true lets Activator use a non-public
            // constructor.
            IContentWindow window = (IContentWindow)Activator.CreateInstance(typeof(QueryTask).Assembly.GetType("VelraZo.DMTasks.QueryContentWindow"), true);
            window.Initialize(_shell);
            Assert.IsTrue(window.CanClose());
            // The open-window counter is a private static field of the base type, which is why it
            // is looked up on BaseType and read with a null target.
            System.Reflection.FieldInfo count = window.GetType().BaseType.GetField("_dmContentWindowCount", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            int before = (int)count.GetValue(null);
            window.Close();
            Assert.AreEqual(before, count.GetValue(null), "a window whose form was never made was never counted");
        }

        /// <summary>
        /// Three invoices in the vault and the user query "ACME invoices" (vendor is ACME), saved through 050; the query
        /// screen is opened by name through its task in the shown shell, as the shell's task list opens it.
        /// </summary>
        QueryForm OpenSavedQuery()
        {
            // Connects straight to the vault, so the documents are in place before the query
            // screen runs.
            CypressDVAClass dva = new CypressDVAClass();
            dva.ConnectDB("DocuVault@127.0.0.1");
            string file = Path.Combine(_root, "scan.tif");
            File.WriteAllText(file, "scanned invoice");
            // The same file is captured three times, and each capture's id is indexed with its
            // vendor. The first and third share a vendor, which is why the Find test expects ids 1
            // and 3.
            foreach (string vendor in new[] { "ACME", "Globex", "ACME" })
                dva.SetDocumentIndexes(dva.CaptureFile(file, "clerk", "APInvoice", 365, 1), new object[] { "CP_DM_TYPE", "TS_AP_VendorName" }, new object[] { "APInvoice", vendor });
            VelraZo.DMBusiness.DocumentManager dm = VelraZo.DMBusiness.DocumentManager.Make();
            // The index list comes from the live settings, which lets the condition's index id be
            // shown by its description, "Vendor name", on the screen.
            Query query = new Query { QueryName = "ACME invoices", Type = Query.QueryType.UserQuery, IndexListReference = dm.Settings.IndexList.QueryIndexes };
            query.AddCondition("TS_AP_VendorName", VelraZo.DMCommon.ComparisonOperators.Is, "ACME");
            // ForceSave writes the query file where the query screen will look for it by name.
            new QueryFileWriter(query).ForceSave();

            // The shell is sized and shown before the task opens, so the screen is laid out at a
            // real size and its pixels can be read from the screen.
            _shell.Size = new Size(1000, 700);
            _shell.Show();
            ITaskFactory factory = new TaskReferenceFactory();
            factory.Initialize(_shell);
            // Executing the task opens its content window in the shell, in the same way as a task
            // list entry.
            factory.CreateTask("<Task><TaskInfo ID='DM-Query-2-ACME invoices' QueryName='ACME invoices' QueryType='2' Type='" + typeof(QueryTask).AssemblyQualifiedName
                + "' ContentWindow='VelraZo.DMTasks.QueryContentWindow, VelraZo.DMTasks' /></Task>").Execute();
            // Pumps messages so the window and its form get built; Single then fails if there is
            // no query form or more than one.
            Application.DoEvents();
            return FindAll<QueryForm>(_shell).Single();
        }

        /// <summary>A saved query opened by name shows its condition on the query screen.</summary>
        [Test, Order(6)]
        public void SavedQueryOpensByNameWithItsConditions()
        {
            // The timer runs only for the block; disposing it at the end stops it.
            using (DismissMessageBoxes())
            {
                QueryForm form = OpenSavedQuery();
                // Collects the texts of every control inside each QueryConditionControl. Both the
                // index description and the value have to be among them.
                Assert.That(FindAll<Control>(form).Where(c => c.GetType().Name == "QueryConditionControl").SelectMany(c => FindAll<Control>(c)).Select(c => c.Text),
                    Is.SupersetOf(new[] { "Vendor name", "ACME" }));
                Assert.IsTrue(form.Controls.Find("buttonFindNow", true).Single().Enabled);
                Control conditions = form.Controls.Find("panelConditions", true).Single();
                // Samples a pixel 5 pixels above the bottom edge at the horizontal centre. If it
                // matches the panel's own back colour, nothing is drawn over the conditions there.
                Assert.AreEqual(conditions.BackColor.ToArgb(), OnScreen(conditions, new Point(conditions.Width / 2, conditions.Height - 5)).ToArgb(), "the conditions are in front");
            }
        }

        /// <summary>Find on that query lists the two ACME invoices in the web-UI control, not the other one.</summary>
        [Test, Order(7)]
        public void FindListsTheDocumentsOfTheSavedQuery()
        {
            using (DismissMessageBoxes())
            {
                // Relies on the query form the previous test left open in the shell.
                QueryForm form = FindAll<QueryForm>(_shell).Single();
                ((Button)form.Controls.Find("buttonFindNow", true).Single()).PerformClick();
                CypressViewerControls.CypressWebUIStandIn results = FindAll<CypressViewerControls.CypressWebUIStandIn>(form).Single();
                // Only the two documents whose vendor matches the condition are listed, in capture
                // order.
                Assert.AreEqual(new[] { 1, 3 }, results.Documents.Select(d => d.DocId).ToArray());
                // ItemHeight / 2 is the vertical middle of the first row. Its pixel has the
                // highlight colour only if that row is drawn as selected.
                ListBox list = FindAll<ListBox>(results).First(l => l.Dock == DockStyle.Fill);
                Assert.AreEqual(SystemColors.Highlight.ToArgb(), OnScreen(list, new Point(list.Width / 2, list.ItemHeight / 2)).ToArgb(), "the first document is seen selected");
            }
        }

        /// <summary>
        /// The scan screen, started from its task XML as the inbox is, lists the batches captured into a queue of the vault;
        /// one selected is classified in the coding pane (type, vendor, Save) into the vault and shows so when selected again.
        /// </summary>
        [Test, Order(8)]
        public void ScanScreenClassifiesABatchIntoTheVault()
        {
            CypressDVAClass dva = new CypressDVAClass();
            dva.ConnectDB("DocuVault@127.0.0.1");
            string file = Path.Combine(_root, "queues.xml");
            // Imported in Replace mode, this configuration defines the queue "AP scans". It must
            // exist before any batch can be captured into it.
            File.WriteAllText(file, "<docuvault_settings docuvault_name='DocuVault'><queue_list><queue obj_name='AP scans' /></queue_list></docuvault_settings>");
            dva.Import(file, (int)DvaImportTypes.Replace, Path.Combine(_root, "import.log"));
            // The same path is then reused as the content of both batches.
            File.WriteAllText(file, "scanned invoices");
            // The batch ids are kept in capture order, and the screen must list them in that same
            // order.
            int[] batches = { dva.CaptureBatch(file, "AP scans", "clerk"), dva.CaptureBatch(file, "AP scans", "clerk") };
            using (DismissMessageBoxes())
            {
                ITaskFactory factory = new TaskReferenceFactory();
                factory.Initialize(_shell);
                factory.CreateTask("<Task><TaskInfo ID='DM-Scan' ShortName='Scan' Type='" + typeof(DMTask).AssemblyQualifiedName
                    + "' ContentWindow='VelraZo.DMTasks.ScanContentWindow, VelraZo.DMTasks' /></Task>").Execute();
                Application.DoEvents();
                ScanForm form = FindAll<ScanForm>(_shell).Single();
                CypressViewerControls.CypressScanStandIn scan = FindAll<CypressViewerControls.CypressScanStandIn>(form).Single();
                Assert.AreEqual(batches, scan.Documents.Select(d => d.DocId).ToArray());
                // Position 1 is the second listed batch, batches[1], whose indexes are read back
                // after Save.
                scan.SetActiveDocument(1);
                CodingPane pane = FindAll<CodingPane>(form).Single();
                ComboBox type = (ComboBox)pane.Controls.Find("CP_DM_TYPE", true).Single();
                // Setting SelectedItem in code does not raise SelectionChangeCommitted, which
                // WinForms raises only for user changes, so the handler is invoked by reflection.
                type.SelectedItem = "AP invoice";
                typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(type, new object[] { EventArgs.Empty });
                TextBox vendor = (TextBox)pane.Controls.Find("TS_AP_VendorName", true).Single();
                // Each character replaces the empty selection at the caret, the way typing does,
                // so the box sees one change per keystroke.
                vendor.Focus();
                foreach (char c in "Initech")
                    vendor.SelectedText = c.ToString();
                ((Button)pane.Controls.Find("cmdSave", true).Single()).PerformClick();
                object names, values;
                // The names and values come back as parallel arrays. Each wanted index is found by
                // its position in names and its value read at the same position.
                dva.GetDocumentIndexes(batches[1], out names, out values);
                Assert.AreEqual(new object[] { "AP invoice", "Initech" }, new[] { "CP_DM_TYPE", "TS_AP_VendorName" }.Select(n => ((object[])values)[Array.IndexOf((object[])names, n)]).ToArray());
                // The pane follows the batch selected: the other one is unclassified, this one is read back.
                scan.SetActiveDocument(0);
                // Selecting the other batch reloads the pane, and since that batch was never
                // classified its type is empty.
                Assert.AreEqual("", type.Text);
                scan.SetActiveDocument(1);
                Assert.AreEqual(new[] { "AP invoice", "Initech" }, new[] { type.Text, pane.Controls.Find("TS_AP_VendorName", true).Single().Text });
            }
        }

        /// <summary>Closes the message boxes the screens show while a test runs (the suite refusing its routing objects).</summary>
        static IDisposable DismissMessageBoxes()
        {
            // A WinForms timer ticks only while messages are pumped, for example during DoEvents
            // or a message box's own loop. The form list is copied to an array before any form is
            // closed, because closing forms changes OpenForms.
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToArray())
                    f.Close();
            };
            timer.Start();
            // Returned as IDisposable; disposing a WinForms timer stops it.
            return timer;
        }

        /// <summary>The colour shown on the screen at a point of a control, once the screen is painted.</summary>
        static Color OnScreen(Control control, Point at)
        {
            // About one second of pumping (20 × 50 ms) lets pending paints reach the screen before
            // the pixel is copied.
            for (int i = 0; i < 20; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(50); }
            using (Bitmap shot = new Bitmap(1, 1))
            {
                using (Graphics g = Graphics.FromImage(shot))
                    g.CopyFromScreen(control.PointToScreen(at), Point.Empty, new Size(1, 1));
                return shot.GetPixel(0, 0);
            }
        }

        /// <summary>
        /// Depth-first: each child is yielded before its own descendants, and the search also goes
        /// below controls that are not of type T, so a button inside a panel inside a form is still
        /// found.
        /// </summary>
        static System.Collections.Generic.IEnumerable<T> FindAll<T>(Control parent) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                if (c is T) yield return (T)c;
                foreach (T inner in FindAll<T>(c)) yield return inner;
            }
        }
    }
}
