using System;
using System.Drawing;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Windows.Forms;
using NUnit.Framework;
using Sage.Configuration;
using Sage.Messaging;
using VelraZo.DMData;
using VelraZo.DMInterfaces;
using VelraZo.CypressUIAdapters;
using VelraZo.DMBusiness;
using VelraZo.DMCommon;
using VelraZo.DMIndex;
using VelraZo.DMItemLists;
using VelraZo.DMPresentation;
using VelraZo.DMQuery;

namespace DMPresentation.Tests
{
    /// <summary>
    /// One data root for the assembly (the locators read it once): the DMClient files and the
    /// shipped server settings (047's DocumentManagement.xml, first-time setup).
    /// </summary>
    [SetUpFixture]
    public class TestRoot
    {
        public static string Root;
        ServiceHost _host;

        [OneTimeSetUp]
        public void Install()
        {
            Root = Path.Combine(Path.GetTempPath(), "dmpresentation-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable(LibraryManager.DataRootVariable, Root);
            string version = new VersionLocator().FolderPath, bin = TestContext.CurrentContext.TestDirectory;
            Directory.CreateDirectory(Path.Combine(version, "DMClient"));
            Directory.CreateDirectory(Path.Combine(version, "DMServer", "Settings"));
            Directory.CreateDirectory(Path.Combine(version, "DMServer", "Temp"));
            foreach (string file in Directory.GetFiles(Path.Combine(bin, "DMClient")))
                File.Copy(file, Path.Combine(version, "DMClient", Path.GetFileName(file)));
            File.Copy(Path.Combine(bin, "Settings", "DocumentManagement.xml"), Path.Combine(version, "DMServer", "Settings", "DocumentManagement.xml"));
            Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Software\Timberline\General").SetValue("CompressDMXml", "false");
            Directory.CreateDirectory(Path.Combine(version, "DMServer", "Settings", "Default"));
            File.Copy(Path.Combine(bin, "Settings", "Default", "ControlSpecifications.xml"), Path.Combine(version, "DMServer", "Settings", "Default", "ControlSpecifications.xml"));

            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            IKeyedValues services = DataRegistry.OpenKeyedValueSet(DataScope.LocalMachine, "DocumentManagement", "DVServices");
            services.SetValue("Server", "Port", port.ToString(CultureInfo.InvariantCulture));
            // Over net.tcp: Mono's HTTP client now and then waits out its timeout on a call.
            foreach (string contract in new[] { "IXmlPersistService", "IDVUpdater" })
                services.SetValue("Endpoints", contract, "net.tcp://127.0.0.1:" + (++port).ToString(CultureInfo.InvariantCulture) + "/DocuVaultServices/" + contract);
            _host = new ServiceHost(new ServerSide());
            System.ServiceModel.Channels.Binding binding = null;
            EndpointAddress address = null;
            DVClientConfiguration.GetBinding(typeof(IXmlPersistService).Name, ref binding, ref address);
            _host.AddServiceEndpoint(typeof(IXmlPersistService), binding, address.Uri);
            DVClientConfiguration.GetBinding(typeof(IDVUpdater).Name, ref binding, ref address);
            _host.AddServiceEndpoint(typeof(IDVUpdater), binding, address.Uri);
            _host.Open();
            // Mono's HTTP client may wait out its timeout on a kept-alive connection; each call takes a fresh one.
            System.Net.ServicePointManager.MaxServicePointIdleTime = 0;
            // The query screen extends the Windows search path variable "Path" when it closes.
            Environment.SetEnvironmentVariable("Path", Environment.GetEnvironmentVariable("PATH"));
            Directory.CreateDirectory(Path.Combine(Root, "Accounting.System"));
            File.Copy(Path.Combine(bin, "DM.ico"), Paths.ResolveUrl("tsPath://Accounting.System/DM.ico"));
        }

        [OneTimeTearDown]
        public void Remove()
        {
            _host.Close();
            Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Software\Timberline\General").DeleteValue("CompressDMXml", false);
            Environment.SetEnvironmentVariable(LibraryManager.DataRootVariable, null);
            Directory.Delete(Root, true);
        }

        public static DocumentManager Manager()
        {
            DocumentManager dm = DocumentManager.Make();
            dm.Settings = ConfigurationMediatorLight.Instance();
            return dm;
        }
    }

    /// <summary>006's settings-file service as the screens reach it: files under the server's settings folders; and 006's vault updates.</summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    public class ServerSide : IXmlPersistService, IDVUpdater
    {
        public string UpdateDocuVault(string mtd, string argument)
        {
            return new DocuVaultServices.DVUpdater().UpdateDocuVault(mtd, argument);
        }

        public string Save(string mtd, string xml)
        {
            MessageTypeDescriptorReader reader = new MessageTypeDescriptorReader(mtd);
            DateTime written = new LocalXmlPersist().Save(new XmlFileSpec(reader["Category"], reader["FileName"]), xml);
            SuccessResponse response = new SuccessResponse("Save");
            response.ReturnParams.Add(new ReturnParam("LastWriteTime", written.Ticks.ToString(CultureInfo.InvariantCulture), "xsd:datetime"));
            return response.Xml;
        }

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
    }

    [TestFixture, NonParallelizable]
    public class ScreensTests
    {
        /// <summary>Closes the message boxes the screens show (e.g. the suite refusing the routing objects); their captions are kept.</summary>
        readonly System.Collections.Generic.List<string> _messages = new System.Collections.Generic.List<string>();
        Timer _dismiss;

        [SetUp]
        public void DismissMessageBoxes()
        {
            _messages.Clear();
            _dismiss = new Timer { Interval = 200 };
            _dismiss.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToArray())
                {
                    _messages.Add(f.Text);
                    f.Close();
                }
            };
            _dismiss.Start();
        }

        [TearDown]
        public void StopDismissing()
        {
            _dismiss.Dispose();
        }

        /// <summary>The settings wizard over the shipped settings opens in setup mode on the page they saved (PanelID 1: document groups).</summary>
        [Test]
        public void SettingsWizardOpensOnTheSavedPage()
        {
            using (Form frame = new ConfigFrame(TestRoot.Manager()))
            {
                frame.Show();
                Application.DoEvents();
                Assert.That(frame.Controls.Find("ucDocGroups", true).Single().Visible, Is.True);
                Assert.That(frame.Controls.Find("ucWelcome", true).Single().Visible, Is.False);
                Assert.That(frame.Controls.Find("btnNext", true).Single().Visible, Is.True); // setup mode
                string shot = Environment.GetEnvironmentVariable("DM_SCREENSHOT");
                if (!string.IsNullOrEmpty(shot)) // a picture of the display (ImageMagick's import)
                {
                    for (int i = 0; i < 20; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(50); }
                    System.Diagnostics.Process.Start("import", "-window root " + shot).WaitForExit();
                }
            }
        }
    
