/*
 * Dialog for picking a user from the domain of the Windows account running the process. The
 * constructor reads that domain, puts it in the prompt, and fills a grid bound to a one-column
 * DataTable keyed on UserName. SelectedUser converts between the grid's current row and a
 * DomainName\UserName string through DomainUserUtility. The setter falls back to the first user
 * when the value is from another domain or is not listed.
 */
namespace Sage.ApplicationServices.UI
{
	using System;
	using System.ComponentModel;
	using System.Data;
	using System.Drawing;
	using System.Globalization;
	using System.Security.Principal;
	using System.Windows.Forms;

	using Sage.Network;
	using Sage.Windows.Forms.AOF;
	using Sage.Windows.Forms.AOF.Design;

	/// <summary>
	/// Allow a user to select a domain user.
	/// </summary>
	public class UsersList : System.Windows.Forms.Form
	{
		#region Construction and Destruction

		/// <summary>
		/// Constructs a user list.
		/// </summary>
		public UsersList()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// This works around a Syncfusion bug.
			this.usersGridDataBoundGrid.WantEnterKey = false;
			// With Enter and Escape left to the form, the OK and Cancel buttons set as
			// AcceptButton and CancelButton still respond while the grid has focus.
			this.usersGridDataBoundGrid.WantEscapeKey = false;

			// The finally block resets the cursor even when reading the domain or users throws.
			try
			{
				Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

				string domainName = GetCurrentDomain();
				this.usersLabel.Text = String.Format
				(
					CultureInfo.CurrentCulture, 
					Strings.UsersList_SelectUser, 
					domainName
				);

				PopulateUsersGrid(domainName);
			}
			finally
			{
				Cursor.Current = System.Windows.Forms.Cursors.Default;
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Format: DomainName\UserName.
		/// </summary>
		public string SelectedUser
		{
			get 
			{
				string domainName = GetCurrentDomain();
				// Column 1 of the current row holds the user name. Grid rows sit one above their
				// DataTable rows; see the setter.
				int rowIndex = usersGridDataBoundGrid.CurrentCell.RowIndex;
				string userName = usersGridDataBoundGrid[rowIndex, 1].CellValue.ToString();

				return DomainUserUtility.FullUserNameFromUserAndDomain(domainName, userName);

			}
			set
			{
				string domainName = DomainUserUtility.DomainNameFromFullUserName(value);

				if(domainName != null && domainName.Length > 0)
				{
					if(domainName == GetCurrentDomain())
					{
						string userName = DomainUserUtility.UserNameFromFullUserName(value);

						DataTable dataTable = usersGridDataBoundGrid.DataSource as DataTable;

						// Rows.Find works because UserName is the table's primary key.
						DataRow selectedUserRow = dataTable.Rows.Find(userName);

						if(selectedUserRow != null)
						{
							int selectedUserRowIndex = dataTable.Rows.IndexOf(selectedUserRow);
							// Grid row numbers are one-based relative to the DataTable. A user at
							// table row 0 becomes grid row 1.
							gridReadOnlyAgent.SelectRow(selectedUserRowIndex + 1);
							return;
						}
					}
				}

				// Reached when the domain part is empty, belongs to another domain, or the user is
				// not found. The first user row is selected.
				gridReadOnlyAgent.SelectRow(1);
			}
		}

		/// <summary>
		/// The title of the window.
		/// </summary>
		public string WindowTitle
		{
			get{ return this.Text; }
			set{ this.Text = value; }
		}

		#endregion

		#region Event Handlers
		
		private void UsersList_Shown(object sender, EventArgs e)
		{
			// Focus is set once the form is shown, so keyboard input goes straight to the grid.
			this.usersGridDataBoundGrid.Focus();
		}

		private void UsersList_HelpButtonClicked(object sender, CancelEventArgs e)
		{
			DisplayHelp();
		}

		private void UsersList_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			DisplayHelp();
		}

		#endregion

		#region Utility

		private static string GetCurrentDomain()
		{
			string currentUser = WindowsIdentity.GetCurrent().Name;
			return DomainUserUtility.DomainNameFromFullUserName(currentUser);
		}


		private void PopulateUsersGrid(string domain)
		{
			INetworkInfo networkInfo = new NetworkInfo();
			UserCollection usersCollection = (UserCollection)networkInfo.Users;
			usersCollection.Populate(domain);

			DataTable dataTable = new DataTable();
            dataTable.Locale = CultureInfo.CurrentCulture;

			DataColumn userNameColumn = new DataColumn("UserName");
			dataTable.Columns.Add(userNameColumn);
			// With UserName as primary key, a repeated name from the collection makes Rows.Add
			// throw a ConstraintException.
			dataTable.PrimaryKey = new DataColumn[] { userNameColumn };

			foreach(IUser user in usersCollection)
			{
				DataRow dataRow = dataTable.NewRow();
				dataRow["UserName"] = user.Name;
				dataTable.Rows.Add(dataRow);
			}

			this.usersGridDataBoundGrid.DataSource = dataTable;
		}


