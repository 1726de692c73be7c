/*
 * Tests of the dmUses tool, driven through its MainUI form and its helper classes. Each test gets
 * a new temporary data root with an empty server settings folder. Member reaches private state by
 * returning a field's value when a field has the given name and otherwise invoking a method of
 * that name. MessageBoxes runs a WinForms timer on the test thread so that code paths showing
 * boxes can finish without a user. Its ticks only fire while that thread pumps messages, either
 * through the DoEvents loop or through the modal loop of a box itself.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using dmUses;
using NUnit.Framework;
using VelraZo.CypressDVAAdapters;
using VelraZo.DMCommon;

namespace dmUses.Tests
{
    /// <summary>The jobs of dmUses.exe through its own classes, each on a fresh data root (vault stand-in, server settings folder).</summary>
    [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
    public class DmUsesJobTests
    {
        /// <summary>
        /// Set in SetUp and deleted with all its contents in TearDown.
        /// </summary>
        private string _root;

        [SetUp]
        public void NewDataRoot()
        {
            _root = Path.Combine(Path.GetTempPath(), "dmuses-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("DM_DATA_ROOT", _root);
            // Only the empty settings folder is created; later checks confirm that nothing is
            // written into it.
            Directory.CreateDirectory(Path.Combine(_root, "SharedConfig", "DocumentManagement", "Version 3.0", "DMServer", "Settings"));
        }

        [TearDown]
        public void RemoveDataRoot()
        {
            Directory.Delete(_root, true);
        }

        [Test]
        public void StartupStopsAtTheLicenceKeyAndTheProgramEnds()
        {
            using (MainUI ui = new MainUI())
            using (MessageBoxes boxes = new MessageBoxes())
            {
                ui.Show();
                // Pumps messages for up to 20 seconds while the form stays visible; both the
                // startup work and the box timer depend on this pump.
                for (DateTime end = DateTime.Now.AddSeconds(20); ui.Visible && DateTime.Now < end; System.Threading.Thread.Sleep(20))
                    Application.DoEvents();
                // Exactly one box is expected before the form hides itself.
                Assert.AreEqual(1, boxes.Shown.Count);
                StringAssert.Contains("no DocuVault licence key is attached", boxes.Shown[0]);
                Assert.IsFalse(ui.Visible);
            }
        }

        [Test]
        public void ApplyStopsAtTheWindowsLogonAndChangesNothing()
        {
            StringWriter log = new StringWriter();
            // Trace output is captured so the logged logon-right error can be checked.
            TextWriterTraceListener listener = new TextWriterTraceListener(log);
            Trace.Listeners.Add(listener);
            using (MainUI ui = new MainUI())
            using (MessageBoxes boxes = new MessageBoxes())
            {
                ((TextBox)Member(ui, "uNameTxt")).Text = "DOM\\svc";
                ((TextBox)Member(ui, "pwdTxt")).Text = "pw";
                try
                {
                    // Called directly through Member, so the whole restart runs on this thread
                    // before the assertions.
                    Member(ui, "DoRestartService");
                }
                finally
                {
                    // _finish is set in finally, so it is true before the form is disposed whether
                    // or not the restart threw.
                    typeof(MainUI).GetField("_finish", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ui, true);
                    Trace.Listeners.Remove(listener);
                }
                // The logon right (advapi32 LSA) is not granted: logged, and the restart goes on to the logon.
                StringAssert.Contains("Error dmUses: " + Resources.DMUses.msgLogonasServiceFailed + " (50)", log.ToString());
                Assert.AreEqual(new[] { Resources.DMUses.msgInvalidUserName }, boxes.Shown);
            }
            // Checked after disposal: no DVCfg.cf may exist in the server settings folder.
            Assert.IsFalse(File.Exists(Path.Combine(ServerLocator.ServerSettingsFolderPath, "DVCfg.cf")));
        }

        [Test]
        public void AdministratorStepsPutTheAccountInTheSuperRoleAndStoreItForTheServices()
        {
            // The account joins the role first, then its credentials are saved.
            StartService.AddUserToSuperRole("svc", "DOM", "pw");
            STO.LinkedSourceCodeFiles.DVImpersonator.SaveCredentials("svc", "pw", "DOM");

            CypressDvaAdapterRoles vault = new CypressDvaAdapterRoles();
            vault.Connect("DocuVault", "127.0.0.1");
            // Connects over the loopback address and looks the account up as DOM\svc among the
            // role's members.
            Assert.IsNotNull(vault.GetRolesFromDV()["Super Role"].MemberList["DOM\\svc"]);
            vault.Disconnect();

            // The services (006) read the credentials back with their copy of the class.
            Type services = Assembly.Load("DocuVaultServices").GetType("STO.LinkedSourceCodeFiles.DVImpersonator");
            // Passing true allows a non-public constructor.
            object stored = Activator.CreateInstance(services, true);
            BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            Assert.AreEqual("DOM\\svc", services.GetProperty("DVDomain", flags).GetValue(stored) + "\\" + services.GetProperty("DVAccount", flags).GetValue(stored));
        }

        /// <summary>
        /// Simulates a file drop on the name box by calling the private DragDrop handler with one
        /// path from the test's Data folder.
        /// </summary>
        private static void Drop(MainUI ui, string file)
        {
            DataObject data = new DataObject(DataFormats.FileDrop, new[] { Path.Combine(TestContext.CurrentContext.TestDirectory, "Data", file) });
            Member(ui, "regNameTextBox_DragDrop", ui, new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
        }

        [Test]
        public void DroppedDmvFileFillsTheNameAndTheFourCodeBoxes()
        {
            using (MainUI ui = new MainUI())
            {
                Drop(ui, "Registration.dmv");
                Assert.AreEqual("Acme Ltd", Text(ui, "regNameTextBox"));
                // The code is split over four boxes, and joined they must give all 20 characters.
                Assert.AreEqual("ABCDEFGHIJKLMNOPQRST", Text(ui, "actCodeTextBox1") + Text(ui, "actCodeTextBox2") + Text(ui, "actCodeTextBox3") + Text(ui, "actCodeTextBox4"));

                using (MessageBoxes boxes = new MessageBoxes())
                {
                    // A file without registration data shows one box and leaves the earlier drop's
                    // values in place.
                    Drop(ui, "NoRegistration.dmv");
                    Assert.AreEqual(1, boxes.Shown.Count);
                }
                Assert.AreEqual("Acme Ltd", Text(ui, "regNameTextBox"));
            }
        }

        [Test]
        public void RegistrationIsRefusedAndTheWizardDoesNotFinish()
        {
            using (MainUI ui = new MainUI())
            using (MessageBoxes boxes = new MessageBoxes())
            {
                ((TextBox)Member(ui, "regNameTextBox")).Text = "Acme Ltd";
                // Five characters per box, 20 in all.
                for (int i = 1; i <= 4; i++)
                    ((TextBox)Member(ui, "actCodeTextBox" + i)).Text = "ABCDE";

                // Activate asks the licence for the code's number of uses first.
                Member(ui, "activate");
                Assert.AreEqual("Invalid license.", Text(ui, "statusLabel"));
                // Because the licence refused the code, no number of uses is filled in.
                Assert.AreEqual("", Text(ui, "usesTextBox"));

                // The activation itself (named licence, then the key) is refused too.
                ui.DoActivation();
                // Two boxes in all, and the second must be about the missing key.
                Assert.AreEqual(2, boxes.Shown.Count);
                StringAssert.Contains("no DocuVault licence key is attached", boxes.Shown[1]);
                StringAssert.StartsWith("Document Management activation has failed", Text(ui, "textLabel"));
                // _previous is read through Member, and its string form must not be "Finish".
                Assert.AreNotEqual("Finish", Member(ui, "_previous").ToString());
            }
        }

        /// <summary>Closes each message box the code shows (on this thread) and keeps its text.</summary>
        private sealed class MessageBoxes : IDisposable
        {
            /// <summary>
            /// Texts in the order the boxes were closed.
            /// </summary>
            public readonly List<string> Shown = new List<string>();
            /// <summary>
            /// A WinForms timer ticks on the thread that created it, so Close runs on the same
            /// thread as the box.
            /// </summary>
            private readonly Timer _timer = new Timer();

            public MessageBoxes()
            {
                _timer.Interval = 100;
                _timer.Tick += delegate
                {
                    // OpenForms is copied first because closing a form changes the collection
                    // during the loop.
                    foreach (Form box in new List<Form>(System.Linq.Enumerable.Cast<Form>(Application.OpenForms)))
                        if (!(box is MainUI))
                        {
                            // Box types with a private msgbox_text field give that text; others
                            // give the form's title.
                            FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                            Shown.Add(text == null ? box.Text : (string)text.GetValue(box));
                            box.Close();
                        }
                };
                _timer.Start();
            }

            public void Dispose()
            {
                // Disposing stops the timer; any box shown afterwards stays open.
                _timer.Dispose();
            }
        }

        /// <summary>
        /// Looks for a non-public instance field first and returns its value; otherwise invokes a
        /// method of that name, public or not, with args. A name that matches neither throws at the
        /// Invoke, and a void method returns null.
        /// </summary>
        private static object Member(object target, string name, params object[] args)
        {
            Type type = target.GetType();
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
            if (field != null)
                return field.GetValue(target);
            return type.GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
        }

        /// <summary>
        /// Reads the Text of a control held in a private field.
        /// </summary>
        private static string Text(MainUI ui, string control)
        {
            return ((Control)Member(ui, control)).Text;
        }
    }
}
