/*
 * Provides a maintenance window whose radio buttons each map to a command node in an XML config
 * file; running a command can stop the service, launch a tool from the configured folder and show
 * its output, then start the service again. The constructor loads the config through Nav, reads
 * the tool folder and attaches each button's command node. On Execute, ExecCommand reads that
 * node's attributes, asks an optional dialog for extra arguments through a method named in the
 * config, and runs the steps in order. Service stop and start run on a thread-pool thread while
 * the UI thread waits on _event and prints progress dots.
 */
using System.Xml.XPath;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace DocuVaultMaintain {
    public class MainForm : Form {
        /// <summary>
        /// Created on first use by Nav and reused for every later query.
        /// </summary>
        private XPathNavigator _nav;
        private string _folder;
        /// <summary>
        /// Holds the option list from the most recent option dialog; ExecCommand reads it only when
        /// the command names a userargs method.
        /// </summary>
        private StringCollection _options;

        private Button _closeBtn;
        private Button _execBtn;
        private TabControl tabStartAndStop;
        private TabPage startStopPage;
        private TabPage backupPage;
        private TabPage maintenancePage;
        private RichTextBox _helpTextBox;
        private RichTextBox _outputTextBox;
        private RadioButton stopDvRadio;
        private RadioButton startDvRadio;
        private RadioButton resumeOfflineRadio;
        private RadioButton prepOfflineRadio;
        private RadioButton claimSuperRadio;
        private RadioButton scanDvRadio;
        private RadioButton displayDbStatusRadio;
        private RadioButton repackTableRadio;
        private RadioButton repairTableRadio;
        private RadioButton repairDvRadio;
        private RadioButton cleanDvRadio;
        private RadioButton storageInfoRadio;

        private Container components = null;
        
        /// <summary>
        /// Windows Forms and its modal dialogs need a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        static void Main() 
        {
            Application.Run(new MainForm());
        }

        /// <summary>
        /// The worker stores the Stop or Start result in _serviceResult and then signals _event, so
        /// _serviceResult may be read only after the wait in ServiceThreadFunc ends.
        /// </summary>
        CypressService _cypress = new CypressService();
        AutoResetEvent _event = new AutoResetEvent(false);
        bool _serviceResult;

        public MainForm()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because each button's Text, set there from
            // resources, is the key used to look up its command node.
            InitializeRadioButtons();

            // Only the first node matched by the folder query is used; it names the directory that
            // holds the tools and is also their working directory.
            XPathNodeIterator iterator = Nav.Select(XPath.FolderQuery);
            iterator.MoveNext();
            _folder = iterator.Current.Value;
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        private void InitializeRadioButtons() {
            InitializeRadioButton(stopDvRadio);
            InitializeRadioButton(startDvRadio);
            InitializeRadioButton(resumeOfflineRadio);
            InitializeRadioButton(prepOfflineRadio);
            InitializeRadioButton(claimSuperRadio);
            InitializeRadioButton(scanDvRadio);
            InitializeRadioButton(displayDbStatusRadio);
            InitializeRadioButton(repackTableRadio);
            InitializeRadioButton(repairTableRadio);
            InitializeRadioButton(repairDvRadio);
            InitializeRadioButton(cleanDvRadio);
            InitializeRadioButton(storageInfoRadio);
        }

        /// <summary>
        /// Stores in Tag the iterator moved to the first node matched for the button's text;
        /// ExecCommand and radio_Enter later read attributes from iterator.Current.
        /// </summary>
        private void InitializeRadioButton(RadioButton btn) {
            XPathNodeIterator iterator = Nav.Select(XPath.CommandQuery(btn.Text));
            iterator.MoveNext();
            btn.Tag = iterator;
        }

        private void InitializeComponent()
        {
            this._closeBtn = new System.Windows.Forms.Button();
            this._execBtn = new System.Windows.Forms.Button();
            this.tabStartAndStop = new System.Windows.Forms.TabControl();
            this.startStopPage = new System.Windows.Forms.TabPage();
            this.startDvRadio = new System.Windows.Forms.RadioButton();
            this.stopDvRadio = new System.Windows.Forms.RadioButton();
            this.backupPage = new System.Windows.Forms.TabPage();
            this.resumeOfflineRadio = new System.Windows.Forms.RadioButton();
            this.prepOfflineRadio = new System.Windows.Forms.RadioButton();
            this.maintenancePage = new System.Windows.Forms.TabPage();
            this.storageInfoRadio = new System.Windows.Forms.RadioButton();
            this.claimSuperRadio = new System.Windows.Forms.RadioButton();
            this.scanDvRadio = new System.Windows.Forms.RadioButton();
            this.displayDbStatusRadio = new System.Windows.Forms.RadioButton();
            this.repackTableRadio = new System.Windows.Forms.RadioButton();
            this.repairTableRadio = new System.Windows.Forms.RadioButton();
            this.repairDvRadio = new System.Windows.Forms.RadioButton();
            this.cleanDvRadio = new System.Windows.Forms.RadioButton();
            this._helpTextBox = new System.Windows.Forms.RichTextBox();
            this._outputTextBox = new System.Windows.Forms.RichTextBox();
            this.tabStartAndStop.SuspendLayout();
            this.startStopPage.SuspendLayout();
            this.backupPage.SuspendLayout();
            this.maintenancePage.SuspendLayout();
            this.SuspendLayout();
            // 
            // _closeBtn
            // 
            this._closeBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._closeBtn.CausesValidation = false;
            this._closeBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._closeBtn.Location = new System.Drawing.Point(440, 344);
            this._closeBtn.Name = "_closeBtn";
            this._closeBtn.Size = new System.Drawing.Size(75, 23);
            this._closeBtn.TabIndex = 1;
            this._closeBtn.Text = Resources.DVMaintain.btnClose;
            this._closeBtn.Click += new System.EventHandler(this._closeBtn_Click);
            // 
            // _execBtn
            // 
            this._execBtn.Location = new System.Drawing.Point(16, 344);
            this._execBtn.Name = "_execBtn";
            this._execBtn.Size = new System.Drawing.Size(112, 23);
            this._execBtn.TabIndex = 2;
            this._execBtn.Text = Resources.DVMaintain.btnExecCommand;
            this._execBtn.Click += new System.EventHandler(this._execBtn_Click);
            // 
            // tabStartAndStop
            // 
            this.tabStartAndStop.Controls.Add(this.startStopPage);
            this.tabStartAndStop.Controls.Add(this.backupPage);
            this.tabStartAndStop.Controls.Add(this.maintenancePage);
            this.tabStartAndStop.Location = new System.Drawing.Point(8, 8);
            this.tabStartAndStop.Name = "tabStartAndStop";
            this.tabStartAndStop.SelectedIndex = 0;
            this.tabStartAndStop.Size = new System.Drawing.Size(248, 320);
            this.tabStartAndStop.TabIndex = 3;
            // 
            // startStopPage
            // 
            this.startStopPage.Controls.Add(this.startDvRadio);
            this.startStopPage.Controls.Add(this.stopDvRadio);
            this.startStopPage.Location = new System.Drawing.Point(4, 22);
            this.startStopPage.Name = "startStopPage";
            this.startStopPage.Size = new System.Drawing.Size(240, 294);
            this.startStopPage.TabIndex = 0;
            this.startStopPage.Text = Resources.DVMaintain.tabPageStartAndStop;
            // 
            // startDvRadio
            // 
            this.startDvRadio.Location = new System.Drawing.Point(16, 40);
            this.startDvRadio.Name = "startDvRadio";
            this.startDvRadio.Size = new System.Drawing.Size(104, 24);
            this.startDvRadio.TabIndex = 2;
            this.startDvRadio.Text = Resources.DVMaintain.radioStartDv;
            this.startDvRadio.Enter += new System.EventHandler(this.radio_Enter);
            // 
            // stopDvRadio
            // 
            this.stopDvRadio.Checked = true;
            this.stopDvRadio.Location = new System.Drawing.Point(16, 16);
            this.stopDvRadio.Name = "stopDvRadio";
            this.stopDvRadio.Size = new System.Drawing.Size(104, 24);
            this.stopDvRadio.TabIndex = 1;
            this.stopDvRadio.TabStop = true;
            this.stopDvRadio.Text = Resources.DVMaintain.radioStopDv;
            this.stopDvRadio.Enter += new System.EventHandler(this.radio_Enter);
            // 
            // backupPage
            // 
            this.backupPage.Controls.Add(this.resumeOfflineRadio);
            this.backupPage.Controls.Add(this.prepOfflineRadio);
            this.backupPage.Location = new System.Drawing.Point(4, 22);
            this.backupPage.Name = "backupPage";
            this.backupPage.Size = new System.Drawing.Size(240, 294);
            this.backupPage.TabIndex = 2;
            this.backupPage.Text = Resources.DVMaintain.tabPageBackup;
            // 
            // resumeOfflineRadio
            // 
            this.resumeOfflineRadio.Location = new System.Drawing.Point(16, 40);
            this.resumeOfflineRadio.Name = "resumeOfflineRadio";
            this.resumeOfflineRadio.Size = new System.Drawing.Size(176, 24);
            this.resumeOfflineRadio.TabIndex = 13;
            this.resumeOfflineRadio.Text = Resources.DVMaintain.radioResumeOfflineBackup;
            this.resumeOfflineRadio.Enter += new System.EventHandler(this.radio_Enter);
            // 
            // prepOfflineRadio
            // 
            this.prepOfflineRadio.Location = new System.Drawing.Point(16, 16);
            this.prepOfflineRadio.Name = "prepOfflineRadio";
            this.prepOfflineRadio.Size = new System.Drawing.Size(168, 24);
            this.prepOfflineRadio.TabIndex = 12;
            this.prepOfflineRadio.Text = Resources.DVMaintain.radioPrepareOfflineBackup;
            this.prepOfflineRadio.Enter += new System.EventHandler(this.radio_Enter);
            // 
            // maintenancePage
            // 
            this.maintenancePage.Controls.Add(this.storageInfoRadio);
            this.maintenancePage.Controls.Add(this.claimSuperRadio);
            this.maintenancePage.Controls.Add(this.scanDvRadio);
            this.maintenancePage.Controls.Add(this.displayDbStatusRadio);
            this.maintenancePage.Controls.Add(this.repackTableRadio);
            this.maintenancePage.Controls.Add(this.repairTableRadio);
            this.maintenancePage.Controls.Add(this.repairDvRadio);
            this.maintenancePage.Controls.Add(this.cleanDvRadio);
            this.maintenancePage.Location = new System.Drawing.Point(4, 22);
            this.maintenancePage.Name = "maintenancePage";
            this.maintenancePage.Size = new System.Drawing.Size(240, 294);
            this.maintenancePage.TabIndex = 1;
            this.maintenancePage.Text = Resources.DVMaintain.tabPageMaintenance;
            // 
            // storageInfoRadio
            // 
            this.storageInfoRadio.Location = new System.Drawing.Point(16, 184);
            this.storageInfoRadio.Name = "storageInfoRadio";
            this.storageInfoRadio.Size = new System.Drawing.Size(144, 24);
            this.storageInfoRadio.TabIndex = 11;
            this.storageInfoRadio.Text = Resources.DVMaintain.radioStorageInfo;
            this.storageInfoRadio.Enter += new System.EventHandler(this.radio_Enter);
            // 
            // claimSuperRadio
            // 
            this.claimSuperRadio.Location = new System.Drawing.Point(16, 160);
            this.claimSuperRadio.Name = "claimSuperRadio";
            this.claimSuperRadio.Size = new System.Drawing.Size(112, 24);
            this.claimSuperRadio.TabIndex = 10;
            this.claimSuperRadio.Text = Resources.DVMaintain.radioClaimSuperRole;
            this.claimSuperRadio.Enter += new System.EventHandler(this.radio_Enter);
            // 
            // scanDvRadio
            // 
            this.scanDvRadio.Location = new System.Drawing.Point(16, 136);
            this.scanDvRadio.Name = "scanDvRadio";
            this.scanDvRadio.Size = new System.Drawing.Size(192, 24);
            this.scanDvRadio.TabIndex = 8;
            this.scanDvRadio.Text = Resources.DVMaintain.radioScanAndValidateDv;
            this.scanDvRadio.Enter += new System.EventHandler(this.radio_Enter);
            // 
            // displayDbStatusRadio
            // 
            this.displayDbStatusRadio.Location = new System.Drawing.Point(16, 112);
            this.displayDbStatusRadio.Name = "displayDbStatusRadio";
            this.displayDbStatusRadio.Size = new System.Drawing.Size(136, 24);
            this.displayDbStatusRadio.TabIndex = 7;
            this.displayDbStatusRadio.Text = Resources.DVMaintain.radioDisplayDbStatus;
            this.displayDbStatusRadio.Enter += new System.EventHandler(this.radio_Enter);
            // 
            // repackTableRadio
            // 
            this.repackTableRadio.Location = new System.Drawing.Point(16, 88);
            this.repackTableRadio.Name = "repackTableRadio";
            this.repackTableRadio.Size = new System.Drawing.Size(104, 24);
            this.repackTableRadio.TabIndex = 6;
            this.repackTableRadio.Text = Resources.DVMaintain.radioRepackTable;
            this.repackTableRadio.Enter += new System.EventHandler(this.radio_Enter);
            // 
            // repairTableRadio
            // 
            this.repairTableRadio.Location = new System.Drawing.Point(16, 64);
            this.repairTableRadio.Name = "repairTableRadio";
            this.repairTableRadio.Size = new System.Drawing.Size(104, 24);
            this.repairTableRadio.TabIndex = 5;
            this.repairTableRadio.Text = Resources.DVMaintain.radioRepairTable;
            this.repairTableRadio.Enter += new System.EventHandler(this.radio_Enter);
            // 
            // repairDvRadio
            // 
            this.repairDvRadio.Location = new System.Drawing.Point(16, 40);
            this.repairDvRadio.Name = "repairDvRadio";
            this.repairDvRadio.Size = new System.Drawing.Size(120, 24);
            this.repairDvRadio.TabIndex = 4;
            this.repairDvRadio.Text = Resources.DVMaintain.radioRepairDv;
            this.repairDvRadio.Enter += new System.EventHandler(this.radio_Enter);
            // 
            // cleanDvRadio
            // 
            this.cleanDvRadio.Location = new System.Drawing.Point(16, 16);
            this.cleanDvRadio.Name = "cleanDvRadio";
            this.cleanDvRadio.Size = new System.Drawing.Size(120, 24);
            this.cleanDvRadio.TabIndex = 3;
            this.cleanDvRadio.Text = Resources.DVMaintain.radioCleanDv;
            this.cleanDvRadio.Enter += new System.EventHandler(this.radio_Enter);
            // 
            // _helpTextBox
            // 
            this._helpTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._helpTextBox.Location = new System.Drawing.Point(256, 0);
            this._helpTextBox.Name = "_helpTextBox";
            this._helpTextBox.Size = new System.Drawing.Size(272, 176);
            this._helpTextBox.TabIndex = 4;
            this._helpTextBox.Text = Resources.DVMaintain.msgEmpty;
            // 
            // _outputTextBox
            // 
            this._outputTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._outputTextBox.Location = new System.Drawing.Point(256, 176);
            this._outputTextBox.Name = "_outputTextBox";
            this._outputTextBox.Size = new System.Drawing.Size(272, 152);
            this._outputTextBox.TabIndex = 5;
            this._outputTextBox.Text = Resources.DVMaintain.msgEmpty;
            // 
            // MainForm
            // 
            this.AcceptButton = this._closeBtn;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this._closeBtn;
            this.ClientSize = new System.Drawing.Size(528, 382);
            this.Controls.Add(this._outputTextBox);
            this.Controls.Add(this._helpTextBox);
            this.Controls.Add(this.tabStartAndStop);
            this.Controls.Add(this._execBtn);
            this.Controls.Add(this._closeBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "MainForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = Resources.DVMaintain.formDVMaintenance;
            this.tabStartAndStop.ResumeLayout(false);
            this.startStopPage.ResumeLayout(false);
            this.backupPage.ResumeLayout(false);
            this.maintenancePage.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private void _closeBtn_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void _execBtn_Click(object sender, EventArgs e)
        {
            RadioButton btn = null;
            // Only the selected tab is searched, so a checked button on another tab is ignored; if
            // no button there is checked, the click does nothing.
            TabPage page = this.tabStartAndStop.SelectedTab;
            foreach(Control control in page.Controls) {
                RadioButton rb = control as RadioButton;
                if (rb != null && rb.Checked) {
                    btn = rb;
                    break;
                }
            }
            if (btn != null) {
                // The command runs synchronously on the UI thread, so the wait cursor stays until
                // ExecCommand returns.
                Cursor.Current = Cursors.WaitCursor;
                ExecCommand(btn);
                Cursor.Current = Cursors.Default;
            }
        }

        private XPathNavigator Nav {
            get {
                // The config is loaded once and cached; the first path is relative to the current
                // working directory, and the second is used only when the first does not exist.
                if (_nav == null) {
                    string configPath = "DocuVaultMaintain.exe.config";
                    if (!File.Exists(configPath)) {
                        configPath = @"..\..\DocuVaultMaintain.config";
                    }
                    XPathDocument doc = new XPathDocument(configPath);
                    _nav = doc.CreateNavigator();
                }
                return _nav;
            }
        }

        private delegate bool CypressHandler();

        /// <summary>
        /// Runs on a thread-pool thread: it calls the handler, stores its bool result, then signals
        /// the waiting UI thread.
        /// </summary>
        private void ExecCypressDelegate(object o) {
            CypressHandler h = o as CypressHandler;
            _serviceResult = h();
            _event.Set();
        }

        /// <summary>
        /// Runs the steps in a fixed order: stop the service when docuvault is stop or both, run
        /// exec from _folder with args plus any user options, start the service when docuvault is
        /// start or both, then append the node's output text. For example, docuvault="both" stops
        /// the service, runs the tool while it is down, and starts it again.
        /// </summary>
        private void ExecCommand(RadioButton btn) {
            XPathNodeIterator iterator = btn.Tag as XPathNodeIterator;

            string enableDv = iterator.Current.GetAttribute("docuvault", "");

            if (enableDv == "stop" || enableDv == "both") {
                StopDocuVault();
                Refresh();
            }

            string exec = iterator.Current.GetAttribute("exec", "");
            if (!String.IsNullOrEmpty(exec)) {
                ProcessStartInfo psi = new ProcessStartInfo(_folder + @"\" + exec);

                string args = iterator.Current.GetAttribute("args", "");
                if (!String.IsNullOrEmpty(args)) {
                    psi.Arguments = args;
                }

                bool userCanceled = false;
                string uargs = iterator.Current.GetAttribute("userargs", "");
                if (!String.IsNullOrEmpty(uargs)) {
                    // userargs names a private instance method of this form that takes no
                    // arguments and returns bool; true lets the command proceed and false marks it
                    // as canceled. The option methods below have this shape.
                    MethodInfo mi = this.GetType().GetMethod(uargs, BindingFlags.NonPublic | BindingFlags.Instance);
                    userCanceled = !(bool)mi.Invoke(this, null);

                    // Each option is appended after a space, so it cannot run into args or the
                    // option before it.
                    foreach(string arg in _options) {
                        psi.Arguments += " " + arg;
                    }
                }

                if (!userCanceled) {
                    // UseShellExecute must be false for standard output to be redirected; the tool
                    // runs with no console window, inside _folder.
                    psi.CreateNoWindow = true;
                    psi.RedirectStandardOutput = true;
                    psi.UseShellExecute=false;
                    psi.WorkingDirectory = _folder;

                    string message = 
                        String.Format(Thread.CurrentThread.CurrentUICulture, 
                                      Resources.DVMaintain.executingCommand, exec, psi.Arguments);
                    _outputTextBox.AppendText(message);
                    _outputTextBox.Refresh();

                    Process p = Process.Start(psi);
                    // Reading all output before WaitForExit keeps the child from blocking on a
                    // full output pipe.
                    string results = p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                    p.Close();

                    _outputTextBox.AppendText(results);
                }
                else {
                    _outputTextBox.AppendText(Resources.DVMaintain.commandCanceled);
                }
                Refresh();
            }

            if (enableDv == "start" || enableDv == "both") {
                StartDocuVault();
                Refresh();
            }

            string output = iterator.Current.GetAttribute("output", "");
            if (output.Length > 0) {
                _outputTextBox.AppendText(Resources.DVMaintain.msgNewline + output);
            }

            // Brings this form back to the front after any dialog or child process.
            Activate();
        }

        /// <summary>
        /// Each option method shows its dialog modally, keeps the dialog's option list whatever the
        /// result, and returns true only for OK.
        /// </summary>
        private bool GetRepairDvOptions() {
            RepairDVChoiceForm f = new RepairDVChoiceForm();
            f.ShowDialog();
            _options = f.Options;
            return f.DialogResult == DialogResult.OK;
        }

        private bool GetRepairTableOptions() {
            RepairTableChoiceForm f = new RepairTableChoiceForm();
            f.ShowDialog();
            _options = f.Options;
            return f.DialogResult == DialogResult.OK;
        }
        
        private bool GetRepackTableOptions() {
            RepackTableChoiceForm f = new RepackTableChoiceForm();
            f.ShowDialog();
            _options = f.Options;
            return f.DialogResult == DialogResult.OK;
        }
        
        private bool GetScanOptions() {
            ScanChoiceForm f = new ScanChoiceForm();
            f.ShowDialog();
            _options = f.Options;
            return f.DialogResult == DialogResult.OK;
        }
        
        private bool GetStorageProgOptions() {
            StorageProgChoiceForm f = new StorageProgChoiceForm();
            f.ShowDialog();
            _options = f.Options;
            // OK with an empty option list is also treated as a cancel here.
            return f.DialogResult == DialogResult.OK && _options.Count > 0;
        }
        
        private void StopDocuVault() {
            // Assigning Text wipes the box, dropping the output of the previous command.
            _outputTextBox.Text = Resources.DVMaintain.msgStoppingDv;
            _outputTextBox.Refresh();
            ServiceThreadFunc(new System.Threading.WaitCallback(ExecCypressDelegate), 
                              new CypressHandler(_cypress.Stop));
            // On failure, only a newline follows the progress dots.
            _outputTextBox.AppendText(_serviceResult ? Resources.DVMaintain.msgDvStopped : Resources.DVMaintain.msgNewline);
        }

        private void StartDocuVault() {
            _outputTextBox.AppendText(Resources.DVMaintain.msgStartingDv);
            _outputTextBox.Refresh();
            ServiceThreadFunc(new System.Threading.WaitCallback(ExecCypressDelegate), 
                              new CypressHandler(_cypress.Start));
            _outputTextBox.AppendText(_serviceResult ? Resources.DVMaintain.msgDvStarted : Resources.DVMaintain.msgNewline);
        }

        /// <summary>
        /// Queues the handler on the thread pool, then waits in 250 ms slices and appends a dot
        /// after each timeout. For example, a stop that takes about one second prints roughly four
        /// dots. The AutoResetEvent clears itself when a wait succeeds, so it is ready for the next
        /// call.
        /// </summary>
        private void ServiceThreadFunc(WaitCallback cb, CypressHandler h) {
            ThreadPool.QueueUserWorkItem(cb, h);
            while (!_event.WaitOne(250, false)) {
                WriteDot();
            }
        }

        private void WriteDot() {
            _outputTextBox.AppendText(Resources.DVMaintain.msgDot);
            _outputTextBox.Refresh();
        }

        private void radio_Enter(object sender, EventArgs e) {
            _helpTextBox.Clear();
            RadioButton r = sender as RadioButton;
            XPathNodeIterator iterator = r.Tag as XPathNodeIterator;
            // Shows the command's helptext attribute when the button gains focus; if the attribute
            // is absent, GetAttribute returns an empty string.
            _helpTextBox.Text = iterator.Current.GetAttribute("helptext", "");
        }
    }
}