        /// <summary>Finish Later in the setup wizard saves the settings (under the wait dialog) to the server's settings file.</summary>
        [Test]
        public void FinishLaterSavesTheSettings()
        {
            string file = Path.Combine(new VersionLocator().FolderPath, "DMServer", "Settings", "DocumentManagement.xml");
            string before = File.ReadAllText(file);
            DocumentManager dm = TestRoot.Manager();
            using (Form frame = new ConfigFrame(dm))
            {
                frame.Show();
                Application.DoEvents();
                ((Button)frame.Controls.Find("btnFinish", true).Single()).PerformClick();
                Assert.That(frame.IsDisposed || !frame.Visible, Is.True);
            }
            string after = File.ReadAllText(file);
            File.WriteAllText(file, before);
            Assert.That(before, Does.Contain("LastSettingsSaveTime=\"0\""));
            Assert.That(after, Does.Not.Contain("LastSettingsSaveTime=\"0\"").And.Contain("SetupMode=\"True\""));
        }

        /// <summary>In setup mode a bad sender address keeps the wizard on the e-mail page (it used to check the groups page instead).</summary>
        [Test]
        public void SetupWizardKeepsTheEmailPageWithABadSender()
        {
            DocumentManager dm = TestRoot.Manager();
            dm.Settings.ConfigurationSettings.CurrentPanel = 8; // the e-mail page in setup mode
            using (Form frame = new ConfigFrame(dm))
            {
                frame.Show();
                Application.DoEvents();
                Control email = frame.Controls.Find("ucEmail", true).Single();
                Assert.That(email.Visible, Is.True);
                email.Controls.Find("txtDfltEmail", true).Single().Text = "clerk at example";
                ((Button)frame.Controls.Find("btnNext", true).Single()).PerformClick();
                Assert.That(email.Visible, Is.True);
                Assert.That(_messages, Is.Not.Empty);
            }
        }

        /// <summary>After setup pages are reached by their links only: two pages opened so (a click focuses the link), then Finish saves the settings.</summary>
        [Test]
        public void SettingsWizardMovesByItsLinksAndFinishSaves()
        {
            string file = Path.Combine(new VersionLocator().FolderPath, "DMServer", "Settings", "DocumentManagement.xml");
            string before = File.ReadAllText(file);
            File.WriteAllText(file, before.Replace("<Operators />", "<Operators><Operator LogonID='ann' Domain='DOM' Name='Ann' Delete='false'><Security Privileged='true' /></Operator></Operators>"));
            DocumentManager dm = TestRoot.Manager();
            dm.Settings.ConfigurationSettings.SetupMode = false;
            dm.Settings.ConfigurationSettings.CurrentPanel = 0;
            using (Form frame = new ConfigFrame(dm))
            {
                frame.Show();
                Application.DoEvents();
                foreach (string name in new[] { "lnkLabel3", "lnkLabel1" }) // Operators, then Document Types
                {
                    Control link = frame.Controls.Find(name, true).Single();
                    link.Focus();
                    typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(link, new object[] { EventArgs.Empty });
                }
                ((Button)frame.Controls.Find("btnFinish", true).Single()).PerformClick();
            }
            string after = File.ReadAllText(file);
            File.WriteAllText(file, before);
            Assert.That(after, Does.Not.Contain("LastSettingsSaveTime=\"0\"").And.Contain("SetupMode=\"False\""));
        }

        /// <summary>In setup mode the Finish page (the last, saved as PanelID 10) keeps Next off: the wizard stays on it.</summary>
        [Test]
        public void SetupWizardStaysOnTheFinishPage()
        {
            DocumentManager dm = TestRoot.Manager();
            dm.Settings.ConfigurationSettings.CurrentPanel = 10;
            using (Form frame = new ConfigFrame(dm))
            {
                frame.Show();
                Application.DoEvents();
                Control finish = frame.Controls.Find("ucFinish", true).Single();
                Assert.That(finish.Visible, Is.True);
                ((Button)frame.Controls.Find("btnNext", true).Single()).PerformClick();
                Assert.That(finish.Visible, Is.True);
            }
        }

        /// <summary>Shown in the scaled wizard, the privileged and power operator, operator details and groups pages keep their anchored lists inside the page.</summary>
        [Test]
        public void SetupWizardPagesKeepTheirAnchoredListsInside()
        {
            foreach (var shown in new[] { Tuple.Create(3, "ucPrivOper", "AddRemovePrivOper"), Tuple.Create(4, "ucPowerOper", "AddRemovePowerOper"),
                Tuple.Create(5, "ucOperDetails", "grdDetails"), Tuple.Create(7, "ucOperGroups", "AddRemoveOperGroups") })
            {
                DocumentManager dm = TestRoot.Manager();
                dm.Settings.ConfigurationSettings.CurrentPanel = shown.Item1; // in setup mode
                using (Form frame = new ConfigFrame(dm) { Size = new Size(800, 600) }) // room for its pages, as the shell gives it (Mono scrolls a page too small by moving its lists)
                {
                    frame.Show();
                    Application.DoEvents();
                    Control page = frame.Controls.Find(shown.Item2, true).Single();
                    Assert.That(page.Visible, Is.True);
                    Assert.That(page.ClientRectangle.Contains(page.Controls.Find(shown.Item3, true).Single().Bounds), Is.True, shown.Item3);
                }
            }
        }

        /// <summary>An item of the selected list is left out of the available list also when the two lists hold equal but distinct objects.</summary>
        [Test]
        public void AddRemoveListsShowAnEqualSelectedItemOnce()
        {
            using (Form form = new Form())
            {
                AddRemoveControl lists = new AddRemoveControl();
                form.Controls.Add(lists);
                form.Show();
                lists.SetListItems(new object[] { 7 }, new object[] { 7, 8 });
                Assert.That(((ListView)lists.Controls.Find("availableList", true).Single()).Items.Cast<ListViewItem>().Select(i => i.Text), Is.EqualTo(new[] { "8" }));
            }
        }

