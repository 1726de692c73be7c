/*
 * Hosts the condition editor (a QueryFilterDesignPanel) next to a column of Find Now, Save, Delete
 * and Help buttons, and forwards each button to the owning QueryForm. OnLoad must run before the
 * buttons or SetAcceptButton can do anything useful, because it is the only place _parentForm is
 * assigned and where the filter panel gets the query, document manager and help provider.
 * Condition events from the filter panel switch the form's AcceptButton between Find Now and
 * nothing. If the query reports load failures when loaded, they are shown to the user and the
 * query is then written back to file.
 */
using System;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Sage.Configuration;
using Sage.Diagnostics;
using Sage.Security;
using VelraZo.DMBusiness;
using VelraZo.DMItems;
using VelraZo.DMPresentation.Resources;
using VelraZo.DMPresentation.Utils;
using VelraZo.DMQuery;
using Sage.UI.Help;

namespace VelraZo.DMPresentation
{
	internal class QueryDesignPanel : UserControl
	{
		#region Contructor
		public QueryDesignPanel()
		{
			InitializeComponent();
			// Uses the same blue-grey as panelButton and panelSearchText, so the editor area and
			// its surrounding panels look like one surface.
			queryFilterDesignPanel.BackColor = System.Drawing.Color.FromArgb(212, 220, 238);
			// These four handlers only move the form's AcceptButton: a click on a condition or
			// link, or leaving a condition, restores Find Now, while entering a condition clears
			// it.
			queryFilterDesignPanel.OnLinkClickEvent += new EventHandler<OnLinkClickEventArgs>(queryFilterDesignPanel_OnConditionLinkClickEvent);
			queryFilterDesignPanel.OnConditionClickEvent += new EventHandler<OnLinkClickEventArgs>(queryFilterDesignPanel_OnConditionClickEvent);
			queryFilterDesignPanel.OnConditionEnterEvent += new EventHandler<OnLinkEnterEventArgs>(queryFilterDesignPanel_OnConditionEnterEvent);
			queryFilterDesignPanel.OnConditionLeaveEvent += new EventHandler<OnLinkLeaveEventArgs>(queryFilterDesignPanel_OnConditionLeaveEvent);
			// Scrolling follows the content: bars forced over docked children only leave Mono's ScrollableControl
			// an empty range, and hiding the panel then fails in ScrollBar.Value.
			this.AutoScroll = true;
			this.HScroll = true; //show the vertical and horizontal scroll bars if the query panel is too small to show all the controls at one time
			this.VScroll = true;
		}
		#endregion

		#region Properties, Fields

		/// <summary>
		/// Null until OnLoad has been called with the parent form.
		/// </summary>
		public QueryForm QueryForm
		{
			get
			{
				return _parentForm;
			}
		}

		#endregion

