/*
 * Edits the operator groups held in a DocumentManager's settings. A combo box picks a group, an
 * add/remove control shows its members against all operators, and a text box holds its
 * notification e-mail. InitOperatorGroupCache must run first to attach the group and operator
 * lists; until then most handlers return early. Each selection loads the chosen group and records
 * its name. Later saves (leaving the e-mail box, hiding the panel, or the add/remove control's
 * update event) write back into the group with that name.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using Sage.Diagnostics;
using VelraZo.DMPresentation.Resources;
using VelraZo.DMBusiness;
using VelraZo.DMItems;
using VelraZo.DMItemLists;
using VelraZo.DMSecurityManager;
using VelraZo.DMPresentation.Utils;
using Sage.Windows.Forms.Controls;
using Sage.UI.Help;

using System.Globalization;
using System.Threading;

namespace VelraZo.DMPresentation
{
	/// <summary>
	/// Summary description for OperatorGroupsPanel.
	/// </summary>
	public class OperatorGroupsPanel : DMSettingsWizardPanelBase
	{
		private AddRemoveControl	AddRemoveOperGroups;
		private System.Windows.Forms.Button	btnNewGrp;
		private System.Windows.Forms.Button	btnDeleteGrp;
		private System.Windows.Forms.ComboBox	cmbOperGroups;
		private System.Windows.Forms.ContextMenu cmOperGroup;
		private System.Windows.Forms.MenuItem	mnuNewGrp;
		private System.Windows.Forms.MenuItem	mnuDeleteGrp;
		private System.Windows.Forms.Label		label28;
		private System.Windows.Forms.Label		label2;
		private System.Windows.Forms.TextBox	txtEmail;
		/// <summary>
		/// Operators from the settings. They supply the full id list for the add/remove control,
		/// the names checked by GroupNameAlreadyExist and the membership test in
		/// RefreshGroupOperators.
		/// </summary>
		private VelraZo.DMItemLists.OperatorList		_lstOperatorsCache = null;
		/// <summary>
		/// Groups from the settings, looked up by name with the combo text; null until
		/// InitOperatorGroupCache, which makes most handlers return early.
		/// </summary>
		private VelraZo.DMItemLists.OperatorGroupList	_lstGrpOperatorsCache = null;
		private System.Windows.Forms.Label		lblNotification;
		/// <summary>
		/// Loaded once in the constructor; RemoveInvalidOperators looks members up here by
		/// SageUserId.
		/// </summary>
		private VelraZo.DMSecurityManager.SageUserCollection _allSageUsers = null;
		/// <summary>
		/// Name of the group currently shown; every save looks the group up with it, so it must
		/// follow the combo selection.
		/// </summary>
		private string _sLastDisplayedGroup;
		private Sage.UI.Help.HelpProvider _helpProvider = null;
		private Label lblHeader;

		private System.ComponentModel.Container components = null;
		#region Init
		#region constructor and destructor
		public OperatorGroupsPanel() : base()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            // Initialize context help.
            this.InitializeContextHelp();

			_allSageUsers = SageSecurityCache.GetAllSageUsers(true);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.btnNewGrp = new System.Windows.Forms.Button();
            this.cmbOperGroups = new System.Windows.Forms.ComboBox();
            this.label28 = new System.Windows.Forms.Label();
            this.lblHeader = new System.Windows.Forms.Label();
            this.AddRemoveOperGroups = new VelraZo.DMPresentation.AddRemoveControl();
            this.lblNotification = new System.Windows.Forms.Label();
            this.txtEmail = new System.Windows.Forms.TextBox();
            this.btnDeleteGrp = new System.Windows.Forms.Button();
            this.cmOperGroup = new System.Windows.Forms.ContextMenu();
            this.mnuNewGrp = new System.Windows.Forms.MenuItem();
            this.mnuDeleteGrp = new System.Windows.Forms.MenuItem();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnNewGrp
            // 
            this.btnNewGrp.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnNewGrp.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnNewGrp.Location = new System.Drawing.Point(258, 133);
            this.btnNewGrp.Name = "btnNewGrp";
            this.btnNewGrp.Size = new System.Drawing.Size(88, 23);
            this.btnNewGrp.TabIndex = 2;
            this.btnNewGrp.Text = DMResources.cmdOpGroupNew;
            this.btnNewGrp.Click += new System.EventHandler(this.OnClick_btnNewGrp);
            // 
            // cmbOperGroups
            // 
            this.cmbOperGroups.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOperGroups.Location = new System.Drawing.Point(31, 134);
            this.cmbOperGroups.MaxLength = 20;
            this.cmbOperGroups.Name = "cmbOperGroups";
            this.cmbOperGroups.Size = new System.Drawing.Size(216, 21);
            this.cmbOperGroups.Sorted = true;
            this.cmbOperGroups.TabIndex = 1;
            this.cmbOperGroups.TextChanged += new System.EventHandler(this.OnChangeCommitted_cmbOperGroups);
            this.cmbOperGroups.SelectedValueChanged += new System.EventHandler(this.OnChangeCommitted_cmbOperGroups);
            this.cmbOperGroups.SelectionChangeCommitted += new System.EventHandler(this.OnChangeCommitted_cmbOperGroups);
            // 
            // label28
            // 
            this.label28.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label28.Location = new System.Drawing.Point(31, 40);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(488, 32);
            this.label28.TabIndex = 7;
            this.label28.Text = DMResources.lblOpGroupInstructions;
            // 
            // lblHeader
            // 
            this.lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblHeader.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(722, 40);
            this.lblHeader.TabIndex = 5;
            this.lblHeader.Text = DMResources.lblOpGroupsHeader;
            this.lblHeader.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // AddRemoveOperGroups
            // 
            this.AddRemoveOperGroups.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
            this.AddRemoveOperGroups.AutoScroll = true;
            this.AddRemoveOperGroups.AutoScrollMinSize = new System.Drawing.Size(450, 170);
            this.AddRemoveOperGroups.AvailableListLabel = "D&ocument Management operators:";
            this.AddRemoveOperGroups.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AddRemoveOperGroups.Location = new System.Drawing.Point(31, 170);
            this.AddRemoveOperGroups.MaxSelectedItems = 0;
            this.AddRemoveOperGroups.Name = "AddRemoveOperGroups";
            this.AddRemoveOperGroups.SelectedListLabel = "";
            this.AddRemoveOperGroups.Size = new System.Drawing.Size(661, 199);
            this.AddRemoveOperGroups.TabIndex = 4;
            this.AddRemoveOperGroups.UpdateObjectsEvent += new System.EventHandler<System.EventArgs>(this.OnUpdate_OperGrps);
            this.AddRemoveOperGroups.AvailableList.MultiSelect = true;
            this.AddRemoveOperGroups.SelectedList.MultiSelect = true;
            // 
            // lblNotification
            // 
            this.lblNotification.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.lblNotification.Location = new System.Drawing.Point(306, 391);
            this.lblNotification.Name = "lblNotification";
            this.lblNotification.Size = new System.Drawing.Size(99, 16);
            this.lblNotification.TabIndex = 11;
            this.lblNotification.Text = DMResources.lblOpGroupsEmail;
            // 
            // txtEmail
            // 
            this.txtEmail.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.txtEmail.CharacterCasing = System.Windows.Forms.CharacterCasing.Lower;
            this.txtEmail.Location = new System.Drawing.Point(409, 387);
            this.txtEmail.MaxLength = 50;
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.Size = new System.Drawing.Size(238, 20);
            this.txtEmail.TabIndex = 5;
            this.txtEmail.Text = DMResources.msgEmpty;
            this.txtEmail.Leave += new System.EventHandler(this.OnLeave_txtEmail);
            // 
            // btnDeleteGrp
            // 
            this.btnDeleteGrp.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnDeleteGrp.Location = new System.Drawing.Point(357, 133);
            this.btnDeleteGrp.Name = "btnDeleteGrp";
            this.btnDeleteGrp.Size = new System.Drawing.Size(88, 23);
            this.btnDeleteGrp.TabIndex = 3;
            this.btnDeleteGrp.Text = DMResources.cmdOpGroupDelete;
            this.btnDeleteGrp.Click += new System.EventHandler(this.OnClick_btnDeleteGroup);
            // 
            // cmOperGroup
            // 
            this.cmOperGroup.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuNewGrp,
            this.mnuDeleteGrp});
            // 
            // mnuNewGrp
            // 
            this.mnuNewGrp.Index = 0;
            this.mnuNewGrp.Text = DMResources.mnuOpGroupNew;
            this.mnuNewGrp.Click += new System.EventHandler(this.OnClick_btnNewGrp);
            // 
            // mnuDeleteGrp
            // 
            this.mnuDeleteGrp.Index = 1;
            this.mnuDeleteGrp.Text = DMResources.mnuOpGroupDelete;
            this.mnuDeleteGrp.Click += new System.EventHandler(this.OnClick_btnDeleteGroup);
            // 
            // label2
            // 
            this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label2.Location = new System.Drawing.Point(31, 85);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(496, 32);
            this.label2.TabIndex = 13;
            this.label2.Text = DMResources.lblOpGroupDesc;
            // 
            // OperatorGroupsPanel
            // 
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(550, 450);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnDeleteGrp);
            this.Controls.Add(this.txtEmail);
            this.Controls.Add(this.lblNotification);
            this.Controls.Add(this.AddRemoveOperGroups);
            this.Controls.Add(this.btnNewGrp);
            this.Controls.Add(this.cmbOperGroups);
            this.Controls.Add(this.label28);
            this.Controls.Add(this.lblHeader);
            this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "OperatorGroupsPanel";
            this.Size = new System.Drawing.Size(722, 454);
            this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
            this.ResumeLayout(false);

		}
		#endregion
		#endregion

		#region Internal Methods
		/// <summary>
		/// Resets the editors to an empty state; used when the last group is deleted and nothing is
		/// left to display.
		/// </summary>
		private void InitControls()
		{
			AddRemoveOperGroups.SelectedList.Items.Clear();
			AddRemoveOperGroups.AvailableList.Items.Clear();
			AddRemoveOperGroups.SelectedListLabel = DMResources.lblOperators;
			txtEmail.Text = DMResources.msgEmpty;
		}

		/// <summary>
		/// Checks if the passed in string already exists in a group name or
		/// operator. This was needed to insure that the group names don't conflict
		/// with existing operator names to resolve an issue with Sage Documents.
		/// </summary>
		/// <param name="sText">The group name to check</param>
		/// <param name="sMessage">The message to show to the user if the name is wrong
		/// and it already exists</param>
		/// <returns>true - group name already exists in a different category, so
		/// don't save.  false - group name doesn't exist, so fine to save.</returns>
		public bool GroupNameAlreadyExist(string sText, out string sMessage)
		{
			// Check to see if the passed in string already exists in the combo box
			for (int iIndex = 0; iIndex < cmbOperGroups.Items.Count; ++iIndex)
			{	
				// Case-insensitive under the current culture, so with a group named Sales the
				// input sales is rejected.
				if(string.Compare(cmbOperGroups.Items[iIndex].ToString(), sText, true, Thread.CurrentThread.CurrentCulture) == 0)
				{
					sMessage = DMResources.msgGroupNameInUse;
					return true;
				}
			}

			// Operator names are checked as well, so a group cannot share a name with an operator;
			// this needs InitOperatorGroupCache to have set the operator list first.
			foreach( DMOperator oper in (ListBase)_lstOperatorsCache)
			{
				if(string.Compare(oper.Name, sText, true, Thread.CurrentThread.CurrentCulture) == 0)
				{
					sMessage = DMResources.msgOperatorNameInUse;
					return true;
				}
			}

			// Group name doesn't exist, so just return false with no message
			sMessage = "";
			return false;
		}

		private bool InitGroupDropDown()
		{
			// Without a cache there is nothing to list; returning true tells OnVisibleChanged not
			// to reload members.
			if(_lstGrpOperatorsCache == null)
				return true;

			// already done
			if(cmbOperGroups.Items.Count > 0)
			{
				// Already filled on an earlier showing, so it remembers the displayed group and
				// returns false, which makes the caller reload that group's members.
				_sLastDisplayedGroup = cmbOperGroups.Text;
				return false;
			}

			// create a collection of names displayed in the combobox that gets items from
			// _settings
			foreach(OperatorGroup grp in (ListBase)_lstGrpOperatorsCache)
			{
				cmbOperGroups.Items.Add(grp.Name);
			}

			if(cmbOperGroups.Items.Count > 0)
			{
				// Selecting the first item raises the combo's change events, whose handler loads
				// that group's members and e-mail.
				cmbOperGroups.SelectedIndex = 0;
			}

			UpdateUI();

			return true;
		}

		private void LoadGroupOperators(OperatorGroup objGrpOper, IList lstOper)
		{
			if(objGrpOper == null)
				return;

			// Hands the group's members together with every operator id to the add/remove control,
			// then shows the group's e-mail.
			AddRemoveOperGroups.SetListItems(objGrpOper.Members, lstOper);
			txtEmail.Text = objGrpOper.EmailAddress;
		}

		private void AddNewGroup(string NewGroupName)
		{
			if(_lstGrpOperatorsCache == null)
				return;

			// The group goes into the cache before the combo text is set, because setting the text
			// selects the new item and the change handler looks the group up by that name.
			cmbOperGroups.Items.Add(NewGroupName);
			OperatorGroup grp = new OperatorGroup(NewGroupName);
			_lstGrpOperatorsCache.Add(grp);
			cmbOperGroups.Text = NewGroupName; 
			UpdateUI();

			AddRemoveOperGroups.AvailableList.Focus();
		}
		private void UpdateGroupOperators(OperatorGroup objGrpOper)
		{
			if(objGrpOper == null)
				return;
			ArrayList arrSelectedList = new ArrayList();
			AddRemoveOperGroups.GetUserSelectedList(arrSelectedList);
			objGrpOper.CopyMembers(arrSelectedList);
		}

		private void UpdateEmail(OperatorGroup objGrpOper)
		{
			if(objGrpOper == null)
				return;
			
			objGrpOper.EmailAddress = txtEmail.Text;
		}

		private void UpdateUI()
		{
			// Delete stays disabled while no group name is shown, and the combo is disabled when
			// it has no items.
			btnDeleteGrp.Enabled = mnuDeleteGrp.Enabled = cmbOperGroups.Text.Length > 0;
			cmbOperGroups.Enabled = cmbOperGroups.Items.Count > 0;
		}
		#region Help
		/// <summary>
		/// Maps the panel and each editor to a page in the context help file; the add/remove
		/// control's two lists get their pages through its own properties.
		/// </summary>
		private void InitializeContextHelp()
		{
			// Initialize HelpProvider.
			_helpProvider = new Sage.UI.Help.HelpProvider();
			_helpProvider.FormHelpFile = "tsPath://Help/DMContext.chm"; // for F1 search
			_helpProvider.Parent = FindForm();
	
			// Set help for this UserControl.
			_helpProvider.SetHelpFile(this, null);
			_helpProvider.SetHelpPage(this, "");
			// Add specific help for constituent controls here.

			_helpProvider.SetHelpFile(txtEmail, null);
			_helpProvider.SetHelpPage(txtEmail, "SettingsGroups_NotificationE-mailTextBox.htm");
			_helpProvider.SetHelpFile(lblNotification, null);
			_helpProvider.SetHelpPage(lblNotification, "SettingsGroups_NotificationE-mailTextBox.htm");
			
			_helpProvider.SetHelpFile(cmbOperGroups, null);
			_helpProvider.SetHelpPage(cmbOperGroups, "SettingsGroups_GroupDropDownBox.htm");
			
			_helpProvider.SetHelpFile(btnNewGrp, null);
			_helpProvider.SetHelpPage(btnNewGrp, "SettingsGroups_NewGroupButton.htm");
			
			_helpProvider.SetHelpFile(btnDeleteGrp, null);
			_helpProvider.SetHelpPage(btnDeleteGrp, "SettingsGroups_DeleteGroupButton.htm");

			AddRemoveOperGroups.AvailableListContextHelp = "SettingsGroups_DocumentManagementOperatorsBox.htm";
			AddRemoveOperGroups.SelectedListContextHelp = "SettingsGroups_SelectedGroupOperatorsListBox.htm";
		}
		#endregion
		#region Operator Removal
		/// <summary>
		/// Remove Operator who does not have a valid login.
		/// </summary>
		private void RemoveInvalidOperators()
		{
            // Iterate through all of the groups.
            UserValidation validate = new UserValidation();
			// Each group keeps only members whose Sage user exists with a Windows logon and
			// domain, whose own logon is set, and whose domain and logon pass UserValidation.
			foreach( OperatorGroup group in (ListBase)_lstGrpOperatorsCache)
			{
				ArrayList arrayList = new ArrayList();
				foreach(DMOperator membership in group.Members)
				{
					// Get Sage User from local cached list
					SageUser tempSageUser = _allSageUsers[membership.SageUserId];

					if (tempSageUser != null
						&& !String.IsNullOrEmpty(tempSageUser.WindowsLogonId)
						&& !String.IsNullOrEmpty(tempSageUser.Domain)
						&& !String.IsNullOrEmpty(membership.LogonId)
						&& validate.Validate(membership.Domain, membership.LogonId))
					{
						arrayList.Add(membership);
					}
				}
				// Kept members are gathered in a separate list and swapped in afterwards, so
				// Members is not altered while it is being enumerated.
				group.ClearMembers();
				group.CopyMembers(arrayList);
			}
		}
		#endregion
		#endregion

		#region External Methods
		/// <summary>
		/// load operator group combo box
		/// </summary>
		public void InitOperatorGroupCache( DocumentManager dm )
		{
			ArgumentValidator.ValidateNonNullReference(
				dm, "dm", "OperatorGroupsPanel.InitOperatorGroupCache");
			
			_lstGrpOperatorsCache = dm.Settings.OperatorGroupList;
			_lstOperatorsCache = dm.Settings.OperatorList;
			RemoveInvalidOperators();
		}

		public void RefreshGroupOperators()
		{
			if( _lstGrpOperatorsCache == null || _lstOperatorsCache == null )
				return;

			foreach( OperatorGroup grp in (ListBase)_lstGrpOperatorsCache)
			{
				ArrayList lstDelete = new ArrayList();
				foreach( DMOperator oper in grp.Members)
				{
					// Members whose SageUserId is no longer in the operator list are collected
					// first and removed after the scan, so the member collection is not changed
					// mid-enumeration.
					if( !_lstOperatorsCache.Contains( oper.SageUserId ) )
					{
						lstDelete.Add(oper);
					}
				}
				foreach( DMOperator opTemp in lstDelete)
				{
					grp.RemoveMember( opTemp.SageUserId );
				}
			}
		}
		#endregion

		#region Event Handlers 
		private void OnClick_btnNewGrp(object sender, System.EventArgs e)
		{
			// add ObjOperatorGroup to the cache
			NewOperatorGroupDlg dlg = new NewOperatorGroupDlg(this);
			
			if(dlg.ShowDialog(this) == DialogResult.OK)
			{
				// The dialog receives this panel; the name it returns is trimmed before it becomes
				// the group name.
				AddNewGroup(dlg.NewOperatorGroupName.Trim());	
			}
		}

		private void OnClick_btnDeleteGroup(object sender, System.EventArgs e)
		{
			CultureInfo culture = Thread.CurrentThread.CurrentCulture;
			string text = DMResources.msgWarningSureDelete;
			string message = string.Format(culture, text, cmbOperGroups.Text);
			DialogResult retval = MessageBoxHelper.Show(cmbOperGroups,
					message, DMResources.msgDmTitle, MessageBoxButtons.YesNo,
					MessageBoxIcon.Warning);
			if(DialogResult.Yes == retval)
			{	
				// The group is found by the combo text while the item is still selected, since
				// removing the selected item changes that text.
				_lstGrpOperatorsCache.InnerList.Remove( _lstGrpOperatorsCache[ cmbOperGroups.Text ]  );
				cmbOperGroups.Items.Remove(cmbOperGroups.SelectedItem); //must come after we find group
                
                // Selecting index 0 fires the change handler to load the next group; with no
                // groups left the editors are cleared and the controls disabled instead.
                if (cmbOperGroups.Items.Count > 0)
                {
                    cmbOperGroups.SelectedIndex = 0;
                }
                else
                {
                    InitControls();
                    UpdateUI();
                }
			}
		}

		private void OnChangeCommitted_cmbOperGroups(object sender, System.EventArgs e)
		{
			if(_lstGrpOperatorsCache == null || _lstOperatorsCache == null)
				return;

			// Bound to TextChanged, SelectedValueChanged and SelectionChangeCommitted, so one
			// selection can run this several times; each run just reloads the group named by the
			// combo text.
			LoadGroupOperators(_lstGrpOperatorsCache[((System.Windows.Forms.ComboBox)sender).Text], _lstOperatorsCache.OperatorIdList() );
			AddRemoveOperGroups.SelectedListLabel = cmbOperGroups.Text + DMResources.lblOperators;
			_sLastDisplayedGroup = cmbOperGroups.Text;

			UpdateUI();
		}

		private void OnLeave_txtEmail(object sender, System.EventArgs e)
		{
			// The e-mail is stored on leaving the box only if it validates; an invalid address
			// leaves the group's stored e-mail unchanged and focus returns to the box.
			if(_lstGrpOperatorsCache != null &&
				ValidateEmail() )
			{
				UpdateEmail(_lstGrpOperatorsCache[LastGroupName]);
			}
		}

		private void OnUpdate_OperGrps(object sender, System.EventArgs e)
		{
			// Every change in the add/remove control saves both the e-mail and the members of the
			// shown group, with validation.
			ValidateAndUpdate(true);
		}

		private void OnVisibleChanged(object sender, EventArgs e)
		{
			// set now because visibility change doesn't happen and AddRemove control does not know
			// its new size until the form becomes visible
			if(this.Visible)
			{
				if(_lstGrpOperatorsCache == null || _lstOperatorsCache == null)
					return;

				// On a later showing InitGroupDropDown returns false, so the last displayed group
				// is reloaded into the controls.
				if(!InitGroupDropDown())
					LoadGroupOperators(_lstGrpOperatorsCache[LastGroupName], _lstOperatorsCache.OperatorIdList() );

				this.ScrollControlIntoView(lblHeader);
			}
			else
			{
				// Hiding saves only the e-mail, and only when it validates; members are saved
				// through the add/remove control's update event.
				if(_lstGrpOperatorsCache != null && 
					ValidateEmail() )
				{
					UpdateEmail(_lstGrpOperatorsCache[LastGroupName]);
				}
			}
		}
		#endregion

		#region Propperties
		public bool ValidateEmail()
		{
			// On failure the focus returns to the e-mail box so the user can correct it.
			if(!DMPresentation.Utils.Validations.ValidateEmailString(txtEmail, txtEmail.Text))
			{
				txtEmail.Focus();
				return false;
			}
			return true;
		}

		public bool ValidateAndUpdate(bool bShowMessage)
		{
            if (_lstGrpOperatorsCache == null)
            {
                return true;
            }

            // With bShowMessage false the address is not validated at all and is written as typed.
            if (bShowMessage == true && !this.ValidateEmail())
            {
                return false;
            }

			// Both writes use LastGroupName; UpdateEmail and UpdateGroupOperators do nothing when
			// the lookup yields null.
			UpdateEmail(_lstGrpOperatorsCache[LastGroupName]);
			UpdateGroupOperators(_lstGrpOperatorsCache[LastGroupName]);
			return true;
		}

		public string LastGroupName 
		{
			get {return _sLastDisplayedGroup; }
		}
		#endregion
	}
}