        /// <summary>The query screen opens over the web-UI control with the query's condition on its design panel; Add Condition adds the text-search condition (the shipped settings define its index).</summary>
        [Test]
        public void QueryScreenOpensWithTheQuerysConditions()
        {
            Query query;
            using (QueryForm form = ShowQueryScreen(q => q.AddCondition("TS_AP_VendorName", ComparisonOperators.Is, "ACME"), out query))
            {
                Assert.That(FindAll<Control>(form).Count(c => c.GetType().Name == "QueryConditionControl"), Is.EqualTo(1));
                Assert.That(FindAll<QueryUserControl>(form).Single().CypressAdapter.GetControlType(), Is.EqualTo(CypressAdapter.CypressControlTypes.Query));
                FindAll<QueryFilterDesignPanel>(form).Single().AddNewCondition();
                Assert.That(FindAll<Control>(form).Count(c => c.GetType().Name == "QueryConditionControl"), Is.EqualTo(2));
                Assert.That(query.GetCondition(1).ComparisonIndex.Id, Is.EqualTo("CP_DM_TEXT"));
            }
        }

        /// <summary>A query opened by a name that cannot be read: the screen shows its load error and runs no search, even one asked for on opening.</summary>
        [Test]
        public void QueryScreenOfAnUnreadableQueryRunsNoSearch()
        {
            Exception thrown = null;
            System.Threading.ThreadExceptionEventHandler record = (s, e) => thrown = e.Exception;
            Application.ThreadException += record;
            try
            {
                using (QueryForm form = new QueryForm("Missing", Query.QueryType.UserQuery, TestRoot.Manager(), QueryForm.QueryWindowStyle.StandaloneWindow))
                {
                    form.ModalParentWindow = 1;
                    form.Show();
                    Application.DoEvents();
                    Assert.That(form.Query, Is.Null);
                    Assert.That(thrown, Is.Null);
                }
            }
            finally { Application.ThreadException -= record; }
        }