		#region InitializeComponent
		/// <summary>
		/// WinForms docks children from the end of the Controls collection backwards, so
		/// panelButton (added last) takes the right edge first, panelVSpacer sits to its left,
		/// panelSearchText takes the top, and queryFilterDesignPanel fills what remains.
		/// </summary>
		private void InitializeComponent()
		{
			this.panelButton = new System.Windows.Forms.Panel();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonFindNow = new System.Windows.Forms.Button();
			this.buttonSave = new System.Windows.Forms.Button();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.panelVSpacer = new System.Windows.Forms.Panel();
			this.panelSearchText = new System.Windows.Forms.Panel();
			this.labelSearchText = new System.Windows.Forms.Label();
			this.queryFilterDesignPanel = new VelraZo.DMPresentation.QueryFilterDesignPanel();
			this.panelButton.SuspendLayout();
			this.panelSearchText.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelButton
			// 
			this.panelButton.BackColor = System.Drawing.Color.FromArgb(212, 220, 238);
			this.panelButton.Controls.Add(this.buttonDelete);
			this.panelButton.Controls.Add(this.buttonFindNow);
			this.panelButton.Controls.Add(this.buttonSave);
			this.panelButton.Controls.Add(this.buttonHelp);
			this.panelButton.Dock = System.Windows.Forms.DockStyle.Right;
			this.panelButton.Location = new System.Drawing.Point(433, 0);
			this.panelButton.Name = "panelButton";
			this.panelButton.Padding = new System.Windows.Forms.Padding(32);
			this.panelButton.Size = new System.Drawing.Size(95, 456);
			this.panelButton.TabIndex = 2;
			this.panelButton.TabStop = true;
			// 
			// buttonDelete
			// 
			this.buttonDelete.BackColor = System.Drawing.SystemColors.Control;
			this.buttonDelete.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonDelete.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.buttonDelete.Location = new System.Drawing.Point(10, 66);
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Size = new System.Drawing.Size(75, 23);
			this.buttonDelete.TabIndex = 2;
			this.buttonDelete.Text = DMResources.cmdQueryDesignDelete;
			this.buttonDelete.UseVisualStyleBackColor = false;
			this.buttonDelete.Click += new System.EventHandler(this.DeleteButton_Click);
			// 
			// buttonFindNow
			// 
			this.buttonFindNow.BackColor = System.Drawing.SystemColors.Control;
			this.buttonFindNow.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonFindNow.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.buttonFindNow.Location = new System.Drawing.Point(10, 10);
			this.buttonFindNow.Name = "buttonFindNow";
			this.buttonFindNow.Size = new System.Drawing.Size(75, 23);
			this.buttonFindNow.TabIndex = 0;
			this.buttonFindNow.Text = DMResources.cmdQueryDesignFind;
			this.buttonFindNow.UseVisualStyleBackColor = false;
			this.buttonFindNow.Click += new System.EventHandler(this.FindNowButton_Click);
			// 
			// buttonSave
			// 
			this.buttonSave.BackColor = System.Drawing.SystemColors.Control;
			this.buttonSave.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonSave.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.buttonSave.Location = new System.Drawing.Point(10, 38);
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.Size = new System.Drawing.Size(75, 23);
			this.buttonSave.TabIndex = 1;
			this.buttonSave.Text = DMResources.cmdQueryDesignSave;
			this.buttonSave.UseVisualStyleBackColor = false;
			this.buttonSave.Click += new System.EventHandler(this.SaveButton_Click);
			// 
			// buttonHelp
			// 
			this.buttonHelp.BackColor = System.Drawing.SystemColors.Control;
			this.buttonHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonHelp.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.buttonHelp.Location = new System.Drawing.Point(10, 94);
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Size = new System.Drawing.Size(75, 23);
			this.buttonHelp.TabIndex = 3;
			this.buttonHelp.Text = DMResources.cmdQueryDesignHelp;
			this.buttonHelp.UseVisualStyleBackColor = false;
			this.buttonHelp.Click += new System.EventHandler(this.HelpButton_Click);
			// 
			// panelVSpacer
			// 
			this.panelVSpacer.BackColor = System.Drawing.SystemColors.Window;
			this.panelVSpacer.Dock = System.Windows.Forms.DockStyle.Right;
			this.panelVSpacer.Location = new System.Drawing.Point(425, 0);
			this.panelVSpacer.Name = "panelVSpacer";
			this.panelVSpacer.Size = new System.Drawing.Size(8, 456);
			this.panelVSpacer.TabIndex = 4;
			// 
			// panelSearchText
			// 
			this.panelSearchText.BackColor = System.Drawing.Color.FromArgb(212, 220, 238);
			this.panelSearchText.Controls.Add(this.labelSearchText);
			this.panelSearchText.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelSearchText.Location = new System.Drawing.Point(0, 0);
			this.panelSearchText.Name = "panelSearchText";
			this.panelSearchText.Size = new System.Drawing.Size(425, 35);
			this.panelSearchText.TabIndex = 5;
			// 
			// labelSearchText
			// 
			this.labelSearchText.AutoSize = true;
			this.labelSearchText.BackColor = System.Drawing.Color.FromArgb(212, 220, 238);
			this.labelSearchText.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.labelSearchText.Location = new System.Drawing.Point(10, 10);
			this.labelSearchText.Name = "labelSearchText";
			this.labelSearchText.Size = new System.Drawing.Size(188, 14);
			this.labelSearchText.TabIndex = 4;
			this.labelSearchText.Text = "Search for documents where:";
			this.labelSearchText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// queryFilterDesignPanel
			// 
			this.queryFilterDesignPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.queryFilterDesignPanel.Location = new System.Drawing.Point(0, 35);
			this.queryFilterDesignPanel.Name = "queryFilterDesignPanel";
			this.queryFilterDesignPanel.Size = new System.Drawing.Size(425, 421);
			this.queryFilterDesignPanel.TabIndex = 6;
			//
			// QueryDesignPanel
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.queryFilterDesignPanel);
			this.Controls.Add(this.panelSearchText);
			this.Controls.Add(this.panelVSpacer);
			this.Controls.Add(this.panelButton);
			this.Name = "QueryDesignPanel";
			this.Size = new System.Drawing.Size(528, 456);
			this.panelButton.ResumeLayout(false);
			this.panelSearchText.ResumeLayout(false);
			this.panelSearchText.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		#region Event handlers 
		#region Control event handlers - buttons
		/// <summary>
		/// The query only runs if the filter panel reports every condition valid; otherwise nothing
		/// is sent to the form.
		/// </summary>
		private void FindNowButton_Click(object sender, System.EventArgs e)
		{
			if(this.ValidateQuery())
			{
				_parentForm.DoQuery();
			}	
		}

