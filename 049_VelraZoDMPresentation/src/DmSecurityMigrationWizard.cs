/*
 * Runs a two-page wizard inside one panel. Both pages share a WorkingSet that holds the
 * DocumentManager, and only the page at _current is visible. Back and Next move only when the
 * current page's OnElementDeactivate returns true. Finish is enabled only on the last page and
 * only once the mapping page reports EnableNextButton. It maps the DM operators, sets
 * SageSecurityUpgraded and saves the settings behind a progress dialog. A failure shows an error
 * and leaves the wizard open; success sets _finished, which makes CanClose return true.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Sage.AOF;
using Sage.Windows.Forms.Controls;
using VelraZo.DMBusiness;
using VelraZo.DMPresentation.Resources;
using VelraZo.DMPresentation.Utils;

namespace VelraZo.DMPresentation
{
    /// <summary>
    /// The wizard that moves Document Management to framework security: first the confidential
    /// queues must be emptied (PageClearConfQueues), then each DM operator is mapped to a framework
    /// user (PageMapDmOpsToSageUsers). Finish creates or maps those users and records the
    /// settings as upgraded. The pages find the DocumentManager in the working set.
    /// </summary>
    public class DmSecurityMigrationWizard : Form
    {
        private readonly DocumentManager _dm;
        private readonly UIElementsBase[] _pages;
        private readonly PageMapDmOpsToSageUsers _mapPage;
        /// <summary>
        /// Index into _pages of the visible page; it starts at 0.
        /// </summary>
        private int _current;
        /// <summary>
        /// Set only after Finish completes without an exception.
        /// </summary>
        private bool _finished;
        private Panel pnlPage;
        private Button btnBack;
        private Button btnNext;
        private Button btnFinish;
        private Button btnCancel;

        public DmSecurityMigrationWizard(DocumentManager dm)
        {
            _dm = dm;
            InitializeComponent();
            WorkingSet workingSet = new WorkingSet();
            workingSet.AddValue("DocumentManager", dm);
            _mapPage = new PageMapDmOpsToSageUsers(workingSet);
            _pages = new UIElementsBase[] { new PageClearConfQueues(workingSet), _mapPage };
            foreach (UIElementsBase page in _pages)
            {
                page.Dock = DockStyle.Fill;
                page.Visible = false;
                // Any change in a page's state re-evaluates the buttons, so the Finish button
                // follows the mapping page's EnableNextButton.
                page.ElementStateChanged += delegate { UpdateButtons(); };
                pnlPage.Controls.Add(page);
            }
            // On this first call _current is already 0, so the same page is hidden and then shown.
            ShowPage(0);
        }

        /// <summary>The wizard may close unless a dialog of its own is still open.</summary>
        public bool CanClose()
        {
            return _finished || !Validations.IsModalChildShowing(btnCancel);
        }

        public bool CanHide()
        {
            return CanClose();
        }

        private void ShowPage(int index)
        {
            // The old page must be hidden before _current changes, because both steps use it.
            _pages[_current].Visible = false;
            _current = index;
            _pages[_current].Visible = true;
            _pages[_current].OnElementActivate();
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            bool last = _current == _pages.Length - 1;
            btnBack.Enabled = _current > 0;
            btnNext.Enabled = !last;
            btnFinish.Enabled = last && _mapPage.EnableNextButton;
        }

        private void OnClick_Back(object sender, EventArgs e)
        {
            if (_pages[_current].OnElementDeactivate(ElementDeactivationDirection.Back))
                ShowPage(_current - 1);
        }

        private void OnClick_Next(object sender, EventArgs e)
        {
            if (_pages[_current].OnElementDeactivate(ElementDeactivationDirection.Next))
                ShowPage(_current + 1);
        }

        private void OnClick_Finish(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                // If the mapping throws, the upgrade flag is not set and nothing is saved.
                _mapPage.MapDmOperatorsToSageUsers();
                _dm.Settings.ConfigurationSettings.SageSecurityUpgraded = true;
                WaitProgress.ShowDialog(delegate { _dm.Settings.Save(); }, DMResources.msgSavingToDv, this);
            }
            catch (Exception ex)
            {
                // Shows the inner exception's message when there is one, otherwise the exception's
                // own message; the return keeps _finished false.
                CommonUIFunctions.DMMessageBox(this, (ex.InnerException ?? ex).Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
                // Restores the cursor on both the success path and the error path.
                Cursor = Cursors.Default;
            }
            _finished = true;
            Close();
        }

        private void InitializeComponent()
        {
            this.pnlPage = new Panel();
            this.btnBack = new Button();
            this.btnNext = new Button();
            this.btnFinish = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.pnlPage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlPage.Location = new Point(0, 0);
            this.pnlPage.Name = "pnlPage";
            this.pnlPage.Size = new Size(728, 480);
            Button[] buttons = { this.btnBack, this.btnNext, this.btnFinish, this.btnCancel };
            string[] texts = { DMResources.cmdSettingsTaskBack, DMResources.cmdSettingsTaskNext, DMResources.cmdSettingsTaskFinish, DMResources.cmdSettingsTaskCancel };
            string[] names = { "btnBack", "btnNext", "btnFinish", "btnCancel" };
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                buttons[i].Location = new Point(332 + i * 98, 492);
                buttons[i].Name = names[i];
                buttons[i].Size = new Size(90, 23);
                buttons[i].TabIndex = i + 1;
                buttons[i].Text = texts[i];
            }
            this.btnBack.Click += new EventHandler(this.OnClick_Back);
            this.btnNext.Click += new EventHandler(this.OnClick_Next);
            this.btnFinish.Click += new EventHandler(this.OnClick_Finish);
            this.btnCancel.Click += delegate { Close(); };
            this.ClientSize = new Size(728, 524);
            this.Controls.AddRange(new Control[] { this.btnCancel, this.btnFinish, this.btnNext, this.btnBack, this.pnlPage });
            this.Font = new Font("Tahoma", 8F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Name = "DmSecurityMigrationWizard";
            this.Text = DMResources.msgDmTitle;
            this.ResumeLayout(false);
        }
    }
}