        /// <summary>The query screen, shown, over a new query of the settings' query indexes with the conditions added.</summary>
        static QueryForm ShowQueryScreen(Action<Query> addConditions, out Query query)
        {
            DocumentManager dm = TestRoot.Manager();
            query = new Query();
            query.IndexListReference = dm.Settings.IndexList.QueryIndexes;
            addConditions(query);
            QueryForm form = new QueryForm(query, dm, QueryForm.QueryWindowStyle.StandaloneWindow);
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>The inbox screen opens with its coding pane docked beside the inbox control.</summary>
        [Test]
        public void InboxScreenOpensWithCodingPane()
        {
            using (InboxForm form = new InboxForm(TestRoot.Manager()))
            {
                form.Show();
                Application.DoEvents();
                Assert.That(FindAll<InboxUserControl>(form).Count(), Is.EqualTo(1));
                Assert.That(FindAll<CodingPane>(form).Count(), Is.EqualTo(1));
            }
        }

        const string Me = "6f1c2d3e-0000-4000-8000-000000000101";

        /// <summary>
        /// The inbox screen over the vault of DMServerName.xml holding three invoices (the first two
        /// classified as AP invoices), all routed to the inbox of the logged-on account's recipient; the
        /// settings name that account a privileged operator who may classify and route AP invoices,
        /// whose received and coding stamps are stampIds (the classified ones hold those stamps in the vault, as captured).
        /// Runs job on the open screen, then restores the settings.
        /// </summary>
        void OnInbox(string stampIds, Action<InboxForm, CypressViewerControls.CypressInboxStandIn, int[]> job)
        {
            string file = Path.Combine(new VersionLocator().FolderPath, "DMServer", "Settings", "DocumentManagement.xml");
            string before = File.ReadAllText(file);
            File.WriteAllText(file, before.Replace("<Operators />", "<Operators><Operator LogonID='" + Environment.UserName + "' Domain='" + Environment.UserDomainName
                + "' Name='Me' SageUserId='" + Me + "' Delete='false'><Security Privileged='true' /></Operator></Operators>")
                .Replace("ReceivedStampID=\"\" CodingStampID=\"\"", stampIds).Replace("ApprovedStampID=\"\">", "ApprovedStampID=\"\"><Security><Security><SecuredOperators><SecuredOperator SageId='"
                + Me + "' PermissionView='True' PermissionRead='True' PermissionRoute='True' PermissionClassification='True' /></SecuredOperators></Security></Security>"));
            Cypress.DVA.CypressDVAClass dva = new Cypress.DVA.CypressDVAClass();
            dva.ConnectDB("DocuVault@localhost");
            string book = Path.Combine(TestRoot.Root, "book.xml"), inbox = "<inbox_list><inbox obj_name='Action required' /></inbox_list>";
            File.WriteAllText(book, "<docuvault_settings docuvault_name='DocuVault'><recipient_list>"
                + "<recipient obj_name='Me'><identity><user domain_name='" + Environment.UserDomainName + "' account_name='" + Environment.UserName + "' /></identity>" + inbox + "</recipient>"
                + "<recipient obj_name='Bob'><identity><user domain_name='" + Environment.UserDomainName + "' account_name='bob' /></identity>" + inbox + "</recipient>"
                + "</recipient_list></docuvault_settings>");
            dva.Import(book, (int)Cypress.DVA.DvaImportTypes.Replace, Path.Combine(TestRoot.Root, "import.log"));
            int[] ids = new int[3];
            for (int i = 0; i < 3; i++)
            {
                File.WriteAllText(book, "scanned invoice");
                ids[i] = dva.CaptureFile(book, "clerk", "APInvoice", -1, 1);
                dva.SetDocumentIndexes(ids[i], i < 2 ? new object[] { "CP_DM_TYPE", "TS_AP_VendorName" } : new object[] { "TS_AP_VendorName" },
                    i < 2 ? new object[] { "AP invoice", "ACME" } : new object[] { "Globex" });
                dva.RouteDocToInbox(ids[i], "Me", "Action required", "", "");
                if (i < 2)
                    foreach (StampTypes stamp in new[] { StampTypes.Received, StampTypes.Coding })
                        dva.SetStamp(ids[i], (int)stamp, (int)TransparencyVals.Transparent, 0, 0, new byte[] { 1 }, new byte[0]);
            }
            try
            {
                using (InboxForm form = new InboxForm(TestRoot.Manager()))
                {
                    form.Show();
                    Application.DoEvents();
                    job(form, FindAll<AxCYPRESSINBOXLib.AxCypressInbox>(form).Single().StandIn, ids);
                }
            }
            finally
            {
                foreach (int id in ids)
                    dva.DeleteDocument(id);
                File.WriteAllText(file, before);
            }
        }

        static object IndexInVault(int id, string name)
        {
            Cypress.DVA.CypressDVAClass dva = new Cypress.DVA.CypressDVAClass();
            dva.ConnectDB("DocuVault@localhost");
            object names, values;
            dva.GetDocumentIndexes(id, out names, out values);
            int at = Array.IndexOf((object[])names, name);
            return at < 0 ? null : ((object[])values)[at];
        }

        /// <summary>A classified document opens in the coding pane with its type, its routing grid empty (no routing setting loaded).</summary>
        [Test]
        public void InboxOpensAClassifiedDocument()
        {
            OnInbox("ReceivedStampID=\"\" CodingStampID=\"\"", (form, inbox, ids) =>
            {
                Assert.That(inbox.Documents.Select(d => d.DocId), Is.EquivalentTo(ids));
                inbox.SetActiveDocument(inbox.Documents.ToList().FindIndex(d => d.DocId == ids[0]));
                CodingPane pane = FindAll<CodingPane>(form).Single();
                Assert.That(pane.Controls.Find("CP_DM_TYPE", true).Single().Text, Is.EqualTo("AP invoice"));
                Assert.That(((DataGridView)pane.Controls.Find("dataGridViewRouteRecipients", true).Single()).Rows.Count, Is.EqualTo(0));
            });
        }

        /// <summary>Choosing the document type of an unclassified document and saving puts the type and the index values typed in the vault.</summary>
        [Test]
        public void InboxClassifiesADocument()
        {
            OnInbox("ReceivedStampID=\"\" CodingStampID=\"\"", (form, inbox, ids) =>
            {
                inbox.SetActiveDocument(inbox.Documents.ToList().FindIndex(d => d.DocId == ids[2]));
                CodingPane pane = FindAll<CodingPane>(form).Single();
                ComboBox type = (ComboBox)pane.Controls.Find("CP_DM_TYPE", true).Single();
                type.SelectedItem = "AP invoice";
                typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(type, new object[] { EventArgs.Empty });
                TextBox amount = (TextBox)pane.Controls.Find("TS_AP_Amount", true).Single();
                amount.Focus();
                foreach (char c in "75.5")
                    amount.SelectedText = c.ToString();
                Button save = (Button)pane.Controls.Find("cmdSave", true).Single();
                Assert.That(save.Enabled, Is.True);
                save.PerformClick();
                Assert.That(IndexInVault(ids[2], "CP_DM_TYPE"), Is.EqualTo("AP invoice"));
                Assert.That(IndexInVault(ids[2], "TS_AP_Amount"), Is.EqualTo(75.5));
            });
        }

        /// <summary>
        /// The coding pane's route (send to inbox) routes the document through the inbox control's route dialog to
        /// the inbox of the recipient picked there.
        /// </summary>
        [Test]
        public void InboxRoutesADocumentToTheRecipientPicked()
        {
            OnInbox("ReceivedStampID=\"\" CodingStampID=\"\"", (form, inbox, ids) =>
            {
                inbox.SetActiveDocument(inbox.Documents.ToList().FindIndex(d => d.DocId == ids[1]));
                CodingPane pane = FindAll<CodingPane>(form).Single();
                Timer pick = new Timer { Interval = 100 };
                pick.Tick += delegate
                {
                    foreach (CypressViewerControls.RouteDialog dialog in Application.OpenForms.OfType<CypressViewerControls.RouteDialog>().ToArray())
                    {
                        ListBox targets = FindAll<ListBox>(dialog).Single();
                        targets.SelectedItem = "Bob / Action required";
                        dialog.DialogResult = DialogResult.OK;
                    }
                };
                pick.Start();
                // The button stays disabled here: it asks 006's IDVUpdater for the document's security, which
                // impersonates the stored account (LogonUser, Windows-only); this is its click.
                typeof(CodingPane).GetMethod("cmdRoute_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(pane, new object[] { pane, EventArgs.Empty });
                pick.Dispose();
                Cypress.DVA.CypressDVAClass dva = new Cypress.DVA.CypressDVAClass();
                dva.ConnectDB("DocuVault@localhost");
                object routed;
                dva.GetInboxDocuments("Bob", "Action required", out routed);
                Assert.That(routed, Is.EqualTo(new object[] { ids[1] }));
            });
        }

        /// <summary>
        /// A document whose type names stamps opens with the stamps it holds in the vault (drawing missing ones needs
        /// gdi32's CreateDC, Windows-only); a double click on its coding stamp opens the stamp dialog on the stamp's
        /// fields, and what is typed there is saved in the vault.
        /// </summary>
        [Test]
        public void InboxStampDialogSavesTheStampsFields()
        {
            OnInbox("ReceivedStampID=\"Received\" CodingStampID=\"Coding\"", (form, inbox, ids) =>
            {
                inbox.SetActiveDocument(inbox.Documents.ToList().FindIndex(d => d.DocId == ids[0]));
                Timer type = new Timer { Interval = 100 };
                type.Tick += delegate
                {
                    foreach (StampDialog dialog in Application.OpenForms.OfType<StampDialog>().ToArray())
                    {
                        Control vendor = dialog.Controls.Find("TS_AP_VendorName", true).Single();
                        Button ok = FindAll<Button>(dialog).Single(b => b.DialogResult == DialogResult.OK);
                        vendor.Focus();
                        vendor.Text = "Initech";
                        ok.Focus();
                        ok.PerformClick();
                    }
                };
                type.Start();
                inbox.DoubleClickStamp((int)StampTypes.Coding);
                type.Dispose();
                Assert.That(IndexInVault(ids[0], "TS_AP_VendorName"), Is.EqualTo("Initech"));
            });
        }

        /// <summary>
        /// The security migration wizard lists the DM operators beside the suite's users (a user linked to the
        /// operator's Windows account is filled in), makes a suite user for an operator left without one and finishes.
        /// </summary>
        [Test]
        public void SecurityMigrationWizardMapsOperatorsToTheSuitesUsers()
        {
            string file = Path.Combine(new VersionLocator().FolderPath, "DMServer", "Settings", "DocumentManagement.xml");
            string before = WriteOperatorsAndSuiteUsers(file);
            DocumentManager dm = TestRoot.Manager();
            using (DmSecurityMigrationWizard wizard = new DmSecurityMigrationWizard(dm))
            {
                wizard.Show();
                Application.DoEvents();
                ((Button)wizard.Controls.Find("btnNext", true).Single()).PerformClick();
                Syncfusion.Windows.Forms.Grid.GridDataBoundGrid grid = FindAll<Syncfusion.Windows.Forms.Grid.GridDataBoundGrid>(wizard).Single();
                Assert.That(new[] { grid[1, 1].Text, grid[1, 3].Text, grid[2, 1].Text, grid[2, 3].Text }, Is.EqualTo(new[] { "Ann", "jdoe", "Bob", "" }));
                ((Button)wizard.Controls.Find("btnFinish", true).Single()).PerformClick();
            }
            File.WriteAllText(file, before);
            string bob = dm.Settings.OperatorList.GetDMOperatorForCredentials("DOM", "bob").SageUserId;
            Assert.That(dm.Settings.OperatorList.GetDMOperatorForCredentials("DOM", "ann").SageUserId, Is.EqualTo("201"));
            Assert.That(new Sage.Business.Security.UserServices().RetrieveUserById(bob) && bob != "201" && bob != "202", Is.True, "a suite user made for Bob");
            Assert.That(dm.Settings.ConfigurationSettings.SageSecurityUpgraded, Is.True);
            Assert.That(_messages, Is.Empty);
        }

        /// <summary>Two operators left without a suite user, whose names agree in their first 30 characters, each get a suite user of their own.</summary>
        [Test]
        public void SecurityMigrationWizardMakesASuiteUserForEachOperatorOfALongSharedName()
        {
            string file = Path.Combine(new VersionLocator().FolderPath, "DMServer", "Settings", "DocumentManagement.xml");
            string before = WriteOperatorsAndSuiteUsers(file);
            File.WriteAllText(file, File.ReadAllText(file).Replace("LogonID='ann' Domain='DOM' Name='Ann'", "LogonID='carl' Domain='DOM' Name='Accounts Payable Department Clerk 1'")
                .Replace("Name='Bob'", "Name='Accounts Payable Department Clerk 2'"));
            DocumentManager dm = TestRoot.Manager();
            using (DmSecurityMigrationWizard wizard = new DmSecurityMigrationWizard(dm))
            {
                wizard.Show();
                Application.DoEvents();
                ((Button)wizard.Controls.Find("btnNext", true).Single()).PerformClick();
                ((Button)wizard.Controls.Find("btnFinish", true).Single()).PerformClick();
            }
            File.WriteAllText(file, before);
            string carl = dm.Settings.OperatorList.GetDMOperatorForCredentials("DOM", "carl").SageUserId, bob = dm.Settings.OperatorList.GetDMOperatorForCredentials("DOM", "bob").SageUserId;
            Assert.That(new Sage.Business.Security.UserServices().RetrieveUserById(carl) && new Sage.Business.Security.UserServices().RetrieveUserById(bob) && carl != bob, Is.True, "a suite user made for each");
            Assert.That(_messages, Is.Empty);
        }

        /// <summary>
        /// Picking a suite user for the last unmapped operator through the cell's drop-down turns Finish on once
        /// the cell is left; a later pick in the same cell takes too.
        /// </summary>
        [Test]
        public void SecurityMigrationWizardTakesEachPickOfTheLastOperatorsSuiteUser()
        {
            string file = Path.Combine(new VersionLocator().FolderPath, "DMServer", "Settings", "DocumentManagement.xml");
            string before = WriteOperatorsAndSuiteUsers(file);
            using (DmSecurityMigrationWizard wizard = new DmSecurityMigrationWizard(TestRoot.Manager()))
            {
                wizard.Show();
                Application.DoEvents();
                ((Button)wizard.Controls.Find("btnNext", true).Single()).PerformClick();
                Syncfusion.Windows.Forms.Grid.GridDataBoundGrid grid = FindAll<Syncfusion.Windows.Forms.Grid.GridDataBoundGrid>(wizard).Single();
                Button finish = (Button)wizard.Controls.Find("btnFinish", true).Single();
                foreach (string user in new[] { "rsmith", "tlee" })
                {
                    grid.CurrentCell.MoveTo(2, 3);
                    grid.CurrentCell.BeginEdit();
                    typeof(Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Invoke(grid.Controls.OfType<TextBox>().Single(), new object[] { new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0) });
                    ListBox list = ((Syncfusion.Windows.Forms.Grid.GridComboBoxCellRenderer)grid.CurrentCell.Renderer).ListBoxPart;
                    list.SelectedItem = user;
                    typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(list, new object[] { EventArgs.Empty });
                    grid.CurrentCell.MoveTo(1, 3);
                    Assert.That(new object[] { grid[2, 3].Text, finish.Enabled }, Is.EqualTo(new object[] { user, true }));
                }
            }
            File.WriteAllText(file, before);
        }

        /// <summary>A name typed into the operators page's grid is taken into the operator when the cell is left.</summary>
        [Test]
        public void OperatorsPageTakesATypedName()
        {
            string file = Path.Combine(new VersionLocator().FolderPath, "DMServer", "Settings", "DocumentManagement.xml");
            string before = WriteOperatorsAndSuiteUsers(file);
            DocumentManager dm = TestRoot.Manager();
            using (Form form = new Form())
            {
                OperatorDetails page = new OperatorDetails();
                form.Controls.Add(page);
                form.Show();
                page.InitReferenceCache(dm);
                page.LoadDetailsGrid();
                Syncfusion.Windows.Forms.Grid.GridDataBoundGrid grid = FindAll<Syncfusion.Windows.Forms.Grid.GridDataBoundGrid>(page).Single();
                grid.CurrentCell.BeginEdit();
                grid.CurrentCell.Renderer.ControlText = "Annie";
                Assert.That(grid.CurrentCell.EndEdit(), Is.True);
                File.WriteAllText(file, before);
                Assert.That(dm.Settings.OperatorList.GetDMOperatorForCredentials("DOM", "ann").Name, Is.EqualTo("Annie"));
            }
        }

        /// <summary>A new classification field named on the page starts as a text field, takes the type picked then and shows it again when selected.</summary>
        [Test]
        public void ClassificationFieldsPageNamesANewField()
        {
            DocumentManager dm = TestRoot.Manager();
            using (Form form = new Form())
            {
                CodingFieldsControl page = new CodingFieldsControl();
                form.Controls.Add(page);
                page.InitReferenceCache(dm);
                form.Show();
                ListView list = (ListView)page.Controls.Find("lstCodeFlds", true).Single();
                ListViewItem item = NameNewField(page, "Project code");
                Index field = dm.Settings.IndexList[item.SubItems[1].Text];
                Assert.That(field.DisplayTypeDescription, Is.EqualTo("TextBox"));
                ComboBox type = (ComboBox)page.Controls.Find("cmbType", true).Single();
                type.Text = "Date";
                page.UpdateOnExit();
                Assert.That(field.Description, Is.EqualTo("Project code"));
                Assert.That(field.DisplayType, Is.EqualTo(Index.IndexDisplayType.Date));
                foreach (ListViewItem shown in new[] { NameNewField(page, "Phase"), item })
                {
                    list.FocusedItem = shown;
                    shown.Selected = true; // shown again, a field reads back its type
                }
                Assert.That(type.Text, Is.EqualTo("Date"));
            }
        }

        /// <summary>After a field in use in the vault (its type locked), a new field not yet named and then selected has its type open.</summary>
        [Test]
        public void ClassificationFieldsPageOpensTheTypeOfANewFieldAfterOneInUse()
        {
            string file = Path.Combine(new VersionLocator().FolderPath, "DMServer", "Settings", "DocumentManagement.xml");
            string before = File.ReadAllText(file);
            File.WriteAllText(file, before.Replace("</IndexDefinitions>", "<Index IndexID='TS_DM_COSTCODE' IsCustom='true' InDVUse='true'><DisplaySpecification Type='TextBox'>"
                + "<Description Value='Cost code' /></DisplaySpecification></Index></IndexDefinitions>"));
            DocumentManager dm = TestRoot.Manager();
            Assert.That(dm.Settings.IndexList["TS_DM_COSTCODE"].InDVUse, Is.True);
            File.WriteAllText(file, before);
            using (Form form = new Form())
            {
                CodingFieldsControl page = new CodingFieldsControl();
                form.Controls.Add(page);
                form.Show();
                page.InitReferenceCache(dm);
                ListView list = (ListView)page.Controls.Find("lstCodeFlds", true).Single();
                ComboBox type = (ComboBox)page.Controls.Find("cmbType", true).Single();
                ListViewItem used = list.Items.Cast<ListViewItem>().Single(i => i.Text == "Cost code");
                list.FocusedItem = used;
                used.Selected = true;
                Assert.That(type.Enabled, Is.False);
                ((Button)page.Controls.Find("btnNewFld", true).Single()).PerformClick();
                ListViewItem added = list.Items[list.Items.Count - 1];
                list.FocusedItem = added;
                added.Selected = true;
                Assert.That(type.Enabled, Is.True);
            }
        }

        /// <summary>New on the classification fields page, then the name typed into the row's editor and the editor ended (Mono's ListView); the row is given back.</summary>
        static ListViewItem NameNewField(CodingFieldsControl page, string name)
        {
            ListView list = (ListView)page.Controls.Find("lstCodeFlds", true).Single();
            ((Button)page.Controls.Find("btnNewFld", true).Single()).PerformClick();
            ListViewItem added = list.Items[list.Items.Count - 1];
            System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            object items = typeof(ListView).GetField("item_control", flags).GetValue(list);
            ((TextBox)items.GetType().GetField("edit_text_box", flags).GetValue(items)).Text = name;
            items.GetType().GetMethod("EndEdit", flags).Invoke(items, new object[] { added });
            return added;
        }

        /// <summary>
        /// A pick-list field's items, put in order on the page, go through the settings save to the server and back:
        /// the field read again holds them in that order and the coding pane gives it a drop-down of them. A second
        /// field made after it (New) is captioned by its own name and leaves the first its name, type and items.
        /// </summary>
        [Test]
        public void PickListFieldKeepsItsItemsFromThePageIntoTheCodingPane()
        {
            string file = Path.Combine(new VersionLocator().FolderPath, "DMServer", "Settings", "DocumentManagement.xml");
            string before = File.ReadAllText(file), id, zone;
            using (Form form = new Form())
            {
                DocumentManager dm = TestRoot.Manager();
                CodingFieldsControl page = new CodingFieldsControl();
                form.Controls.Add(page);
                page.InitReferenceCache(dm);
                form.Show();
                id = NameNewField(page, "Cost code").SubItems[1].Text;
                ComboBox type = (ComboBox)page.Controls.Find("cmbType", true).Single();
                type.SelectedItem = "Pick list";
                typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(type, new object[] { EventArgs.Empty });
                ListView items = (ListView)page.Controls.Find("lstItems", true).Single();
                Button newItem = (Button)page.Controls.Find("btnNewItem", true).Single(), up = (Button)page.Controls.Find("btnUpArrow", true).Single();
                foreach (string name in new[] { "Labor", "Material", "Equipment" })
                {
                    newItem.PerformClick();
                    items.Items[items.Items.Count - 1].Text = name;
                }
                items.Items[2].Selected = true;
                up.PerformClick();
                zone = NameNewField(page, "Zone").SubItems[1].Text;
                GroupBox group = (GroupBox)page.Controls.Find("grpAttributes", true).Single();
                Assert.That(group.Text, Is.EqualTo("Zone:"));
                type.SelectedItem = "Date";
                ListView list = (ListView)page.Controls.Find("lstCodeFlds", true).Single();
                list.FocusedItem = list.Items.Cast<ListViewItem>().Single(i => i.SubItems[1].Text == id);
                list.FocusedItem.Selected = true;
                Assert.That(group.Text, Is.EqualTo("Cost code:"));
                Assert.That(items.Items.Cast<ListViewItem>().Select(i => i.Text), Is.EqualTo(new[] { "Labor", "Equipment", "Material" }));
                page.UpdateOnExit();
                dm.Settings.Save();
            }
            DocumentManager read = TestRoot.Manager();
            Index field = read.Settings.IndexList[id];
            File.WriteAllText(file, before);
            Assert.That(field.Description, Is.EqualTo("Cost code"));
            Assert.That(read.Settings.IndexList[zone].Description, Is.EqualTo("Zone"));
            Assert.That(read.Settings.IndexList[zone].DisplayType, Is.EqualTo(Index.IndexDisplayType.Date));
            Assert.That(field.SelectList.Cast<DisplayItem>().Select(i => i.Display), Is.EqualTo(new[] { "Labor", "Equipment", "Material" }));
            ListIndexControl pane = (ListIndexControl)new IndexControlFactory(read).CreateIndexControl(field);
            pane.Value = "Material";
            Assert.That(((Syncfusion.Windows.Forms.Tools.ComboBoxAdv)pane.InnerControl).Items.Cast<object>().Select(i => i.ToString()), Is.EquivalentTo(new[] { "Labor", "Equipment", "Material" }));
        }

        /// <summary>
        /// After setup the wizard opened first on the classification fields page lists the server's pick-list field with its
        /// items in their order, names a new field there and refuses a second field of that name.
        /// </summary>
        [Test]
        public void ClassificationFieldsPageOpenedFirstListsTheFieldsAndNamesANewOneOnce()
        {
            string file = Path.Combine(new VersionLocator().FolderPath, "DMServer", "Settings", "DocumentManagement.xml");
            string before = File.ReadAllText(file);
            File.WriteAllText(file, before.Replace("</IndexDefinitions>", "<Index IndexID='TS_DM_COSTCODE' IsCustom='true'><DisplaySpecification Type='SimpleList'>"
                + "<Description Value='Cost code' /></DisplaySpecification><DataSpecification><SimpleList><ListItem Display='Labor' />"
                + "<ListItem Display='Equipment' /><ListItem Display='Material' /></SimpleList></DataSpecification></Index></IndexDefinitions>"));
            DocumentManager dm = TestRoot.Manager();
            dm.Settings.ConfigurationSettings.SetupMode = false;
            dm.Settings.ConfigurationSettings.CurrentPanel = 1;
            File.WriteAllText(file, before);
            using (Form shell = new Form())
            using (Form frame = new ConfigFrame(dm))
            {
                shell.Show(); // as the desktop shell docks it: the wizard's window is taken, docked in the shown shell, then shown
                frame.Handle.ToString();
                frame.TopLevel = false;
                shell.Controls.Add(frame);
                frame.Visible = true;
                Application.DoEvents();
                CodingFieldsControl page = FindAll<CodingFieldsControl>(frame).Single();
                Assert.That(page.Visible, Is.True);
                Assert.That(((ListView)page.Controls.Find("lstCodeFlds", true).Single()).Items.Cast<ListViewItem>().Select(i => i.Text), Is.EqualTo(new[] { "Cost code" }));
                Assert.That(((ListView)page.Controls.Find("lstItems", true).Single()).Items.Cast<ListViewItem>().Select(i => i.Text), Is.EqualTo(new[] { "Labor", "Equipment", "Material" }));
                ListViewItem field = NameNewField(page, "Project code");
                page.UpdateOnExit();
                Assert.That(dm.Settings.IndexList[field.SubItems[1].Text].Description, Is.EqualTo("Project code"));
                int fields = dm.Settings.IndexList.CustomIndexes.Count;
                NameNewField(page, "Project code");
                Assert.That(_messages, Is.Not.Empty);
                Assert.That(dm.Settings.IndexList.CustomIndexes.Count, Is.EqualTo(fields));
            }
        }

        /// <summary>Suite users jdoe (linked to DOM\ann), rsmith and tlee; operators Ann and Bob. Gives the settings file's text before.</summary>
        static string WriteOperatorsAndSuiteUsers(string file)
        {
            Directory.CreateDirectory(Path.Combine(TestRoot.Root, "System"));
            File.WriteAllText(Path.Combine(TestRoot.Root, "System", "Security.xml"), "<SecurityStore>"
                + "<USERS><USER_ID>201</USER_ID><USER_NAME>jdoe</USER_NAME><LINKED_WINDOWS_USER>DOM\\ann</LINKED_WINDOWS_USER></USERS>"
                + "<USERS><USER_ID>202</USER_ID><USER_NAME>rsmith</USER_NAME></USERS><USERS><USER_ID>203</USER_ID><USER_NAME>tlee</USER_NAME></USERS></SecurityStore>");
            string before = File.ReadAllText(file);
            File.WriteAllText(file, before.Replace("<Operators />", "<Operators><Operator LogonID='ann' Domain='DOM' Name='Ann' Delete='false' />"
                + "<Operator LogonID='bob' Domain='DOM' Name='Bob' Delete='false' /></Operators>"));
            return before;
        }

        /// <summary>
        /// Find on a query whose opening bracket is never closed highlights the condition that opens it and
        /// focuses it, which opens it for editing.
        /// </summary>
        [Test]
        public void FindWithAnUnmatchedBracketTakesTheUserToItsCondition()
        {
            Query query;
            using (QueryForm form = ShowQueryScreen(q =>
                {
                    q.AddCondition("TS_AP_VendorName", ComparisonOperators.Is, "ACME");
                    q.AddCondition(JoinOperators.Or, 1, "TS_AP_VendorName", ComparisonOperators.Is, "Initech", 0);
                }, out query))
            {
                ((Button)form.Controls.Find("buttonFindNow", true).Single()).PerformClick();
                Control second = FindAll<Control>(form).Single(c => c.GetType().Name == "QueryConditionControl" && c.TabIndex == 1);
                Assert.That(new object[] { second.ContainsFocus, second.GetType().GetProperty("CurrentState").GetValue(second, null).ToString() }, Is.EqualTo(new object[] { true, "Dynamic" }));
            }
        }

        /// <summary>The coding pane sets up its routing grids although the suite refuses its routing objects.</summary>
        [Test]
        public void CodingPaneLoadsTheRoutingTabPastTheSuitesRefusal()
        {
            using (InboxForm form = new InboxForm(TestRoot.Manager()))
            {
                form.Show();
                Application.DoEvents();
                CodingPane pane = FindAll<CodingPane>(form).Single();
                Assert.That(((DataGridView)pane.Controls.Find("dataGridViewRouteRecipients", true).Single()).Columns.Count, Is.EqualTo(5));
            }
        }

        /// <summary>The coding pane's hide/show button switches between its two arrows.</summary>
        [Test]
        public void HideShowButtonSwitchesItsArrows()
        {
            using (Form form = new Form())
            {
                form.Controls.Add(new HideShowPane());
                form.Show();
                Button button = (Button)form.Controls.Find("cmdHideShow", true).Single();
                Assert.That(button.Text, Is.EqualTo(">>"));
                button.PerformClick();
                Assert.That(button.Text, Is.EqualTo("<<"));
            }
        }

        /// <summary>On a day-first machine a date field gives its date as M/d/yyyy, as the query engine reads a condition's value, and takes it back so.</summary>
        [Test, SetCulture("en-GB")]
        public void DateFieldGivesAndTakesMonthFirstOnADayFirstMachine()
        {
            DocumentManager dm = TestRoot.Manager();
            IIndexControl date = new IndexControlFactory(dm).CreateIndexControl(dm.Settings.IndexList["TS_AP_InvoiceDate"]);
            date.Value = "3/14/2026";
            Assert.That(date.Value, Is.EqualTo("3/14/2026"));
        }

        /// <summary>On a comma-decimal machine a number field reads a typed point as the decimal point and shows its value so.</summary>
        [Test, SetCulture("de-DE")]
        public void NumberFieldTakesAndShowsAPointOnACommaMachine()
        {
            DocumentManager dm = TestRoot.Manager();
            IIndexControl amount = new IndexControlFactory(dm).CreateIndexControl(dm.Settings.IndexList["TS_AP_Amount"]);
            amount.InnerControl.Text = "12.5";
            Assert.That(amount.CypressValue, Is.EqualTo(12.5));
            amount.Value = "7";
            Assert.That(amount.Value, Is.EqualTo("7.00"));
        }

        /// <summary>An operator field set to an operator's stored id (shown by name) selects that operator and gives the id back.</summary>
        [Test]
        public void OperatorFieldSelectsTheOperatorOfItsStoredId()
        {
            DocumentManager dm = TestRoot.Manager();
            dm.Settings.OperatorList.Add(new VelraZo.DMItems.DMOperator("ann", "DOM", "201", "jdoe"));
            OperatorListIndexControl field = new OperatorListIndexControl(dm.Settings.IndexList["TS_AP_VendorName"], dm);
            field.Value = "201";
            Assert.That(field.Value, Is.EqualTo("201"));
        }

        /// <summary>The factory makes the control of each index's display type, and a label when read-only.</summary>
        [Test]
        public void IndexControlFactoryMakesControlPerDisplayType()
        {
            DocumentManager dm = TestRoot.Manager();
            IndexControlFactory factory = new IndexControlFactory(dm);
            IndexList indexes = dm.Settings.IndexList;
            Assert.That(factory.CreateIndexControl(indexes["TS_AP_VendorName"]), Is.InstanceOf<TextIndexControl>());
            Assert.That(factory.CreateIndexControl(indexes["TS_AP_InvoiceDate"]), Is.InstanceOf<DateIndexControl>());
            IIndexControl label = factory.CreateIndexControl(indexes["TS_AP_Amount"], true, null);
            label.Value = "12.50";
            Assert.That(new object[] { label.InnerControl.GetType(), label.CypressValue }, Is.EqualTo(new object[] { typeof(Label), "12.50" }));
        }

        /// <summary>
        /// The AP invoice provider's query for a user who may not open "AP invoice" (the shipped
        /// settings name no operator): that type condition goes with its closing bracket and the
        /// rest of the query stays valid.
        /// </summary>
        [Test]
        public void APQueryWithoutTheInvoiceTypePermissionKeepsItsBracketsBalanced()
        {
            Query query;
            using (QueryForm form = ShowQueryScreen(q =>
                {
                    q.AddCondition(1, "CP_DM_TYPE", ComparisonOperators.Equal, "Invoice", 0);
                    q.AddCondition(JoinOperators.Or, 0, "CP_DM_TYPE", ComparisonOperators.Equal, "AP Invoice", 1);
                    q.AddCondition(JoinOperators.And, "TS_AP_VendorName", ComparisonOperators.Equal, "ACME");
                }, out query))
            {
                int error;
                string message;
                Assert.That(query.Validate(out error, out message), Is.True, message);
                Assert.That(query.ToCypressExpression(false), Is.EqualTo("([CP_DM_TYPE] = \"Invoice\") AND [TS_AP_VendorName] = \"ACME\""));
                Assert.That(FindAll<Control>(form).Count(c => c.GetType().Name == "QueryConditionControl"), Is.EqualTo(2));
            }
        }

        /// <summary>The launch conditions of an AP document read the invoice's state from the company's new and history named files.</summary>
        [Test]
        public void APLaunchConditionsGiveTheInvoiceStateFromTheNamedFiles()
        {
            DocumentManager.Make(Path.Combine(TestContext.CurrentContext.TestDirectory, "Company"), "", "");
            try
            {
                string failure = null;
                foreach (string[] invoice in new[] { new[] { "124", "pending" }, new[] { "123", "posted" }, new[] { "999", "new" } })
                {
                    APLaunchConditions conditions = new APLaunchConditions(new APDocument(null), "APNEW", "APHIST");
                    conditions.UnknownException += (text, trace) => failure = text;
                    Assert.That(conditions.Initialize("1000", invoice[0]), Is.True, failure);
                    Assert.That(conditions.DocState.IsPendingInvoice ? "pending" : conditions.DocState.IsNewInvoice ? "new" : "posted", Is.EqualTo(invoice[1]));
                }
                Assert.That(new APEntityHelper("1000", "125", "APNEW", "APHIST", false).GetAPInvoiceState(), Is.EqualTo(Sage.Business.CRE.Entities.PayableInvoices.InvoiceTable.StateType.PendingInvoiceRequiresApproval));
                Assert.That(new APEntityHelper("1000", "126", "APNEW", "APHIST", false).GetAPInvoiceState(), Is.EqualTo(Sage.Business.CRE.Entities.PayableInvoices.InvoiceTable.StateType.PendingInvoiceDuplicate));
            }
            finally
            {
                Sage.Data.CRE.CurrentConnectionInfo.SetAccountingInfo(null);
            }
        }

        /// <summary>A worker that ends at once still closes the wait dialog (it used to hang).</summary>
        [Test, Timeout(20000)]
        public void WaitProgressReturnsAfterAFastWorker()
        {
            int runs = 0;
            WaitProgress.ShowDialog(delegate { runs++; }, "Saving");
            Assert.That(runs, Is.EqualTo(1));
        }

        /// <summary>The worker's failure reaches the caller as WaitProgressException.</summary>
        [Test, Timeout(20000)]
        public void WaitProgressRethrowsTheWorkersFailure()
        {
            WaitProgressException ex = Assert.Throws<WaitProgressException>(
                () => WaitProgress.ShowDialog(delegate { throw new InvalidOperationException("vault down"); }, "Saving"));
            Assert.That(ex.InnerException.Message, Is.EqualTo("vault down"));
        }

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
