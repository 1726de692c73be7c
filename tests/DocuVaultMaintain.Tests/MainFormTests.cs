/*
 * Tests for the maintenance window: each test opens a fresh window, picks a tab and a radio button
 * through private fields read by reflection, then calls the private Execute click handler and
 * reads the output box. The handler opens option dialogs modally and blocks until they close, so a
 * WinForms timer ticking inside the dialog's modal loop finds the dialog and answers it. The
 * tool's printed options and the window's status lines are checked in the output text, with CR
 * removed so line breaks compare the same on every platform.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;
using DocuVaultMaintain;

namespace DocuVaultMaintain.Tests
{
    /// <summary>
    /// Single-threaded apartment for the WinForms window, its modal dialogs and the file save
    /// dialog.
    /// </summary>
    [Apartment(System.Threading.ApartmentState.STA)]
    public class MainFormTests
    {
        /// <summary>
        /// Every control and the click handler are private instance members of the form.
        /// </summary>
        const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
        MainForm _form;

        /// <summary>
        /// Reads a private instance field by name; a missing name makes GetField return null, so
        /// GetValue throws and the test fails there.
        /// </summary>
        static T Field<T>(object o, string name) { return (T)o.GetType().GetField(name, Private).GetValue(o); }

        [SetUp]
        public void OpenWindow()
        {
            // The window reads DocuVaultMaintain.exe.config from the current folder.
            Environment.CurrentDirectory = TestContext.CurrentContext.TestDirectory;
            // A new window for every test, so no tab, radio choice or output text carries over;
            // TearDown disposes it.
            _form = new MainForm();
            _form.Show();
        }

        [TearDown]
        public void CloseWindow() { _form.Dispose(); }

        /// <summary>Checks the button on its tab and clicks Execute; answer handles the option dialog when it opens.</summary>
        string Execute(string page, string radio, Action<Form> answer = null)
        {
            // The tab is selected before the radio is checked, and Execute acts on whichever radio
            // is checked.
            var tabs = Field<TabControl>(_form, "tabStartAndStop");
            tabs.SelectedTab = Field<TabPage>(_form, page);
            Field<RadioButton>(_form, radio).Checked = true;
            // Started only when an answer is given; without one the command runs no dialog and the
            // timer is never needed.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // The first visible form other than the main window is taken as the open dialog.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != _form && f.Visible);
                // The timer stops before calling answer, so it cannot answer twice while the
                // answer's own clicks pump messages.
                if (dialog != null) { timer.Stop(); answer(dialog); }
            };
            if (answer != null) timer.Start();
            // Invoked with a null sender; it returns only after the command and any dialogs have
            // finished.
            typeof(MainForm).GetMethod("_execBtn_Click", Private).Invoke(_form, new object[] { null, EventArgs.Empty });
            timer.Dispose();
            return Field<RichTextBox>(_form, "_outputTextBox").Text;
        }

        [Test]
        public void EveryButtonOfTheThreeTabsIsBoundToACommand()
        {
            var tabs = Field<TabControl>(_form, "tabStartAndStop");
            // The three tab captions must appear in exactly this order.
            Assert.AreEqual(new[] { "Start and Stop", "Backup", "Maintenance" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Text).ToArray());
            foreach (RadioButton radio in tabs.TabPages.Cast<TabPage>().SelectMany(p => p.Controls.OfType<RadioButton>()))
            {
                // Each radio's Tag holds an XPath iterator positioned on its command node; that
                // node's desc must equal the radio's caption and its helptext must be non-empty,
                // and radio.Name identifies a failing radio.
                var command = ((System.Xml.XPath.XPathNodeIterator)radio.Tag).Current;
                Assert.AreEqual(radio.Text, command.GetAttribute("desc", ""), radio.Name);
                Assert.IsNotEmpty(command.GetAttribute("helptext", ""), radio.Name);
            }
        }

        [Test]
        public void RepairRunsTheToolWithTheDialogOptionsAndShowsItsOutput()
        {
            string output = Execute("maintenancePage", "repairDvRadio", dialog =>
            {
                // The dialog must be the repair options form; checking the timestamp box adds
                // "ignore_timestamp" to the repair option, and button1 confirms.
                Assert.IsInstanceOf<RepairDVChoiceForm>(dialog);
                Field<CheckBox>(dialog, "chkIgnoreFileStamp").Checked = true;
                Field<Button>(dialog, "button1").PerformClick();
            });
            // Output starts with the stop step, runs the tool with the chosen options, then starts
            // the vault again.
            StringAssert.StartsWith("Stopping DocuVault", output);
            StringAssert.Contains("Executing DocuVaultTools.exe -dv DocuVault -repair_dv all", output);
            // The stand-in prints one line per option it was given.
            StringAssert.Contains("  -dv DocuVault\n  -repair_dv all ignore_timestamp\n", output.Replace("\r", ""));
            StringAssert.Contains("Starting DocuVault", output);
            // No service "Cypress" here: neither "stopped" nor "started" is claimed.
            StringAssert.DoesNotContain("DocuVault stopped.", output);
            StringAssert.DoesNotContain("DocuVault started.", output);
        }

        [Test]
        public void CancelledDialogRunsNothing()
        {
            // button2 cancels the options dialog: the output reports the cancellation and no tool
            // is executed.
            string output = Execute("maintenancePage", "repackTableRadio", dialog => Field<Button>(dialog, "button2").PerformClick());
            StringAssert.Contains("Command canceled.", output);
            StringAssert.DoesNotContain("Executing", output);
        }

        [Test]
        public void StorageReportTakesDaysAndServerAfterItsArgs()
        {
            string output = Execute("maintenancePage", "storageInfoRadio", dialog =>
            {
                // Seven days with output to screen; the days and the server target follow the
                // -storage_report option in that order.
                Field<NumericUpDown>(dialog, "updwnNumDays").Value = 7;
                Field<RadioButton>(dialog, "radScreen").Checked = true;
                Field<Button>(dialog, "button1").PerformClick();
            });
            StringAssert.Contains("  -storage_report 7 DocuVault@localhost\n", output.Replace("\r", ""));
        }

        [Test]
        public void StorageReportToAFileWhoseSaveDialogIsCancelledRunsNothing()
        {
            string output = Execute("maintenancePage", "storageInfoRadio", dialog =>
            {
                // Choosing file output makes confirming open a save dialog inside the options
                // dialog's handler.
                Field<RadioButton>(dialog, "radFile").Checked = true;
                var timer = new Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    // A nested timer looks for a visible form that is neither the main window nor
                    // the options dialog and cancels it through its CancelButton.
                    Form save = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != _form && f != dialog && f.Visible);
                    if (save != null) { timer.Stop(); save.CancelButton.PerformClick(); }
                };
                timer.Start();
                Field<Button>(dialog, "button1").PerformClick();
                // Disposed only after button1's click returns, once the save dialog is closed.
                timer.Dispose();
            });
            // A cancelled save dialog cancels the whole command, just as cancelling the options
            // dialog does.
            StringAssert.Contains("Command canceled.", output);
            StringAssert.DoesNotContain("Executing", output);
        }

        [Test]
        public void CommandWithoutOptionsShowsOutputText()
        {
            // Called without an answer: this command opens no dialog and runs at once.
            string output = Execute("backupPage", "prepOfflineRadio");
            StringAssert.Contains("  -backup prepare\n", output.Replace("\r", ""));
            // The output must end with the completion text, with no trailing line break.
            StringAssert.EndsWith("\nThe DocuVault folders can now be backed up.", output.Replace("\r", ""));
        }
    }
}
