/*
 * Loads the routing tracking for a GUID and picks one of its actions by row index. The dialog
 * shows that action's comments and allows editing only while the workflow is in progress and the
 * current user is the action's actor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using RulesBasedRoutingSupport;
using VelraZo.DMBusiness;

namespace VelraZo.DMPresentation
{
    /// <summary>
    /// Shows the comments of one action of a routed document (row rowIndex of its tracking) and,
    /// while the workflow is in progress, lets the operator the action belongs to change them;
    /// OK stores them with the routing tracking.
    /// </summary>
    public class ActionCommentsDialog : Form
    {
        private readonly RoutingTrackingActions _action;
        private TextBox txtComments;
        private Button btnOk;
        private Button btnCancel;

        public ActionCommentsDialog(string routingTrackingId, int rowIndex, string currentUserId, string workflowStatus, DocumentManager dm)
        {
            InitializeComponent();
            // The Guid constructor throws when routingTrackingId is not a GUID string.
            RoutingTracking tracking = new RouteTrackingResults().RetrieveTrackingResults(new Guid(routingTrackingId));
            // When the tracking is missing or the row is out of range, _action stays null, so the
            // dialog shows empty read-only text and OK is disabled.
            if (tracking != null && tracking.Actions != null && rowIndex >= 0 && rowIndex < tracking.Actions.Count)
                _action = tracking.Actions[rowIndex];

            txtComments.Text = (_action == null) ? string.Empty : _action.Comments;
            bool editable = _action != null
                && workflowStatus == RoutingTrackingConstants.WorkflowStatus.InProgress
                && string.Compare(_action.ActorId.ToString(), currentUserId, true) == 0;
            txtComments.ReadOnly = !editable;
            btnOk.Enabled = editable;
        }

        private void OnClick_Ok(object sender, EventArgs e)
        {
            // OK is enabled only when an action was found, so _action is not null here.
            _action.Comments = txtComments.Text;
            RoutingSupportService.UpdateRoutingTrackingAction(_action);
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.txtComments = new TextBox();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.txtComments.Location = new Point(12, 12);
            this.txtComments.Multiline = true;
            this.txtComments.Name = "txtComments";
            this.txtComments.ScrollBars = ScrollBars.Vertical;
            this.txtComments.Size = new Size(356, 140);
            this.txtComments.TabIndex = 0;
            this.btnOk.Location = new Point(212, 162);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new EventHandler(this.OnClick_Ok);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(293, 162);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(380, 196);
            this.Controls.AddRange(new Control[] { this.btnCancel, this.btnOk, this.txtComments });
            this.Font = new Font("Tahoma", 8F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ActionCommentsDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Comments";
            this.ResumeLayout(false);
        }
    }
}
