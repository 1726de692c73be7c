/*
 * Lets the user edit a query's filter conditions in a design panel and returns the edited query in
 * two forms. Callers set FilterQuery or QueryFilterXml before showing the dialog, because on Load
 * the panel receives that query together with the document manager and the help provider. OK
 * commits the condition being edited, reads the query back and stores it both as a Query and as
 * its XML text. Cancel closes through the button's DialogResult and leaves both untouched.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using VelraZo.DMBusiness;
using VelraZo.DMQuery;

namespace VelraZo.DMPresentation
{
    /// <summary>
    /// Dialog for the advanced filter of a routing list: the conditions of a query
    /// (QueryFilterDesignPanel) without the indexes given as excluded. OK hands the query back as
    /// QueryFilterXml.
    /// </summary>
    public class QueryFilterForm : Form
    {
        private readonly DocumentManager _dm;
        private Query _filterQuery;
        private string _queryFilterXml;
        private QueryFilterDesignPanel queryFilterDesignPanel;
        private Button btnOk;
        private Button btnCancel;
        private Sage.UI.Help.HelpProvider _helpProvider;

        public QueryFilterForm(DocumentManager dm, List<string> excludedIndexes)
        {
            _dm = dm;
            InitializeComponent();
            // The panel exists only after InitializeComponent, so the excluded indexes can be
            // handed over only at this point.
            queryFilterDesignPanel.ExcludedIndexes = excludedIndexes;
            _helpProvider = new Sage.UI.Help.HelpProvider();
            _helpProvider.FormHelpFile = @"tsPath://Help/DMContext.chm";
            _helpProvider.Parent = this;
        }

        /// <summary>The query being edited.</summary>
        public Query FilterQuery
        {
            get { return _filterQuery; }
            set { _filterQuery = value; }
        }

        /// <summary>The query as XML; setting it replaces FilterQuery.</summary>
        public string QueryFilterXml
        {
            get { return _queryFilterXml; }
            // The XML is parsed into a new Query at once. The reverse is not kept in step: setting
            // FilterQuery leaves the stored XML as it was.
            set
            {
                _queryFilterXml = value;
                _filterQuery = new Query();
                _filterQuery.PopulateByXmlString(value);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Runs before base.OnLoad, so the panel is filled before the form's Load subscribers
            // see it.
            queryFilterDesignPanel.OnLoad(this, _filterQuery, _dm, _helpProvider);
            base.OnLoad(e);
        }

        private void OnClick_Ok(object sender, EventArgs e)
        {
            // Commits the condition still being edited so that GetQuery includes it.
            queryFilterDesignPanel.ForceSaveOnCurrentCondition();
            Query query = queryFilterDesignPanel.GetQuery();
            // When the panel returns no query, both stored values keep what they held before, and
            // the dialog still closes with OK.
            if (query != null)
            {
                _filterQuery = query;
                _queryFilterXml = query.ToXmlString();
            }
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.queryFilterDesignPanel = new QueryFilterDesignPanel();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.queryFilterDesignPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.queryFilterDesignPanel.BackColor = Color.FromArgb(212, 220, 238);
            this.queryFilterDesignPanel.Location = new Point(8, 8);
            this.queryFilterDesignPanel.Name = "queryFilterDesignPanel";
            this.queryFilterDesignPanel.Size = new Size(584, 280);
            this.queryFilterDesignPanel.TabIndex = 0;
            this.btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOk.Location = new Point(436, 298);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new EventHandler(this.OnClick_Ok);
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(517, 298);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(600, 330);
            this.Controls.AddRange(new Control[] { this.btnCancel, this.btnOk, this.queryFilterDesignPanel });
            this.Font = new Font("Tahoma", 8F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.MinimizeBox = false;
            this.Name = "QueryFilterForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Advanced criteria";
            this.ResumeLayout(false);
        }
    }
}