		private static void DisplayHelp()
		{
		}

		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UsersList));
			this.buttonsFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.usersLabel = new System.Windows.Forms.Label();
			this.usersGridDataBoundGrid = new Syncfusion.Windows.Forms.Grid.GridDataBoundGrid();
			this.userNameGridBoundColumn = new Syncfusion.Windows.Forms.Grid.GridBoundColumn();
			this.gridAgentOrganizer = new Sage.Windows.Forms.AOF.Design.GridAgentOrganizer(this.components);
			this.gridFacilitiesAgent = new Sage.Windows.Forms.AOF.GridFacilitiesAgent();
			this.gridReadOnlyAgent = new Sage.Windows.Forms.AOF.GridReadOnlyAgent();
			this.workingSet = new Sage.AOF.WorkingSet();
			this.buttonsFlowLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.usersGridDataBoundGrid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridAgentOrganizer)).BeginInit();
			this.SuspendLayout();
			// 
			// buttonsFlowLayoutPanel
			// 
			this.buttonsFlowLayoutPanel.Controls.Add(this.cancelButton);
			this.buttonsFlowLayoutPanel.Controls.Add(this.okButton);
			resources.ApplyResources(this.buttonsFlowLayoutPanel, "buttonsFlowLayoutPanel");
			this.buttonsFlowLayoutPanel.Name = "buttonsFlowLayoutPanel";
			this.buttonsFlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.cancelButton, "cancelButton");
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.okButton, "okButton");
			this.okButton.Name = "okButton";
			this.okButton.UseVisualStyleBackColor = true;
			// 
			// usersLabel
			// 
			resources.ApplyResources(this.usersLabel, "usersLabel");
			this.usersLabel.Name = "usersLabel";
			// 
			// usersGridDataBoundGrid
			// 
			this.usersGridDataBoundGrid.AllowDragSelectedCols = true;
			this.usersGridDataBoundGrid.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.usersGridDataBoundGrid, "usersGridDataBoundGrid");
			this.usersGridDataBoundGrid.GridBoundColumns.AddRange(new Syncfusion.Windows.Forms.Grid.GridBoundColumn[] {
            this.userNameGridBoundColumn});
			this.usersGridDataBoundGrid.Name = "usersGridDataBoundGrid";
			this.usersGridDataBoundGrid.OptimizeInsertRemoveCells = true;
			this.usersGridDataBoundGrid.Properties.ColHeaders = false;
			this.usersGridDataBoundGrid.Properties.RowHeaders = false;
			this.usersGridDataBoundGrid.ShowCurrentCellBorderBehavior = Syncfusion.Windows.Forms.Grid.GridShowCurrentCellBorder.HideFocusIfNotInControl;
			this.usersGridDataBoundGrid.SmartSizeBox = false;
			this.usersGridDataBoundGrid.SortBehavior = Syncfusion.Windows.Forms.Grid.GridSortBehavior.DoubleClick;
			this.usersGridDataBoundGrid.UseListChangedEvent = true;
			// 
			// userNameGridBoundColumn
			// 
			resources.ApplyResources(this.userNameGridBoundColumn, "userNameGridBoundColumn");
			// 
			// gridAgentOrganizer
			// 
			this.gridAgentOrganizer.ActivationPipeline.Add(this.gridFacilitiesAgent);
			this.gridAgentOrganizer.ActivationPipeline.Add(this.gridReadOnlyAgent);
			this.gridAgentOrganizer.BucketName = "";
			this.gridAgentOrganizer.ControlColumnsName = "ControlColumns";
			this.gridAgentOrganizer.DelayActivation = false;
			this.gridAgentOrganizer.Grid = this.usersGridDataBoundGrid;
			this.gridAgentOrganizer.GridName = "gridDataBoundGrid1";
			this.gridAgentOrganizer.RequiredColumnsName = "RequiredColumns";
			this.gridAgentOrganizer.SettingsCoordinatorName = "";
			this.gridAgentOrganizer.workingSet = this.workingSet;
			// 
			// gridFacilitiesAgent
			// 
			resources.ApplyResources(this.gridFacilitiesAgent, "gridFacilitiesAgent");
			// 
			// gridReadOnlyAgent
			// 
			resources.ApplyResources(this.gridReadOnlyAgent, "gridReadOnlyAgent");
			// 
			// UsersList
			// 
			this.AcceptButton = this.okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.Controls.Add(this.usersGridDataBoundGrid);
			this.Controls.Add(this.usersLabel);
			this.Controls.Add(this.buttonsFlowLayoutPanel);
			this.HelpButton = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UsersList";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.UsersList_HelpButtonClicked);
			this.Shown += new System.EventHandler(this.UsersList_Shown);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.UsersList_HelpRequested);
			this.buttonsFlowLayoutPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.usersGridDataBoundGrid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridAgentOrganizer)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Member Variables

		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.FlowLayoutPanel buttonsFlowLayoutPanel;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Label usersLabel;
		private Syncfusion.Windows.Forms.Grid.GridDataBoundGrid usersGridDataBoundGrid;
		private Sage.Windows.Forms.AOF.GridFacilitiesAgent gridFacilitiesAgent;

		private Sage.Windows.Forms.AOF.GridReadOnlyAgent gridReadOnlyAgent;
		private Sage.AOF.WorkingSet workingSet;
		private Syncfusion.Windows.Forms.Grid.GridBoundColumn userNameGridBoundColumn;
		private Sage.Windows.Forms.AOF.Design.GridAgentOrganizer gridAgentOrganizer;

		#endregion
	}
}
