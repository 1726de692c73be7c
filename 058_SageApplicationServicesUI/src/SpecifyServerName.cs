/*
 * Shows a dialog where the user types or browses for a server name, checks it, and writes the
 * accepted name back into the caller's form data. The caller must pass a SpecifyServerNameFormData
 * through SetFormData before the form loads, because the Load handler, OK and Enter all read or
 * write that object. On OK or Enter, ValidateServer runs the built-in existence check first, then
 * each custom validator from the form data in order. Browse opens ServerListForm, which fills a
 * list from the network's server collection and hands back the picked name through its ServerName
 * property.
 */
namespace Sage.ApplicationServices.UI
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Sage.UI.Help;
	using Sage.Network;

	/// <summary>
	/// Lets the user enter or browse for a server name.
	/// </summary>
	internal class SpecifyServerNameWinForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Default help file and topic set by the constructor; SetFormData later replaces both with
		/// the caller's values.
		/// </summary>
		public static readonly string HELP_FILE_PATH = "tsPath://Help/Core.chm";
		public static readonly string HELP_TOPIC_PAGE = "SpecifyAServer_HelpButton.htm";

		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnHelp;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblPrompt;
		private Sage.UI.Help.HelpProvider helpProvider;
		private System.Windows.Forms.TextBox tbxServerName;
		/// <summary>
		/// Holds IServerValidation objects; SetFormData swaps this empty list for the form data's
		/// own list, so it is shared with the caller rather than copied.
		/// </summary>
		private ArrayList m_customValidateServer;
		private SpecifyServerNameFormData m_formData;


		public SpecifyServerNameWinForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// The help provider is attached here, after InitializeComponent, because the designer
			// code leaves its parent and form help unset.
			helpProvider.Parent = this;
			helpProvider.FormHelpFile = HELP_FILE_PATH;
			helpProvider.FormHelpTopicPage = HELP_TOPIC_PAGE;

            m_customValidateServer = new ArrayList();
		}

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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SpecifyServerNameWinForm));
			this.lblPrompt = new System.Windows.Forms.Label();
			this.tbxServerName = new System.Windows.Forms.TextBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnHelp = new System.Windows.Forms.Button();
			this.helpProvider = new Sage.UI.Help.HelpProvider(this.components);
			this.SuspendLayout();
			// 
			// lblPrompt
			// 
			resources.ApplyResources(this.lblPrompt, "lblPrompt");
			this.helpProvider.SetHelpFile(this.lblPrompt, null);
			this.helpProvider.SetHelpPage(this.lblPrompt, null);
			this.lblPrompt.Name = "lblPrompt";
			// 
			// tbxServerName
			// 
			this.tbxServerName.AcceptsReturn = true;
			resources.ApplyResources(this.tbxServerName, "tbxServerName");
			this.helpProvider.SetHelpFile(this.tbxServerName, null);
			this.helpProvider.SetHelpPage(this.tbxServerName, null);
			this.tbxServerName.Name = "tbxServerName";
			this.tbxServerName.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnServerName_KeyUp);
			this.tbxServerName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnServerName_KeyPress);
			// 
			// btnBrowse
			// 
			resources.ApplyResources(this.btnBrowse, "btnBrowse");
			this.btnBrowse.BackColor = System.Drawing.SystemColors.Control;
			this.helpProvider.SetHelpFile(this.btnBrowse, null);
			this.helpProvider.SetHelpPage(this.btnBrowse, null);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.UseVisualStyleBackColor = false;
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.BackColor = System.Drawing.SystemColors.Control;
			this.helpProvider.SetHelpFile(this.btnOK, null);
			this.helpProvider.SetHelpPage(this.btnOK, null);
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = false;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.BackColor = System.Drawing.SystemColors.Control;
			this.btnCancel.CausesValidation = false;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.helpProvider.SetHelpFile(this.btnCancel, null);
			this.helpProvider.SetHelpPage(this.btnCancel, null);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = false;
			// 
			// btnHelp
			// 
			resources.ApplyResources(this.btnHelp, "btnHelp");
			this.btnHelp.BackColor = System.Drawing.SystemColors.Control;
			this.btnHelp.CausesValidation = false;
			this.helpProvider.SetHelpFile(this.btnHelp, null);
			this.helpProvider.SetHelpPage(this.btnHelp, null);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.UseVisualStyleBackColor = false;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// helpProvider
			// 
			this.helpProvider.FormHelpFile = null;
			this.helpProvider.FormHelpTopicPage = null;
			this.helpProvider.Parent = null;
			// 
			// SpecifyServerNameWinForm
			// 
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnBrowse);
			this.Controls.Add(this.tbxServerName);
			this.Controls.Add(this.lblPrompt);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SpecifyServerNameWinForm";
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnServerName_KeyPress);
			this.Load += new System.EventHandler(this.SpecifyServerNameWinForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion


		#region Methods
		/// <summary>
		/// Must run before the form loads, since SpecifyServerNameWinForm_Load and PrefillDialog
		/// dereference m_formData and would throw if it were still null.
		/// </summary>
		public void SetFormData(SpecifyServerNameFormData formData)
		{
			m_formData = formData;
			this.Text = formData.WindowTitleText;
			this.lblPrompt.Text = formData.ControlPromptText;
			this.tbxServerName.Text = formData.ServerName;
			this.m_customValidateServer = formData.m_customValidateServer;
			helpProvider.FormHelpFile = formData.FormHelpFile;
			helpProvider.FormHelpTopicPage = formData.FormHelpTopicPage;

		}
		#endregion

		#region Event Handlers
		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			ServerListForm serverListForm = new ServerListForm();
			// ServerListForm leaves ServerName null when nothing was selected, so the empty check
			// keeps a blank pick from overwriting what the user typed.
			if (DialogResult.OK == serverListForm.ShowDialog() && !string.IsNullOrEmpty(serverListForm.ServerName))
			{
				this.tbxServerName.Text = serverListForm.ServerName;
				this.btnOK.Enabled = true;
				this.tbxServerName.Focus();
			}
		}
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// On failure the validators have already shown their own message, so this only puts
			// focus back in the text box.
			if (!this.ValidateServer())
			{
				this.tbxServerName.Focus();
				return;
			}
			m_formData.ServerName = this.tbxServerName.Text;
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Shows a wait cursor while checking and restores the earlier cursor afterwards. Empty
		/// text skips every check and counts as valid.
		/// </summary>
		private bool ValidateServer()
		{
			Cursor initCursor = Cursor;
			this.Cursor = Cursors.WaitCursor;
			bool valid = true;

			// Only Validate if we have a server name
			if (this.tbxServerName.Text != null && this.tbxServerName.Text.Length > 0)
			{
				if (!this.ServerExists())
				{
					valid = false;
				}

				// if there was a validate server object supplied by the calling tool, call it's validate function
				if ( valid && m_customValidateServer.Count > 0)
				{
					for(int index=0; m_customValidateServer.Count > index; index++)
					{
						IServerValidation validate = (IServerValidation)m_customValidateServer[index];
						valid = validate.Validate(tbxServerName.Text);
						if (!valid)
						{
							MessageBox.Show(this, validate.ErrorMessage, this.Text);
							break;
						}
					}
				}
			}

			Cursor = initCursor;
			return valid;
		}

		private bool ServerExists()
		{
			// Each call builds a new ServerValidation, so the check always runs against the
			// current text.
			IServerValidation validter = new ServerValidation();
			bool valid = validter.Validate(this.tbxServerName.Text);
			if (!valid)
			{
				MessageBox.Show(this, validter.ErrorMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			return valid;

		}

		private void SpecifyServerNameWinForm_Load(object sender, System.EventArgs e)
		{
			// The Help button stays visible only when the caller gave a non-empty topic page.
			if (m_formData.FormHelpTopicPage == null || m_formData.FormHelpTopicPage.Length == 0)
			{
				this.btnHelp.Visible = false;
			}
			PrefillDialog();
		}

		/// <summary>
		/// Reapplies the prompt and name only once the form is created, and enables OK when a name
		/// is present.
		/// </summary>
		private void PrefillDialog()
		{
			if (this.Created)
			{
				this.lblPrompt.Text = m_formData.ControlPromptText;
				this.tbxServerName.Text = m_formData.ServerName;
				if (this.tbxServerName.Text.Length > 0)
				{
					this.btnOK.Enabled = true;
				}
			}
		}

		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			helpProvider.ShowFormHelp();
		}

		/// <summary>
		/// Handles KeyPress for both the text box and the form. Enter with non-empty text that
		/// passes validation accepts the name just as OK does. Otherwise the key goes on as usual.
		/// </summary>
		private void OnServerName_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r' && this.tbxServerName.Text.Length > 0 && ValidateServer())
			{
				e.Handled = true; // don't want any beeps any more
				m_formData.ServerName = this.tbxServerName.Text;
				this.DialogResult = DialogResult.OK;
			}

		}

		/// <summary>
		/// Return is skipped so that pressing Enter does not re-toggle OK while the Enter path is
		/// closing the dialog. Any other key sets OK to enabled exactly when the text is non-empty.
		/// </summary>
		private void OnServerName_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyData != Keys.Return)
			{
				this.btnOK.Enabled = this.tbxServerName.Text.Length > 0 ? true : false;
			}
		}
		#endregion
	}

		#region ServerListForm class
	/// <summary>
	/// Lists the servers found on the network. Its ServerName stays null until a row is selected
	/// and the user confirms with OK, a double-click or Enter.
	/// </summary>
	internal class ServerListForm : System.Windows.Forms.Form
	{
		public ServerListForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#region Member variables
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label lblList;

		private string m_strServerName;
		/// <summary>
		/// Replaces the label text on load unless set to null.
		/// </summary>
		private string m_strPromptText = "Available servers:";
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListView lvwServers;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		#endregion

		#region Public Properties
		public string ControlPromptText
		{
			get
			{
				return m_strPromptText;
			}
			set
			{
				m_strPromptText = value;
			}
		}
		public string ServerName
		{
			get
			{
				return m_strServerName;
			}
		}
		
		#endregion

		#region Event Handlers
		/// <summary>
		/// Any exception while filling the list is shown in a message box and the dialog stays
		/// open. If servers were found, the first one is selected and focused so Enter or OK can
		/// accept it at once.
		/// </summary>
		private void ServerList_Load(object sender, System.EventArgs e)
		{
			if (m_strPromptText != null)
			{
				this.lblList.Text = m_strPromptText;
			}

			Cursor initialCursor = Cursor;
			Cursor = Cursors.WaitCursor;

			try
			{
				LoadServerList();
				if (this.lvwServers.Items.Count > 0)
				{
					this.lvwServers.Focus();
					this.lvwServers.Items[0].Selected = true;
					this.lvwServers.Items[0].Focused = true;
				}
			}
			catch (Exception excp)
			{
				MessageBox.Show(this, excp.Message, "Error");
			}
			finally
			{
				Cursor = initialCursor;
			}
		}

		private void SaveSelectedServerName()
		{
			if (lvwServers.SelectedItems.Count > 0)
			{
				m_strServerName = lvwServers.SelectedItems[0].Text;
			}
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

		#region Windows Form Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServerListForm));
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.lblList = new System.Windows.Forms.Label();
			this.lvwServers = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// btnOk
			// 
			resources.ApplyResources(this.btnOk, "btnOk");
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Name = "btnOk";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			// 
			// lblList
			// 
			resources.ApplyResources(this.lblList, "lblList");
			this.lblList.Name = "lblList";
			// 
			// lvwServers
			// 
			resources.ApplyResources(this.lvwServers, "lvwServers");
			this.lvwServers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
			this.lvwServers.HideSelection = false;
			this.lvwServers.MultiSelect = false;
			this.lvwServers.Name = "lvwServers";
			this.lvwServers.SmallImageList = this.imageList1;
			this.lvwServers.UseCompatibleStateImageBehavior = false;
			this.lvwServers.View = System.Windows.Forms.View.List;
			this.lvwServers.DoubleClick += new System.EventHandler(this.lvwServers_DoubleClick);
			this.lvwServers.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnListServers_KeyPress);
			// 
			// columnHeader1
			// 
			resources.ApplyResources(this.columnHeader1, "columnHeader1");
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "");
			// 
			// ServerListForm
			// 
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.lvwServers);
			this.Controls.Add(this.lblList);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Name = "ServerListForm";
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnListServers_KeyPress);
			this.Load += new System.EventHandler(this.ServerList_Load);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// btnOk already carries DialogResult.OK, so the form closes after this saves the
		/// selection.
		/// </summary>
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			SaveSelectedServerName();
		}

		private void LoadServerList()
		{
			this.lvwServers.Items.Clear();
			// Create an instance of network info
			INetworkInfo info = new NetworkInfo();

			// Populate the information in server collection
			IServerCollection servers = info.Servers;
			servers.Populate();

			foreach ( IServer srv in servers )
			{
				// Every entry uses image 0 from imageList1.
				this.lvwServers.Items.Add(srv.Name,0);
			}
		}

		private void lvwServers_DoubleClick(object sender, System.EventArgs e)
		{
			SaveSelectedServerName();
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Wired to both the list and the form, so Enter anywhere saves the selection and closes
		/// with OK.
		/// </summary>
		private void OnListServers_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				e.Handled = true; // don't want any beeps any more
				SaveSelectedServerName();
				DialogResult = DialogResult.OK;
			}
		}

	}	
		#endregion
}
