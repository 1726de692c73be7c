using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration.Install;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Cypress.DVA;
using Microsoft.Win32;
using NUnit.Framework;
using Sage.Configuration;
using VelraZo.CypressDVAAdapters;
using VelraZo.DMBusiness;
using VelraZo.DMIndexUpdater;
using VelraZo.DMInstaller;

namespace DMInstaller.Tests
{
    /// <summary>
    /// 045's re-indexing and 046's installers on a fresh data root and (under Mono) a fresh
    /// file-backed registry. Mono has no ServiceController: 045's Main and 046's upgrade stop at the
    /// check of the service "Cypress", so 045 is run from the point behind it, as Main goes on.
    /// </summary>
    [TestFixture, Apartment(ApartmentState.STA)]
    public class DMInstallerTests
    {
        /// <summary>
        /// Set once by the one-time setup and shared by every test: root is the temporary data
        /// root, and settings is the DMServer\Settings folder under the version folder.
        /// </summary>
        string root, settings;

        [OneTimeSetUp]
        public void DataRoot()
        {
            // A fresh GUID folder name keeps runs apart and lets the teardown remove everything in
            // one call.
            root = Path.Combine(Path.GetTempPath(), "dminstaller-" + Guid.NewGuid().ToString("N"));
            // Pointing the data-root variable here makes the locators and vault resolve their
            // folders under the temporary root.
            Environment.SetEnvironmentVariable(LibraryManager.DataRootVariable, root);
            // Mono.Runtime exists only under Mono, so the registry is moved into the root only
            // there. Registry writes then land in files that the teardown deletes.
            if (Type.GetType("Mono.Runtime") != null)
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(root, "registry"));
            // The DMServer and DMClient trees below are created under this version folder.
            string version = new VersionLocator().FolderPath;
            settings = Path.Combine(version, "DMServer", "Settings");
            // The Default folder must exist, because the upgrade test copies the current settings
            // into it.
            Directory.CreateDirectory(Path.Combine(settings, "Default"));
            Directory.CreateDirectory(Path.Combine(version, "DMServer", "Temp"));
            Directory.CreateDirectory(Path.Combine(version, "DMClient"));
            File.WriteAllText(Path.Combine(version, "DMClient", "DMServerName.xml"), "<DMServer ServerName='127.0.0.1' Docuvault='DocuVault' />");
            // A 1.5 settings file with SetupMode false and empty index, type, operator and group
            // lists.
            File.WriteAllText(Path.Combine(settings, "DocumentManagement.xml"), "<DocumentManagementConfiguration SchemaVersion='1.5'><Settings SetupMode='false' PanelID='1' LastSettingsSaveTime='0' DocuVaultConfigured='true' SageSecurityUpgraded='false' />"
                + "<IndexDefinitions /><DocumentTypes /><Operators /><OperatorGroups /><DocumentGroups /><SecurableObjects /><EmailSetup Server='' Port='25' SenderEmail='' SMTPServer='' SMTPAccountName='' SMTPAccountPassword='' /></DocumentManagementConfiguration>");
        }

        [OneTimeTearDown]
        public void Drop()
        {
            // The recursive delete also removes the vault folders, the scan file, the plans and,
            // under Mono, the registry files.
            Directory.Delete(root, true);
        }

        /// <summary>The vault's calls that change index values, by document.</summary>
        class RecordingDva : CypressDVAClass
        {
            /// <summary>
            /// Document ids in call order: one entry per ClearDocumentIndex call and one per
            /// SetDocumentIndexes call.
            /// </summary>
            public readonly List<int> Cleared = new List<int>(), Set = new List<int>();
            /// <summary>
            /// The id is recorded before the base call runs, so the vault still changes and the
            /// tests can read the result back.
            /// </summary>
            public override void ClearDocumentIndex(int docId, string indexName, object indexValue) { Cleared.Add(docId); base.ClearDocumentIndex(docId, indexName, indexValue); }
            public override void SetDocumentIndexes(int docId, object indexNames, object indexValues) { Set.Add(docId); base.SetDocumentIndexes(docId, indexNames, indexValues); }
        }

