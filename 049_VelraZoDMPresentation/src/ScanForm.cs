/*
 * Hosts the scan control and the coding pane in one form. They are wired through a docking helper
 * and a classification mediator, which also holds the document manager. Everything is created in
 * the constructor, classification is switched on when the form loads, and the mediator is disposed
 * with the form. Closing or hiding the form first saves the classification through the mediator,
 * and the app shell the host assigns is forwarded to the coding pane.
 */
using System;
using System.Windows.Forms;

using VelraZo.CypressUIAdapters;
using VelraZo.DMBusiness;

namespace VelraZo.DMPresentation
{
    /// <summary>
    /// The scan screen: the scan control with the coding pane docked beside it, as InboxForm does
    /// for the inbox control.
    /// </summary>
    public class ScanForm : Form, INeedAppShell
    {
        private readonly DocumentManager _dm;
        private ScanUserControl ucScan;
        private CodingPane codingPane;
        private DMClassifyDocking _classifyDock;
        private ClassificationMediator _classificationMediator;
        private Sage.UI.AppShell.IAppShell _appShell;

        public ScanForm(DocumentManager dm)
        {
            _dm = dm;
            this.ClientSize = new System.Drawing.Size(964, 724);
            this.Name = "ScanForm";
            this.Text = Resources.DMResources.msgDmTitle;
            ucScan = new ScanUserControl();
            // No host has set AppShell yet, so the pane receives null here. The setter below
            // passes the real shell to the pane later.
            codingPane = new CodingPane(AppShell);
            _classifyDock = new DMClassifyDocking(this, ucScan, codingPane);
            _classificationMediator = new ClassificationMediator(ucScan.CypressAdapter, _classifyDock, _dm);
            this.Load += delegate { _classificationMediator.MakeClassificationAvailable(true); };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _classificationMediator != null)
                _classificationMediator.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>A failed save of the coding keeps the screen open.</summary>
        public bool CanClose()
        {
            // Only a Failure return blocks. Any other return code lets the form close. On failure,
            // focus is moved back to the form.
            if (_classificationMediator.SaveClassification() == CypressAdapter.CypressReturnCodes.Failure)
            {
                Focus();
                return false;
            }
            return true;
        }

        public bool CanHide()
        {
            // Hiding follows the same rule, so the classification is saved before the form is
            // hidden too.
            return CanClose();
        }

        public Sage.UI.AppShell.IAppShell AppShell
        {
            get { return _appShell; }
            set
            {
                _appShell = value;
                codingPane.AppShell = _appShell;
            }
        }
    }
}
