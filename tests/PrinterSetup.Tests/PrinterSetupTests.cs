/*
 * Tests the printer setup's parts: the ActivityBar's segment drawing, the thread-marshalling text
 * helper, MainUI's driver-path detection and vault imports, and DVPrinter's port creation. Outside
 * Mono the whole fixture is ignored, because it writes HKLM. Under Mono, HKLM is redirected to a
 * temporary folder for the fixture's lifetime. Each test also gets a fresh DM_DATA_ROOT folder,
 * and teardown deletes it along with the service key. Private MainUI fields are read by
 * reflection. A segment counts as lit when its centre pixel is red.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using ActivityBar;
using dvPrnSetup;
using Microsoft.Win32;
using NUnit.Framework;

namespace PrinterSetup.Tests
{
    /// <summary>The printer setup's jobs, each on a fresh data root and (under Mono) a registry of its own.</summary>
    [TestFixture]
    public class PrinterSetupTests
    {
        /// <summary>
        /// MainUI reads this key's ImagePath to find the server install, as the server-mode test
        /// sets up.
        /// </summary>
        private const string CypressService = @"SYSTEM\CurrentControlSet\Services\Cypress";
        private string _root;

        [OneTimeSetUp]
        public void OwnRegistry()
        {
            // Mono's file-backed HKLM goes to MONO_REGISTRY_PATH when set (read on first use); never the machine's own.
            if (Type.GetType("Mono.Runtime") == null) Assert.Ignore("writes HKLM: run under Mono only");
            // A GUID in "N" format is 32 hex digits with no hyphens, so each run gets its own
            // registry folder.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "prnsetup-reg-" + Guid.NewGuid().ToString("N")));
        }

        [OneTimeTearDown]
        public void RemoveRegistry()
        {
            // The folder exists only if some test wrote to the registry.
            if (Directory.Exists(Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH")))
                Directory.Delete(Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH"), true);
        }

        [SetUp]
        public void NewDataRoot()
        {
            _root = Path.Combine(Path.GetTempPath(), "prnsetup-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("DM_DATA_ROOT", _root);
            Directory.CreateDirectory(_root);
        }

        [TearDown]
        public void RemoveDataRoot()
        {
            // throwOnMissingSubKey is false, so tests that never created the key still tear down.
            Registry.LocalMachine.DeleteSubKeyTree(CypressService, false);
            Directory.Delete(_root, true);
        }

        private static object Field(object o, string name)
        {
            // A wrong name makes GetField return null, and the test then fails with a
            // NullReferenceException.
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        private static bool Lit(global::ActivityBar.ActivityBar bar, int segment)
        {
            using (Bitmap bmp = new Bitmap(bar.Width, bar.Height))
            {
                bar.DrawToBitmap(bmp, new Rectangle(0, 0, bar.Width, bar.Height));
                // For an 80-pixel bar with 4 segments, segment 1 samples x = 80*1/4 + 80/4/2 = 30
                // at y = 5, the centre of that segment. ARGB values are compared because Color
                // equality also compares named-colour state.
                return bmp.GetPixel(bar.Width * segment / bar.Segments + bar.Width / bar.Segments / 2, bar.Height / 2).ToArgb() == Color.Red.ToArgb();
            }
        }

        [Test]
        public void PerformActivityLightsTheNextSegmentAndWrapsAround()
        {
            // At 80 px wide with 4 segments, each segment is 20 px.
            var bar = new global::ActivityBar.ActivityBar { Size = new Size(80, 10), Segments = 4, Interval = 1, ActivityColor = Color.Red };
            bar.PerformActivity();
            Assert.IsTrue(Lit(bar, 0));
            bar.PerformActivity();
            Assert.IsTrue(Lit(bar, 1));
            Assert.IsFalse(Lit(bar, 0));
            // Segment 1 was lit, so three more calls light 2, then 3, then wrap to 0.
            for (int i = 0; i < 3; i++) bar.PerformActivity();
            Assert.IsTrue(Lit(bar, 0), "after the last segment comes the first");
        }

        [Test]
        public void CallsFromAWorkerRunOnTheFormsThread()
        {
            using (Form form = new Form())
            {
                Label label = new Label();
                form.Controls.Add(label);
                form.Show();
                Thread textThread = null;
                label.TextChanged += delegate { textThread = Thread.CurrentThread; };

                Thread worker = new Thread(() => ThreadSafeUIHelper.SetControlTextThreadSafe(form, label, "Installing printer driver..."));
                worker.Start();
                while (worker.IsAlive) Application.DoEvents();

                Assert.AreEqual("Installing printer driver...", label.Text);
                // The handler must have run on the test thread, which created the form.
                Assert.AreSame(Thread.CurrentThread, textThread);
            }
        }

        [Test]
        public void ServerModeTakesTheDriversBesideTheDocumentServer()
        {
            string exe = Path.Combine(_root, "DocuVault", "bin", "Cypress.exe");
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(CypressService))
                key.SetValue("ImagePath", "\"" + exe + "\"");
            MainUI ui = new MainUI();
            try
            {
                Assert.IsTrue(ui.DetermineDriverPath());
            }
            catch (EntryPointNotFoundException)
            {
                // Mono: GetSystemInfo (kernel32) is not there; the driver folder is chosen before it is asked.
            }
            // With the exe at <root>\DocuVault\bin\Cypress.exe, the driver folder is
            // <root>\DocuVault followed by \Drivers\x86. It is asserted even when the call threw
            // above.
            Assert.AreEqual(Path.Combine(_root, "DocuVault") + @"\Drivers\x86", Field(ui, "_driverPath"));
            // Server mode uses local drivers, so it does not connect to a share.
            Assert.IsFalse((bool)Field(ui, "_connectToShare"));
        }

        [Test]
        public void WithoutServerOrClientInstallThereIsNoDriverPath()
        {
            // No Cypress service and (on a machine without the client) no DMServerName.xml under ProgramData.
            string dmXml = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Sage\DocumentManagement\Version 5.0\DMClient\DMServerName.xml";
            // With the client installed, that file would supply a path and the assertion could not
            // hold.
            if (File.Exists(dmXml)) Assert.Ignore("the document-management client is installed here");
            Assert.IsFalse(new MainUI().DetermineDriverPath());
        }

        [Test]
        public void FormatsAndParametersAreImportedIntoTheVault()
        {
            Cypress.DVA.CypressDVA dva = new Cypress.DVA.CypressDVAClass();
            dva.ConnectDB("DocuVault@127.0.0.1");
            // Both imports run on the one open connection, before it is disconnected.
            MainUI.ReplaceFormat(dva);
            MainUI.ReplaceMiscSettings(dva);
            dva.DisconnectDB();

            XmlDocument vault = new XmlDocument();
            // The vault store lives under this test's DM_DATA_ROOT, so it starts empty each time.
            vault.Load(Path.Combine(_root, "Cypress", "DocuVault", "resources.xml"));
            Assert.IsNotNull(vault.SelectSingleNode("/docuvault_settings/format_list/format[@obj_name='OCR Enabled']"));
            Assert.IsNotNull(vault.SelectSingleNode("/docuvault_settings/parameter_list/native_file[@printer='NativeFilePrinter']"));
        }

        [Test]
        public void APortThatExistsAlreadyCountsAsCreated()
        {
            DVPrinter printer = new DVPrinter { PortName = "DVPORT:" };
            // The second call with the same name must succeed without adding a port.
            printer.CreatePort();
            printer.CreatePort();
            printer.CreatePort("NativeFilePort");
            printer.CreatePort("NativeFilePort"); // exists: the old NativeFilePrinter is deleted (none here) instead

            XmlDocument store = new XmlDocument();
            store.Load(PRNADMINLib.PrintMasterClass.StoreFile);
            // Four calls but only two distinct names, so exactly two port nodes are stored.
            Assert.AreEqual(2, store.SelectNodes("/prnadmin/port").Count);
        }
    }
}
