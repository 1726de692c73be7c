/*
 * Collects a query name, writes it and the user-query type onto the given Query, and saves the
 * query with QueryFileWriter. When AttemptSave returns false, the user gets a Yes/No question
 * built from the name, and Yes forces the save. Any exception is shown in an error box and leaves
 * the dialog open. Only a completed save sets DialogResult to OK.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using VelraZo.DMPresentation.Resources;
using VelraZo.DMPresentation.Utils;
using VelraZo.DMQuery;

namespace VelraZo.DMPresentation
{
    /// <summary>
    /// Asks for the name under which the query is saved as a user query and saves it
    /// (QueryFileWriter). When the stored copy changed since it was loaded, the user is asked
    /// whether to replace it.
    /// </summary>
    public class QuerySaveDialog : Form
    {
        private readonly Query _query;
        private Label lblName;
        private TextBox txtName;
        private Button btnOk;
        private Button btnCancel;

        public QuerySaveDialog(Query query)
        {
            _query = query;
            InitializeComponent();
            // A null or empty QueryName shows the default name from the resources instead of a
            // blank box.
            txtName.Text = string.IsNullOrEmpty(query.QueryName) ? DMResources.txtQuerySaveQueryName : query.QueryName;
        }

        private void OnClick_Ok(object sender, EventArgs e)
        {
            // Trimming makes a name of only spaces count as empty, which keeps the dialog open
            // with focus in the box.
            string name = txtName.Text.Trim();
            if (name.Length == 0)
            {
                txtName.Focus();
                return;
            }

            // The query is changed before saving is tried. After a declined replacement or a
            // failed save it therefore keeps the new name and the UserQuery type.
            _query.QueryName = name;
            _query.Type = Query.QueryType.UserQuery;
            try
            {
                QueryFileWriter writer = new QueryFileWriter(_query);
                if (!writer.AttemptSave())
                {
                    string question = string.Format(CultureInfo.CurrentCulture, DMResources.msgQueryAlreadyExists, name);
                    if (CommonUIFunctions.DMMessageBox(this, question, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                        return;
                    writer.ForceSave();
                }
            }
            catch (Exception ex)
            {
                CommonUIFunctions.FormattedMessageBox(this, DMResources.msgQueryCannotBeSaved, ex.Message, DMResources.msgDmTitle, MessageBoxIcon.Error);
                return;
            }
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.lblName = new Label();
            this.txtName = new TextBox();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.lblName.Location = new Point(12, 15);
            this.lblName.Name = "lblName";
            this.lblName.Size = new Size(90, 16);
            this.lblName.Text = DMResources.lblQuerySaveQueryName;
            this.txtName.Location = new Point(106, 12);
            this.txtName.MaxLength = 64;
            this.txtName.Name = "txtName";
            this.txtName.Size = new Size(222, 20);
            this.txtName.TabIndex = 0;
            this.btnOk.Location = new Point(172, 44);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = DMResources.cmdQuerySaveOk;
            this.btnOk.Click += new EventHandler(this.OnClick_Ok);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(253, 44);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = DMResources.cmdQuerySaveCancel;
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(340, 78);
            this.Controls.AddRange(new Control[] { this.btnCancel, this.btnOk, this.txtName, this.lblName });
            this.Font = new Font("Tahoma", 8F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "QuerySaveDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = DMResources.dlgQuerySave;
            this.ResumeLayout(false);
        }
    }
}