        /// <summary>045's Main behind its service check: the hit limit, the adapter on DocuVault@127.0.0.1, the settings, the arguments.</summary>
        static RecordingDva ReIndex(int maxHits, Action<IndexUpdater> arguments)
        {
            CypressDvaAdapterResources resAdapter = new CypressDvaAdapterResources();
            resAdapter.Connect("DocuVault", "127.0.0.1");
            // The hit limit is set before the document adapter connects. A small value forces the
            // updater to split its date queries.
            CypressDvaAdapterResources.ChangeMaxDVHits(maxHits, resAdapter);
            CypressDvaAdapterDocuments docAdapter = new CypressDvaAdapterDocuments();
            RecordingDva dva = new RecordingDva();
            docAdapter.Dva = dva;
            docAdapter.PageIndexingMode = PageIndexingMode.prmINDEX_TEXT_BATCH;
            docAdapter.Connect("DocuVault", "127.0.0.1");
            // Runs every 200 ms on the STA thread while ReIndex pumps messages, and closes any
            // modal form so a dialog cannot block the test.
            System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 200 };
            // The open forms are copied into an ArrayList first, because closing a form changes
            // Application.OpenForms while it is being enumerated.
            closer.Tick += delegate { foreach (Form form in new ArrayList(Application.OpenForms)) if (form.Modal) form.Close(); };
            closer.Start();
            using (IndexUpdater updater = new IndexUpdater(docAdapter, ConfigurationMediatorLight.Instance(), true))
            {
                // The test's arguments are applied before ReIndex, just as command-line switches
                // would be.
                arguments(updater);
                updater.ReIndex();
            }
            closer.Dispose();
            // Sets the limit back to 1000, so a low limit from one test does not carry over to the
            // next.
            CypressDvaAdapterResources.ChangeMaxDVHits(1000, resAdapter);
            docAdapter.Disconnect();
            return dva;
        }

        /// <summary>The vault DocuVault, emptied of the documents of earlier tests.</summary>
        CypressDVAClass EmptyVault()
        {
            string folder = Path.Combine(root, "Cypress", "DocuVault");
            // Deleting the vault folder drops the documents of earlier tests before a new
            // connection is made.
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            CypressDVAClass vault = new CypressDVAClass();
            vault.ConnectDB("DocuVault@127.0.0.1");
            return vault;
        }

        /// <summary>Documents captured now, one a second, each with an index value.</summary>
        int[] CaptureIndexed(CypressDVAClass vault, int count)
        {
            string file = Path.Combine(root, "scan.pdf");
            // The file holds only a PDF header. The tests need nothing more than a file to
            // capture.
            File.WriteAllText(file, "%PDF");
            int[] ids = new int[count];
            for (int i = 0; i < count; i++)
            {
                // Waiting one second between captures gives each document its own capture second.
                if (i > 0) Thread.Sleep(1000);
                ids[i] = vault.CaptureFile(file, "tester", "Invoice", -1, 1);
                vault.SetDocumentIndexes(ids[i], new object[] { "Vendor" }, new object[] { "ACME" });
            }
            return ids;
        }

        [Test]
        public void IndexUpdaterResavesTheIndexesOfTheDocumentsOfTheDateRange()
        {
            CypressDVAClass vault = EmptyVault();
            string file = Path.Combine(root, "scan.pdf");
            File.WriteAllText(file, "%PDF");
            // The same file is captured twice: one document gets index values and the other stays
            // bare.
            int indexed = vault.CaptureFile(file, "tester", "Invoice", -1, 1), bare = vault.CaptureFile(file, "tester", "Invoice", -1, 1);
            // Two values under the same index name. The assertions below expect one clear per
            // stored value and one set for the document.
            vault.SetDocumentIndexes(indexed, new object[] { "Vendor", "Vendor" }, new object[] { "ACME", "Globex" });

            // Yesterday as the start date takes in both documents captured today.
            RecordingDva dva = ReIndex(500000, updater => updater.StartDate = DateTime.Today.AddDays(-1)); // -dr <yesterday>

            // Two clears for the indexed document (one per value) and none for the bare one, which
            // has no values to resave.
            CollectionAssert.AreEqual(new[] { indexed, indexed }, dva.Cleared);
            CollectionAssert.AreEqual(new[] { indexed }, dva.Set);
            object names, values;
            vault.GetDocumentIndexes(indexed, out names, out values);
            // The resave puts back both values. They are compared as a set, because their order
            // may change.
            CollectionAssert.AreEquivalent(new object[] { "ACME", "Globex" }, (object[])values);
            vault.GetDocumentIndexes(bare, out names, out values);
            Assert.IsEmpty((object[])values);
        }

        [Test]
        public void IndexUpdaterTodaySwitchReindexesTheDocumentsOfToday()
        {
            int[] today = CaptureIndexed(EmptyVault(), 3);
            Assembly program = typeof(IndexUpdater).Assembly;
            // The Action enum is looked up by name and value 2 is built from it. The trailing
            // comment names the switch that value stands for.
            object todaySwitch = Enum.ToObject(program.GetType("VelraZo.DMIndexUpdater.Action"), 2); // -t
            // Runs the private static switch handler on the updater, so the test covers the same
            // path the command line takes.
            RecordingDva dva = ReIndex(500000, updater => program.GetType("VelraZo.DMIndexUpdater.Program")
                .GetMethod("ApplyCommandLineParamsToUpdater", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new[] { todaySwitch, updater }));
            CollectionAssert.AreEqual(today, dva.Set);
        }

        [Test]
        public void IndexUpdaterSplitsADayWithMoreHitsThanTheVaultAnswers()
        {
            int[] today = CaptureIndexed(EmptyVault(), 3);
            // -m 2: the day's query is refused as too many hits, so the hours, minutes and seconds are asked.
            RecordingDva dva = ReIndex(2, updater => updater.StartDate = DateTime.Today);
            CollectionAssert.AreEqual(today, dva.Set);
        }

        /// <summary>
        /// Install and Commit get the same state dictionary, as System.Configuration.Install passes
        /// saved state from the first step to the second.
        /// </summary>
        static void InstallAndCommit(Installer installer, InstallContext context)
        {
            installer.Context = context;
            IDictionary state = new Hashtable();
            installer.Install(state);
            installer.Commit(state);
        }

        /// <summary>
        /// /upgrading=1 with a 1.4 file named by DMServer\Location: the service check (which cannot
        /// be done here) writes the CypressTimeOut key and fails, and the file to upgrade is kept.
        /// </summary>
        [Test]
        public void UpgradeInstallerKeepsTheSourceFileWhenTheServiceCannotBeVerified()
        {
            string source = Path.Combine(settings, "Old_DocumentManagement.xml");
            File.WriteAllText(source, "<DocumentManagementConfiguration SchemaVersion='1.4' />");
            // A copy of the current settings goes into Default before the current file is moved
            // aside.
            File.Copy(Path.Combine(settings, "DocumentManagement.xml"), Path.Combine(settings, "Default", "DocumentManagement.xml"), true);
            // Moving the file to Current.xml empties the settings name, so the check below can
            // tell whether the installer wrote a new one.
            File.Move(Path.Combine(settings, "DocumentManagement.xml"), Path.Combine(settings, "Current.xml"));
            try
            {
                // DMServer\Location is set to the 1.4 file so the installer takes it as the file
                // to upgrade.
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Sage\DocumentManagement\DMServer"))
                    key.SetValue("Location", source);
                InstallContext context = new InstallContext();
                context.Parameters["upgrading"] = "1";
                InstallAndCommit(new DMXmlUpgradeInstaller(), context);

                Assert.IsTrue(File.Exists(source));
                // No new settings file appears, because the installer stops at the service check.
                Assert.IsFalse(File.Exists(Path.Combine(settings, "DocumentManagement.xml")));
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Sage\DocumentManagement\DMServer"))
                    Assert.AreEqual(source, key.GetValue("Location"));
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Sage\DocumentManagement\CypressTimeOut\TimeOut"))
                    Assert.AreEqual("3000000", key.GetValue("TimeOut"));
            }
            finally
            {
                // Run in finally so later tests find DocumentManagement.xml even when an assertion
                // fails.
                File.Move(Path.Combine(settings, "Current.xml"), Path.Combine(settings, "DocumentManagement.xml"));
            }
        }

        [Test]
        public void CopyrightInstallerWritesTheDMCopyrightAndUninstallRemovesIt()
        {
            InstallContext context = new InstallContext();
            InstallAndCommit(new DMCopyrightInstaller(), context);
            IKeyedValues copyrights = DataRegistry.OpenKeyedValueSet(DataScope.Machine, @"Common Desktop\Settings", "Settings");
            Assert.AreEqual("Document Management:Powered by JALVOTRO-Cypress.:Copyright © 2005:Fabrikam Software, Inc.:All rights reserved.",
                copyrights.GetValue("Copyrights", "DM"));

            // A new installer with the same context uninstalls. It gets an empty state, since
            // nothing is carried over from the install.
            new DMCopyrightInstaller { Context = context }.Uninstall(new Hashtable());
            Assert.IsFalse(copyrights.Contains("Copyrights", "DM"));
        }

        /// <summary>
        /// The step that runs behind the service check when an upgrader has no Processing: the plan's
        /// actions in turn; a failing action (here a missing attribute) is logged and the rest go on.
        /// </summary>
        [Test]
        public void GenericUpgradeStepAppliesThePlanAndLogsAFailingAction()
        {
            string plan = Path.Combine(root, "plan.xml");
            // Four actions, applied in turn. The first names an attribute the root lacks. The next
            // adds a Document under DocumentTypes, renames PanelID to Panel with the value 2, and
            // removes Old.
            File.WriteAllText(plan, "<Plan><ChangeAttribute Path='.' Name='Missing' NewValue='x' /><AddNodes Path='./DocumentTypes'><Document DocumentID='AP' /></AddNodes>"
                + "<ChangeAttribute Path='./Settings' Name='PanelID' NewName='Panel' NewValue='2' /><RemoveNode Path='./Old' /></Plan>");
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml("<DocumentManagementConfiguration><Settings PanelID='1' /><DocumentTypes /><Old /></DocumentManagementConfiguration>");
            StringWriter log = new StringWriter();
            new XmlUpgraderImp().Upgrade(doc, plan, log);
            // Shows that the three later actions were applied even though the first one failed.
            Assert.AreEqual("<DocumentManagementConfiguration><Settings Panel=\"2\" /><DocumentTypes><Document DocumentID=\"AP\" /></DocumentTypes></DocumentManagementConfiguration>", doc.OuterXml);
            StringAssert.Contains("., Missing Node: «Missing»", log.ToString());
        }

        /// <summary>1.2's new document type "Vendor's bill" meets a custom type of that description, which is renamed.</summary>
        [Test]
        public void NewDocTypeStepRenamesACustomTypeWithAnApostropheInItsDescription()
        {
            EmptyVault();
            string plan = Path.Combine(root, "doctypes.xml");
            // The new type's description differs from the custom one only in the case of its first
            // letter.
            File.WriteAllText(plan, "<Plan><AddNodes Path='./DocumentTypes'><Document DocumentID='VB' Description=\"Vendor's bill\" /></AddNodes></Plan>");
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml("<DocumentManagementConfiguration><DocumentTypes><Document DocumentID='MyVB' Description=\"vendor's bill\" /></DocumentTypes></DocumentManagementConfiguration>");
            new OneDotOneToOneDotTwoNewDocTypes().Upgrade(doc, plan, null);
            // The case-only match still counts as a clash: the custom type becomes "vendor's
            // bill_custom_1".
            Assert.AreEqual("vendor's bill_custom_1", doc.SelectSingleNode("//Document/@Description").Value);
        }

        /// <summary>1.2's job number index meets a custom index of that ID: the job type takes the suffixed new one.</summary>
        [Test]
        public void DocNumberStepPointsTheTypeAtItsNewIndexWhenTheIdIsTaken()
        {
            // Starts from an empty vault folder before running the step.
            EmptyVault();
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // TS_DM_JobNumber is already taken by a custom index, and the Job type points at
            // TS_DM_DocNumber.
            doc.LoadXml("<DocumentManagementConfiguration><IndexDefinitions><Index IndexID='TS_DM_DocNumber'><DisplaySpecification Type='TextBox'><Description Value='Doc number' /></DisplaySpecification></Index>"
                + "<Index IndexID='TS_DM_JobNumber'><DisplaySpecification Type='TextBox'><Description Value='Custom' /></DisplaySpecification></Index></IndexDefinitions>"
                + "<DocumentTypes><Document DocumentID='DocJob' Description='Job'><Index IndexID='TS_DM_DocNumber' /></Document></DocumentTypes></DocumentManagementConfiguration>");
            // The step runs with no plan file and no log.
            new OneDotOneToOneDotTwoDocNumberUpdate().Upgrade(doc, null, null);
            Assert.AreEqual("TS_DM_JobNumber_2", doc.SelectSingleNode("//Document/Index/@IndexID").Value);
            // The new index gets the suffix _2 and the description "Job Number".
            Assert.AreEqual("Job Number", doc.SelectSingleNode("//IndexDefinitions/Index[@IndexID='TS_DM_JobNumber_2']/DisplaySpecification/Description/@Value").Value);
        }

        /// <summary>An operator and a group of the same invalid name: each gets its own new name.</summary>
        [Test]
        public void OperatorNameCleanupGivesTwoRecipientsOfOneStrippedNameDistinctNames()
        {
            EmptyVault();
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // The escaped text gives the operator and the group the same name, Ann<AP>.
            doc.LoadXml("<DocumentManagementConfiguration><Operators><Operator Name='Ann&lt;AP&gt;' /></Operators><OperatorGroups><Group GroupID='Ann&lt;AP&gt;' /></OperatorGroups></DocumentManagementConfiguration>");
            new OneDotFourToOneDotFiveOperatorNameCleanup().Upgrade(doc, null, null);
            // The angle brackets become parentheses. The first holder keeps "Ann(AP)" and the
            // group, as the second, gets the suffix _1.
            Assert.AreEqual("Ann(AP)", doc.SelectSingleNode("//Operator/@Name").Value);
            Assert.AreEqual("Ann(AP)_1", doc.SelectSingleNode("//Group/@GroupID").Value);
        }
    }
}