		/// <summary>
		/// Saving uses the same validation gate as Find Now.
		/// </summary>
		private void SaveButton_Click(object sender, System.EventArgs e)
		{
			if(this.ValidateQuery())
			{
				_parentForm.DoSave();
			} 
		}

		/// <summary>
		/// Delete is not gated by validation.
		/// </summary>
		private void DeleteButton_Click(object sender, System.EventArgs e)
		{
			 _parentForm.DoDelete();
		}

		private void HelpButton_Click(object sender, System.EventArgs e)
		{
			// The help file is always DM.chm inside Paths.HelpFolder; for a folder HelpDir this
			// gives "HelpDir\DM.chm".
			string location = string.Format( CultureInfo.InvariantCulture, "{0}\\DM.chm", Paths.HelpFolder );
			_helpProvider.ShowHelpPage(this, location, "QueryDesigner_HelpButton.htm");
		}
		#endregion
	
		#region Panel event handlers
		private void queryFilterDesignPanel_OnConditionLinkClickEvent(object sender, OnLinkClickEventArgs e)
		{
			this.SetAcceptButton(this.buttonFindNow);
		}

		private void queryFilterDesignPanel_OnConditionClickEvent(object sender, OnLinkClickEventArgs e)
		{
			this.SetAcceptButton(this.buttonFindNow);
		}
		private void queryFilterDesignPanel_OnConditionEnterEvent(object sender, OnLinkEnterEventArgs e)
		{
			// While a condition has focus there is no accept button, so Enter does not trigger
			// Find Now.
			this.SetAcceptButton(null);
		}

		private void queryFilterDesignPanel_OnConditionLeaveEvent(object sender, OnLinkLeaveEventArgs e)
		{
			this.SetAcceptButton(this.buttonFindNow);
		}

		#endregion
		#endregion

		#region OnLoad
		/// <summary>
		///	Set all the query values when the parent form is loaded.
		/// </summary>
		public void OnLoad(QueryForm parent)
		{
			// This runs on every call and replaces _helpProvider, but the filter panel only
			// receives the provider created on the first call.
			this.InitializeContextHelp();
			// The _loaded guard makes every call after the first do nothing beyond rebuilding
			// context help.
			if (!_loaded)
			{
				_loaded = true;
				_parentForm = parent;

				//Have the QueryFilterDesignPanel do its load
				queryFilterDesignPanel.OnLoad(_parentForm, _parentForm.Query, _parentForm.CachedDocumentManager, _helpProvider);

				//Disable buttons if query is null, this is parent form does
				//not have a valid query- this should not occur since error will be caught when the query dlg is created
				//and an error message displayed
				if(_parentForm.Query != null)
				{
					//Assign the default accept button.
					this.SetAcceptButton(this.buttonFindNow);

					/*Hide the delete button if this query is not xml based - 
					 this needs to be done in Onload cuz query type is set in QueryFilterDesignPanel onload */
					if(_parentForm.Query.Type != Query.QueryType.XML)
					{
						this.buttonDelete.Hide();
						// Help moves into Delete's slot at (10, 66) so the button column has no
						// gap.
						this.buttonHelp.Location = this.buttonDelete.Location;
					}

					//Show query load failures and remove them from the query if there are any
					if(_parentForm.Query.LoadFailures.Count > 0)
					{
						// Here parent.Query and _parentForm.Query are the same object, since
						// _parentForm was just set to parent.
						this._HandleQueryLoadFailures(parent.Query);
					}
				}
				else
				{
					// With no query only Help stays usable and becomes the accept button.
					this.buttonFindNow.Enabled = false;
					this.buttonSave.Enabled = false;
					this.buttonDelete.Enabled = false;
					this.panelSearchText.Hide();
					this.labelSearchText.Hide();
					//Assign the default accept button.
					this.SetAcceptButton(this.buttonHelp);
				}
			}
		}
		#endregion


		/// <summary>
		/// Deactivate the current condition. 
		/// </summary>
		public void DeactivateCurrentCondition()
		{
			queryFilterDesignPanel.DeactivateCurrentCondition();
		}

