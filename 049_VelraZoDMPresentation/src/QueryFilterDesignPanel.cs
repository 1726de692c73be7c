/*
 * Hosts the condition lines of a query filter editor. OnLoad stores the form, query, document
 * manager and help provider, then builds one QueryConditionControl per condition inside
 * panelConditions. When the query is null it shows an error icon and message instead. Before the
 * controls are built, conditions on a document type the current user may not open are removed from
 * the query, their brackets are moved to neighbouring conditions, and they are listed in one
 * warning. The panel drives each control's CurrentState: Dynamic for the line being edited,
 * StaticHighlighted for a validation error, and Static when either is cleared.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using VelraZo.DMQuery;
using System.Drawing;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using VelraZo.DMPresentation.Resources;
using VelraZo.DMCommon;
using VelraZo.DMBusiness;
using VelraZo.DMPresentation.Utils;
using VelraZo.DMItems;
using VelraZo.DMIndex;
using VelraZo.DMItemLists;
using Sage.UI.Help;

namespace VelraZo.DMPresentation
{
	public class QueryFilterDesignPanel : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Form _parent = null;
		private VelraZo.DMQuery.Query _query;
		private VelraZo.DMBusiness.DocumentManager _docMgr = null;
		private List<string> _excludedIndexes = new List<string>();
		private Sage.UI.Help.HelpProvider _helpProvider = null;
		private bool _bypassSecurityCheck = false;

		public event EventHandler<OnLinkClickEventArgs> OnLinkClickEvent;
		public event EventHandler<OnLinkClickEventArgs> OnConditionClickEvent;
		public event EventHandler<OnLinkEnterEventArgs> OnConditionEnterEvent;
		public event EventHandler<OnLinkLeaveEventArgs> OnConditionLeaveEvent;

		private System.Windows.Forms.Panel panelConditions;
		private System.Windows.Forms.Label labelQueryLoadError;
		private System.Windows.Forms.PictureBox pictureBoxQueryLoadError;
		private System.Windows.Forms.Label labelWhoseSizeControlsAutoScroll;
		private System.Windows.Forms.LinkLabel linkLabelAddCondition;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public QueryFilterDesignPanel()
		{
			// This call is required by the Windows.Forms Form Designer.
			InitializeComponent();

			// Scrolling follows the content: bars forced over docked children only leave Mono's ScrollableControl
			// an empty range, and hiding the panel then fails in ScrollBar.Value.
			AutoScroll = true;
			HScroll = true;
			VScroll = true;
		}

        /// <summary>
        /// Null until OnLoad runs.
        /// </summary>
        public DocumentManager CachedDocumentManager
        {
            get
            {
                return _docMgr;
            }
        }

        /// <summary>
        /// Null before OnLoad, and stays null when OnLoad was given no query, which is how a load
        /// failure is shown.
        /// </summary>
        public Query GetQuery()
        {
            return _query;
        }

        /// <summary>
        /// BypassDocTypeSecurityCheck defaults false; this means that by default the Query
        /// Editor will do a security check for Document Type conditions. If set to true, then
        /// the query editor will skip the security check for Document Type conditions.
        /// </summary>
        public bool BypassDocTypeSecurityCheck
        {
            get
            {
                return _bypassSecurityCheck;
            }
            set
            {
                _bypassSecurityCheck = value;
            }
        }

        /// <summary>
        /// The list is handed to every condition control as it is created. If it contains
        /// CP_DM_TEXT, AddNewCondition starts new lines on TS_Company instead.
        /// </summary>
        public List<string> ExcludedIndexes
        {
            get { return _excludedIndexes; }
            set { _excludedIndexes = value; }
        }

		/// <summary>
		/// Must run before any method that reads _query or _helpProvider. helpProvider must not be
		/// null, because InitializeContextHelp uses it without a check.
		/// </summary>
		public void OnLoad(System.Windows.Forms.Form parent, Query query, DocumentManager docMgr, Sage.UI.Help.HelpProvider helpProvider)
		{
			// Matches the inner panel's colour to this control, since the panel fills it
			// completely.
			panelConditions.BackColor = this.BackColor;
			_parent = parent;
			_query = query;
			_docMgr = docMgr;
			_helpProvider = helpProvider;

			InitializeContextHelp();

			if (_query != null)
			{
				AddConditionLines();
			}
			else	// Query is null therefore there was a problem loading it.
			{
				linkLabelAddCondition.Hide();
				pictureBoxQueryLoadError.Image = SystemIcons.Error.ToBitmap();
				pictureBoxQueryLoadError.Show();
				// The resource message takes one format argument, which is filled with an empty
				// string here.
				labelQueryLoadError.Text = string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, DMResources.msgQueryCannotBeOpened, string.Empty);
				labelQueryLoadError.Show();
			}
		}

		private void InitializeContextHelp()
		{
            // Set the helpfile to null so that the code will search for the help file based on the Label.htm pagename
            _helpProvider.SetHelpFile(linkLabelAddCondition, null);
            _helpProvider.SetHelpPage(linkLabelAddCondition, "Query_AddConditionLink.htm");
		}

		/// <summary>
		/// Sizes the one-pixel-high spacer label to the widest condition line plus the panel's left
		/// and right padding. Because the panel auto-scrolls, a spacer wider than the panel
		/// produces the horizontal scroll range. E.g. extents 400 and 520 with 32 px padding on
		/// each side give 520 + 64 = 584. With no condition controls the width is just 64.
		/// </summary>
		public void SetHorizontalScroll()
		{
			int maxExtent = 0;
			int width = 0;

			foreach (Control child in panelConditions.Controls)
			{
				if (child is QueryConditionControl)
				{
					width = ((QueryConditionControl)child).HorizontalExtent();
					if (width > maxExtent)
					{
						maxExtent = width;
					}
				}
			}

			maxExtent += panelConditions.DockPadding.Left + panelConditions.DockPadding.Right;
			labelWhoseSizeControlsAutoScroll.Width = maxExtent;
		}

		/// <summary>
		/// Only a Dynamic line is reset. A StaticHighlighted line keeps its highlight, which
		/// RemoveExistingHighlight clears.
		/// </summary>
		public void DeactivateCurrentCondition()
		{
			foreach (Control child in panelConditions.Controls)
			{
				if (child is QueryConditionControl)
				{
					QueryConditionControl currentQueryConditionControl = (QueryConditionControl) child;

					if (currentQueryConditionControl.CurrentState == QueryConditionControl.ConditionState.Dynamic)
					{
						currentQueryConditionControl.CurrentState = QueryConditionControl.ConditionState.Static;
					}
				}
			}
		}

		public void RemoveExistingHighlight()
		{
			foreach (Control child in panelConditions.Controls)
			{
				if (child is QueryConditionControl)
				{
					QueryConditionControl currentQueryConditionControl = (QueryConditionControl) child;

					if (currentQueryConditionControl.CurrentState == QueryConditionControl.ConditionState.StaticHighlighted)
					{
						currentQueryConditionControl.CurrentState = QueryConditionControl.ConditionState.Static;
					}
				}
			}
		}

        /// <summary>
        /// The query entry is removed first, so conditionIndex must match that condition's position
        /// in the query. Focus moves to the link before the control is removed and disposed. The
        /// remaining lines refresh only when condition 0 was removed and others are left, because a
        /// different condition then comes first.
        /// </summary>
        internal void RemoveCondition(QueryConditionControl qcc, int conditionIndex)
        {
            _query.RemoveCondition(conditionIndex);
            ActiveControl = linkLabelAddCondition;
            panelConditions.Controls.Remove(qcc);
            qcc.Dispose();
            if (conditionIndex == 0 && _query.NumConditions() != 0)
            {
                RefreshConditionControls();
            }
        }

		public void ClearAllConditions()
		{
			foreach (Control child in panelConditions.Controls)
			{
				if (child is QueryConditionControl)
				{
					QueryConditionControl currentQueryConditionControl = (QueryConditionControl) child;
					currentQueryConditionControl.ClearConditionValue();
				}
			}
		}

		public void RefreshConditionControls()
		{
			foreach (Control child in panelConditions.Controls)
			{
				if (child is QueryConditionControl)
				{
					((QueryConditionControl) child).RefreshDisplay();
				}
			}
		}

		/// <summary>
		/// Appends a default condition to the query and a matching control, then makes that control
		/// the only Dynamic one.
		/// </summary>
		public void AddNewCondition()
		{
            if (_excludedIndexes.Contains("CP_DM_TEXT"))
            {
                _query.AddCondition("TS_Company", ComparisonOperators.Contains, ""); // the default condition for path 2
            }
            else
            {
			    _query.AddCondition("CP_DM_TEXT", ComparisonOperators.DMSearch, "");	// the default condition for path 1
            }
			// The new condition is the last one, e.g. index 2 once a third condition exists.
			int conditionIndex = _query.NumConditions() - 1;
			QueryConditionControl qcc = new QueryConditionControl(this, _query.GetCondition(conditionIndex));
            qcc.ExcludedIndexes = _excludedIndexes;
			qcc.TabIndex = conditionIndex;

			panelConditions.Controls.Add(qcc);
			// The link ends up at child index 0 and the new control at index 1. This keeps
			// condition controls in reverse order of their conditions, as GetQueryConditionControl
			// expects.
			panelConditions.Controls.SetChildIndex(qcc, 0);
			panelConditions.Controls.SetChildIndex(linkLabelAddCondition, 0);
			linkLabelAddCondition.TabIndex = conditionIndex + 1;
			DeactivateCurrentCondition();
			qcc.CurrentState = QueryConditionControl.ConditionState.Dynamic;
		}

		/// <summary>
		/// Asks only the line currently being edited to save its value.
		/// </summary>
		public void ForceSaveOnCurrentCondition()
		{
			foreach (Control child in panelConditions.Controls)
			{
				if (child is QueryConditionControl)
				{
					QueryConditionControl currentQueryConditionControl = (QueryConditionControl) child;

					if (currentQueryConditionControl.CurrentState == QueryConditionControl.ConditionState.Dynamic)
					{
                        currentQueryConditionControl.ForceSave();
					}
				}
			}
		}

		private void AddConditionLines()
		{
            // Create a list containing conditions that were not added to the query window
            List<QueryCondition> removedQcs = new List<QueryCondition>();

			// Walk the conditions from last to first. Removing one then only shifts conditions
			// already visited, so lower indexes stay valid. Conditions are dropped from the query
			// itself, not just hidden, and the user is warned once afterwards with the whole list.
			for (int conditionIndex = _query.NumConditions() - 1; conditionIndex >= 0; conditionIndex--)
			{
                QueryCondition conditionIdx = _query.GetCondition(conditionIndex);
                // With BypassDocTypeSecurityCheck set, no condition is checked or removed.
                if (!BypassDocTypeSecurityCheck && !CurrentUserHasPermissionToQueryCondition(conditionIdx))
                {
                    RemoveConditionKeepingParentheses(conditionIndex);
                    removedQcs.Add(conditionIdx);
                }
			}

			// The controls are made once the brackets of the removed conditions have moved.
			for (int conditionIndex = _query.NumConditions() - 1; conditionIndex >= 0; conditionIndex--)
			{
				// Controls are added from the last condition to the first, e.g. 2, 1, 0. Each
				// lands after the designer's fixed controls, so condition 0 gets the highest child
				// index.
				QueryConditionControl qcc = new QueryConditionControl(this, _query.GetCondition(conditionIndex));
				qcc.ExcludedIndexes = _excludedIndexes;
				qcc.TabIndex = conditionIndex;

				_helpProvider.SetHelpFile(qcc, null);
				_helpProvider.SetHelpPage(qcc, "Query_Conditions.htm");
				
				panelConditions.Controls.Add(qcc);
			}

            if (removedQcs.Count > 0)
            {
                DisplayWarningForRemovedQueryConditionsAccessDenied(removedQcs);
            }

			// Places the link after all condition lines in tab order.
			linkLabelAddCondition.TabIndex = _query.NumConditions();
		}

		/// <summary>
		/// Removes a condition and keeps the query's brackets balanced: the brackets it opens and
		/// closes itself cancel, those left open pass to the next condition, those left closing to
		/// the previous one. E.g. removing B from "(A OR B) AND C" leaves "(A) AND C".
		/// </summary>
		private void RemoveConditionKeepingParentheses(int conditionIndex)
		{
			QueryCondition removed = _query.GetCondition(conditionIndex);
			// Net count of brackets the condition leaves open: positive opens, negative closes.
			// For B in "(A OR B) AND C", 0 − 1 gives −1, so A's NumRightParends goes from 0 to 1.
			int opening = removed.NumLeftParends - removed.NumRightParends;
			_query.RemoveCondition(conditionIndex);
			// A net opening on the last condition, or a net closing on the first, has no neighbour
			// to take it, so those brackets are dropped along with the condition.
			if (opening > 0 && conditionIndex < _query.NumConditions())
			{
				_query.GetCondition(conditionIndex).NumLeftParends += (short)opening;
			}
			else if (opening < 0 && conditionIndex > 0)
			{
				_query.GetCondition(conditionIndex - 1).NumRightParends -= (short)opening;
			}
		}

		// Null returned if no condition control stands for the index (an empty query)
		private QueryConditionControl GetQueryConditionControl(int index)
		{
			// Among the panel's fixed controls the condition controls stand in reverse order of
			// their conditions (loaded ones are added last first, an added one is put in front).
			List<QueryConditionControl> conditionControls = new List<QueryConditionControl>();
			foreach (Control child in panelConditions.Controls)
			{
				if (child is QueryConditionControl)
				{
					// Inserting at the front reverses the panel's order, so list position equals
					// condition index.
					conditionControls.Insert(0, (QueryConditionControl)child);
				}
			}

			return index < conditionControls.Count ? conditionControls[index] : null;
		}

		/// <summary>
		/// Returns true when the query validates. Otherwise it shows an error and returns false,
		/// highlighting and focusing the failing line when a control exists for the index that
		/// Validate reports.
		/// </summary>
		internal bool ValidateQuery()
		{
			bool success = true;

			int errorConditionIndex;
			string validationMessage;
			
			if (!_query.Validate(out errorConditionIndex, out validationMessage))
			{
				success = false;
				
				QueryConditionControl badQcc = GetQueryConditionControl(errorConditionIndex);
				
				if (badQcc != null)
				{
					badQcc.CurrentState = QueryConditionControl.ConditionState.StaticHighlighted;
					
					// Parenthesis instructions are added when a specific line failed. The
					// add-conditions text is used when there is no line at all.
					string msg = validationMessage + DMResources.msgInstructionsAddRemoveParens;
					
					CommonUIFunctions.DMMessageBox(this, msg, MessageBoxButtons.OK, MessageBoxIcon.Error);
					
					if (badQcc != null)
					{
						badQcc.Focus();
					}
				}
				else // If the query is empty then badQcc will be empty
				{
					string msg = validationMessage + DMResources.msgInstructionsAddConditions;
					
					CommonUIFunctions.DMMessageBox(this, msg, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}

			return success;
		}

        /// <summary>
        /// Only conditions on CP_DM_TYPE are checked, by finding the document type whose
        /// description equals the condition's value. An unknown description passes. Access is
        /// refused only when the type is securable and the user lacks OpenObject permission.
        /// </summary>
        private bool CurrentUserHasPermissionToQueryCondition(QueryCondition qc)
        {
            // Check to see if the queryCondition is on the Document Type and proceed to do security check if the user has permission to the Document Type
            bool hasPermission = true;
            if (qc.ComparisonIndex.Id == "CP_DM_TYPE")
            {
                DocumentType docType = _docMgr.Settings.DocumentTypeList.FindFromDescription(qc.ComparisonValue);
                if (docType != null)
                {
                    bool userHasPermission = _docMgr.Settings.DoesCurrentUserHavePermission(docType.Security.SecurityUnion, DmSecurityPermissionTypes.OpenObject);
                    bool isSecurableDocType = SecurableDmObjectDocumentTypeSecurity.IsSecurableDocType(docType);
                    hasPermission = (!isSecurableDocType) || userHasPermission;
                }
            }
            return hasPermission;
        }

        /// <summary>
        /// Appends each removed condition's value to the resource header, with a newline between
        /// values and none after the last. The list was filled while walking backwards, so values
        /// appear from the last condition to the first.
        /// </summary>
        private void DisplayWarningForRemovedQueryConditionsAccessDenied(List<QueryCondition> removedQcs)
        {
            StringBuilder msgWarning = new StringBuilder(DMResources.msgQueryConditionsRemovedDocTypeAccessDenied);
            for (int i = 0; i < removedQcs.Count; i++)
            {
                QueryCondition qc = removedQcs[i];
                string removedQcNameAndCommaSeparator = (i == removedQcs.Count - 1) ? "" : "\n";                
                msgWarning.AppendFormat(Thread.CurrentThread.CurrentCulture, "{0}{1}", qc.ComparisonValue, removedQcNameAndCommaSeparator);
            }
            CommonUIFunctions.DMMessageBox(this, msgWarning.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        #region Events

		/// <summary>
		/// A click on empty space leaves no line in editing or highlighted state.
		/// </summary>
		private void panelConditions_Click(object sender, System.EventArgs e)
		{
			// If the user clicks on a blank area, deactivate the currently selected condition line
			// and remove the red flashing from it if it exists
			DeactivateCurrentCondition();
			RemoveExistingHighlight();
		}

		/// <summary>
		/// Forwards the panel's Validated event to the line being edited, so its value is committed
		/// when focus leaves the panel.
		/// </summary>
		private void panelConditions_Validated(object sender, System.EventArgs e)
		{
			foreach (Control child in panelConditions.Controls)
			{
				if (child is QueryConditionControl)
				{
					QueryConditionControl currentQueryConditionControl = (QueryConditionControl) child;

					if (currentQueryConditionControl.CurrentState == QueryConditionControl.ConditionState.Dynamic)
					{
						currentQueryConditionControl.QueryConditionControl_Validated(sender, e);
					}
				}
			}
		}

		/// <summary>
		/// Recomputes the horizontal scroll width on every layout of the panel, e.g. after lines
		/// are added, removed or resized.
		/// </summary>
		private void panelConditions_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
		{
			SetHorizontalScroll();
		}

		private void linkLabelAddCondition_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// The condition is added before listeners are told, so handlers already see the new
			// line.
			AddNewCondition();
			
			if (OnLinkClickEvent != null)
			{
				OnLinkClickEvent(this, new OnLinkClickEventArgs());
			}
		}

		/// <summary>
		/// A click on the link clears editing and highlight state as a blank-area click does, then
		/// notifies the host.
		/// </summary>
		private void linkLabelAddCondition_Click(object sender, System.EventArgs e)
		{
			panelConditions_Click(sender, e);

			if (OnConditionClickEvent != null)
			{
				OnConditionClickEvent(this, new OnLinkClickEventArgs());
			}
		}

		/// <summary>
		/// Entering the link by keyboard also ends editing of the current line and clears any error
		/// highlight.
		/// </summary>
		private void linkLabelAddCondition_Enter(object sender, System.EventArgs e)
		{
			DeactivateCurrentCondition();
			RemoveExistingHighlight();

			if (OnConditionEnterEvent != null)
			{
				OnConditionEnterEvent(this, new OnLinkEnterEventArgs());
			}
		}

		private void linkLabelAddCondition_Leave(object sender, System.EventArgs e)
		{
			if (OnConditionLeaveEvent != null)
			{
				OnConditionLeaveEvent(this, new OnLinkLeaveEventArgs());
			}
		}

		#endregion Events

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer's component container is disposed here. Child controls are left to
            // the base class.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelConditions = new System.Windows.Forms.Panel();
            this.labelQueryLoadError = new System.Windows.Forms.Label();
            this.pictureBoxQueryLoadError = new System.Windows.Forms.PictureBox();
            this.labelWhoseSizeControlsAutoScroll = new System.Windows.Forms.Label();
            this.linkLabelAddCondition = new System.Windows.Forms.LinkLabel();
            this.panelConditions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxQueryLoadError)).BeginInit();
            this.SuspendLayout();
            // 
            // panelConditions
            // 
            this.panelConditions.AutoScroll = true;
            this.panelConditions.Controls.Add(this.labelQueryLoadError);
            this.panelConditions.Controls.Add(this.pictureBoxQueryLoadError);
            this.panelConditions.Controls.Add(this.labelWhoseSizeControlsAutoScroll);
            this.panelConditions.Controls.Add(this.linkLabelAddCondition);
            this.panelConditions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelConditions.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panelConditions.Location = new System.Drawing.Point(0, 0);
            this.panelConditions.Name = "panelConditions";
            this.panelConditions.Padding = new System.Windows.Forms.Padding(32, 0, 32, 0);
            this.panelConditions.Size = new System.Drawing.Size(544, 446);
            this.panelConditions.TabIndex = 6;
            this.panelConditions.Layout += new System.Windows.Forms.LayoutEventHandler(this.panelConditions_Layout);
            this.panelConditions.Validated += new System.EventHandler(this.panelConditions_Validated);
            this.panelConditions.Click += new System.EventHandler(this.panelConditions_Click);
            // 
            // labelQueryLoadError
            // 
            this.labelQueryLoadError.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelQueryLoadError.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelQueryLoadError.Location = new System.Drawing.Point(72, 8);
            this.labelQueryLoadError.Name = "labelQueryLoadError";
            this.labelQueryLoadError.Size = new System.Drawing.Size(442, 56);
            this.labelQueryLoadError.TabIndex = 3;
            this.labelQueryLoadError.Text = "The query file cannot be opened.  The query file may be missing or corrupt.";
            this.labelQueryLoadError.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelQueryLoadError.Visible = false;
            // 
            // pictureBoxQueryLoadError
            // 
            this.pictureBoxQueryLoadError.Location = new System.Drawing.Point(10, 10);
            this.pictureBoxQueryLoadError.Name = "pictureBoxQueryLoadError";
            this.pictureBoxQueryLoadError.Size = new System.Drawing.Size(50, 56);
            this.pictureBoxQueryLoadError.TabIndex = 2;
            this.pictureBoxQueryLoadError.TabStop = false;
            this.pictureBoxQueryLoadError.Visible = false;
            // 
            // labelWhoseSizeControlsAutoScroll
            // 
            this.labelWhoseSizeControlsAutoScroll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelWhoseSizeControlsAutoScroll.Enabled = false;
            this.labelWhoseSizeControlsAutoScroll.Location = new System.Drawing.Point(12, 383);
            this.labelWhoseSizeControlsAutoScroll.Name = "labelWhoseSizeControlsAutoScroll";
            this.labelWhoseSizeControlsAutoScroll.Size = new System.Drawing.Size(300, 1);
            this.labelWhoseSizeControlsAutoScroll.TabIndex = 1;
            // 
            // linkLabelAddCondition
            // 
            this.linkLabelAddCondition.ActiveLinkColor = System.Drawing.Color.Blue;
            this.linkLabelAddCondition.Dock = System.Windows.Forms.DockStyle.Top;
            this.linkLabelAddCondition.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabelAddCondition.LinkColor = System.Drawing.Color.Blue;
            this.linkLabelAddCondition.Location = new System.Drawing.Point(32, 0);
            this.linkLabelAddCondition.Name = "linkLabelAddCondition";
            this.linkLabelAddCondition.Size = new System.Drawing.Size(480, 25);
            this.linkLabelAddCondition.TabIndex = 0;
            this.linkLabelAddCondition.TabStop = true;
            this.linkLabelAddCondition.Text = "Add Condition";
            this.linkLabelAddCondition.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.linkLabelAddCondition.VisitedLinkColor = System.Drawing.Color.Blue;
            this.linkLabelAddCondition.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelAddCondition_LinkClicked);
            this.linkLabelAddCondition.Click += new System.EventHandler(this.linkLabelAddCondition_Click);
            this.linkLabelAddCondition.Leave += new System.EventHandler(this.linkLabelAddCondition_Leave);
            this.linkLabelAddCondition.Enter += new System.EventHandler(this.linkLabelAddCondition_Enter);
            // 
            // QueryFilterDesignPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelConditions);
            this.Name = "QueryFilterDesignPanel";
            this.Size = new System.Drawing.Size(544, 446);
            this.panelConditions.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxQueryLoadError)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion Component Designer generated code

    }
}