		/// <summary>
		/// Forces AddSetSaveevent_RaiseSave on the current ICriteriaControl
		/// </summary>
		public void ForceSaveOnCurrentCondition()
		{
			queryFilterDesignPanel.ForceSaveOnCurrentCondition();
		}

		public void SetAcceptButton(Button btn)
		{
			// Before OnLoad there is no form, so the call is ignored.
			if (_parentForm!=null) _parentForm.AcceptButton = btn;
		}

		#region InitializeContextHelp
		/// <summary>
		/// Instantiates the HelpProvider class, and assigns the help file to each relevant control using the 
		/// relevant messages and help page
		/// </summary>
		private void InitializeContextHelp()
		{
				_helpProvider = new Sage.UI.Help.HelpProvider();
				_helpProvider.FormHelpFile = "tsPath://Help/DMContext.chm";
				_helpProvider.Parent = this.FindForm();

				//Assign the help file to the controls
				_helpProvider.SetHelpFile(this.buttonFindNow, null); //use form-level property
				// Each button's help file is set to null so it falls back to FormHelpFile; only
				// the page differs per button.
				_helpProvider.SetHelpPage(this.buttonFindNow, "Query_FindNowButton.htm");

				_helpProvider.SetHelpFile(this.buttonSave, null); //use form-level property
				_helpProvider.SetHelpPage(this.buttonSave, "Query_SaveButton.htm");

				_helpProvider.SetHelpFile(this.buttonDelete, null); //use form-level property
				_helpProvider.SetHelpPage(this.buttonDelete, "Query_DeleteButton.htm");

				_helpProvider.SetHelpFile(this.buttonHelp, null); //use form-level property
				_helpProvider.SetHelpPage(this.buttonHelp, "Common_HelpButton.htm");
		}
		#endregion

		#region ValidateQuery
		internal bool ValidateQuery()
		{
			// Returning true is what lets Find Now and Save proceed.
			return queryFilterDesignPanel.ValidateQuery();
		}
		#endregion

		#region _DisplayQueryLoadFailures

		/// <summary>
		/// Display the load failures in a message box.
		/// </summary>
		private void _DisplayQueryLoadFailures(Query query)
		{
			string msgText = DMResources.msgWarningQueryConditionsRemoved;
				
			//Append the failures, each on a new line
			StringBuilder sb = new StringBuilder();
			foreach (string loadFailure in query.LoadFailures)
			{
				// Each failure goes on its own line after the warning text; failures "a" and "b"
				// give msgText + "\na\nb".
				sb.AppendFormat("\n{0}", loadFailure);
			}

			//Format and show the message
			string message = string.Format(Thread.CurrentThread.CurrentCulture, "{0}{1}", msgText, sb);
			CommonUIFunctions.DMMessageBox(_parentForm, message, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}
		#endregion

		#region _SaveQuery

		private void _SaveQuery(Query query)
		{
			try
			{
				//Save the query
				QueryFileWriter qfw = new QueryFileWriter(query);
				// Any exception from writing is caught and reported in an error box, so OnLoad
				// continues either way.
				qfw.ForceSave();
			}
			catch(System.Exception)
			{
				CultureInfo culture = Thread.CurrentThread.CurrentCulture;
				// The message is formatted with the form's query, which at the only call site is
				// the same object as the query parameter.
				string message = string.Format(culture, DMResources.msgQueryCannotBeSavedLong, _parentForm.Query);
				CommonUIFunctions.DMMessageBox(_parentForm, message, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		#endregion

		#region _HandleQueryLoadFailures
		private void _HandleQueryLoadFailures(Query query)
		{
			// The user sees the warning before the query is written back.
			_DisplayQueryLoadFailures(query);
			_SaveQuery(query);
		}
		#endregion

		#region OnPaint
		protected override void OnPaint(PaintEventArgs pe)
		{
			// Adds nothing beyond the base painting.
			base.OnPaint(pe);
		}
		#endregion

		#region Fields
		/// <summary>
		/// Gives other code in the assembly access to the Find Now button, which is also internal.
		/// </summary>
		internal Button FindNow
		{
			get
			{
				return this.buttonFindNow;
			}
		}

		private QueryForm _parentForm;
		private bool _loaded;
		private Sage.UI.Help.HelpProvider _helpProvider;
		private Panel panelButton;
		#endregion

		internal Button buttonFindNow;
		private Button buttonSave;
		private Button buttonHelp;
		private Button buttonDelete;
		private Panel panelSearchText;
		private Panel panelVSpacer;
		private QueryFilterDesignPanel queryFilterDesignPanel;
		private Label labelSearchText;
	}
}
