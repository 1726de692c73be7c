/*
 * Shows the secured operators and roles of a SecurityItem in a list, and the permissions of the
 * selected entry as a checked list beside it. Assigning Security fills the list, operators first
 * and then roles. Selecting an entry raises SelectedItemsChangedEvent; unless a handler cancels,
 * that entry becomes current and its permission collection is loaded into Permissions. Toggling a
 * permission raises PermissionsChangedEvent and, if it is not cancelled, saves through
 * DmSecurityHelper.UpdatePermissions for the current entry and SecurableObjectType. UpdateUI
 * rebuilds the checked list from Permissions each time, so the check marks follow the
 * PermissionItem values rather than any state of their own.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using VelraZo.DMBusiness;
using VelraZo.DMItems;
using Sage.Diagnostics;
using Sage.UI.Help;

namespace VelraZo.DMPresentation
{
	public class SecurityControl : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Handlers can set Cancel to refuse a selection; the previously current entry then stays
        /// current.
        /// </summary>
        public event EventHandler<SelectedSecurityItemsEventArgs> SelectedItemsChangedEvent;
        /// <summary>
        /// Handlers see HasPermission already set to the new value, and can set Cancel to undo it.
        /// </summary>
        public event EventHandler<OnPermCheckEventArgs> PermissionsChangedEvent;


        /// <summary>
        /// Null until Security is assigned; RefreshUserList does nothing while it is null.
        /// </summary>
        private SecurityItem _security = null;
        /// <summary>
        /// Set only when a selection is accepted; while null, permission toggles change the
        /// PermissionItem but are not saved.
        /// </summary>
        private ISecurityItem _selectedOperatorOrRole = null;
        /// <summary>
        /// Passed unchanged to DmSecurityHelper.UpdatePermissions; the control never reads it
        /// otherwise.
        /// </summary>
        private SecurableObjectType _secType;
        
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblUserList;
        private Sage.UI.Help.HelpProvider _helpProvider;
        private PermissionItemCollection _permissions = null;
        private Label lblPerms;
        private CheckedListBox chkPerms;
        private ListBox lstUsers;

        public SecurityControl()
        {
            // This call is required by the Windows Form Designer.
            this.InitializeComponent();
            this.InitializeContextHelp();
            // SetPermsVisibility enables the list again once a user or role is selected.
            this.chkPerms.Enabled = false; // must have a select, to activate
        }

        public void UpdateUI()
        {
            this.SetPermsVisibility();
            // Needs a parent; this line is reached from Load, RefreshUserList, selection changes
            // and permission saves.
            this.Parent.Invalidate();
        }

        public void RefreshUserList()
        {
            if (this._security != null)
            {
                // Clearing also drops the selection; the casts below need every secured operator
                // to be an OperatorSecurityItem and every secured role a RoleSecurityItem, or an
                // InvalidCastException is thrown.
                this.lstUsers.Items.Clear(); // removes all items

                foreach (ISecurityItem isi in this._security.SecuredOperators)
                {
                    OperatorSecurityItem osi = (OperatorSecurityItem)isi;                
                    this.lstUsers.Items.Add(osi);
                }
                foreach (ISecurityItem isi in this._security.SecuredRoles)
                {
                    RoleSecurityItem rsi = (RoleSecurityItem)isi;                    
                    this.lstUsers.Items.Add(rsi);
                }
                this.UpdateUI();
            }
        }

        public int GetSelectedIndex()
        {
            return this.lstUsers.SelectedIndex;
        }

        /// <summary>
        /// The index is passed straight to the ListBox when it has items, so -1 clears the
        /// selection and an index past the end throws.
        /// </summary>
        public void SetSelectedIndex(int idx)
        {
            if (this.lstUsers.Items.Count > 0)
            {
                this.lstUsers.SelectedIndex = idx;
            }
        }


        public SecurityItem Security
        {
            get
            {
                return this._security;
            }
            set
            {
                this._security = value;
                // Reassigning rebuilds the list at once; assigning null leaves the old entries in
                // place.
                this.RefreshUserList();
            }
        }

        public SecurableObjectType SecurableObjectType
        {
            get
            {
                return this._secType;
            }
            set
            {
                this._secType = value;
            }
        }

        
        private void SecurityControl_OnLoad(object sender, System.EventArgs e)
        {            
            this.UpdateUI();
                      
        }
        
        private void SecurityControl_OnVisibleChanged(object sender, System.EventArgs e)
        {
            // Selecting index 0 raises SelectedIndexChanged, so showing the control loads the
            // first entry's permissions without a click.
            if (this.Visible)
            {
                this.lstUsers.Focus();
                this.lstUsers.Select();
                if (this.lstUsers.Items.Count > 0)
                {
                    this.lstUsers.SelectedIndex = 0;
                }
            }           

        }

        /// <summary>
        /// ItemCheck runs before the check state changes, so e.NewValue can still be overridden
        /// here.
        /// </summary>
        private void chkPerms_OnItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Read-only permissions are drawn Indeterminate; forcing NewValue back to
            // Indeterminate makes clicks on them do nothing.
            if (e.CurrentValue == CheckState.Indeterminate)
            {
                e.NewValue = CheckState.Indeterminate;
                return;
            }
            // The toggled permission is taken from SelectedItem, not e.Index, so this relies on
            // the toggled item being the selected one.
            if (this.chkPerms.SelectedItem != null)
            {

                PermissionItem updatedPermission = this.chkPerms.SelectedItem as PermissionItem;

                // HasPermission changes before handlers run. A cancelling handler skips
                // UpdatePermissions and the previous value is put back.
                updatedPermission.HasPermission = (e.NewValue == CheckState.Checked ? true : false);

                bool processUpdate = true;
                if (this.PermissionsChangedEvent != null)
                {
                    OnPermCheckEventArgs args = new OnPermCheckEventArgs(updatedPermission, false);
                    this.PermissionsChangedEvent(this, args);
                    processUpdate = !args.Cancel;
                }
                if (!processUpdate)
                {
                    // Restores both the model value and the pending check state, so a cancelled
                    // toggle leaves no trace.
                    updatedPermission.HasPermission = (e.CurrentValue == CheckState.Checked);
                    e.NewValue = e.CurrentValue;
                }
                if (processUpdate && this._selectedOperatorOrRole != null)
                {
                    DmSecurityHelper.UpdatePermissions(this._selectedOperatorOrRole, this._secType, updatedPermission, _security);
                    // Redraws from Permissions, so the check marks are taken again from the
                    // HasPermission values.
                    this.UpdateUI();
                }

            }
        }
      
        
        private void lstUsers_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                // The finally block puts back the default cursor even if a handler throws.
                Cursor.Current = Cursors.WaitCursor;
                FireSelectedItemChangedEvent();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

        }
    

        #region UI Customization

        /// <summary>
        /// A null label text is rejected by ArgumentValidator before it reaches the Label.
        /// </summary>
        public string UserListLabel
        {
            set
            {
                ArgumentValidator.ValidateNonNullReference(value, "value", "SecurityControl.set_UserListLabel");
                this.lblUserList.Text = value;
            }
            get
            {
                return this.lblUserList.Text;
            }
        }

        //special case contextHelp strings, set in code, not Visual Studio, since the control is now a designer artifact, not free standing
        public string ContextHelpOperatorsAndRoles
        {
            // Sets the same help page on the list and its label, with the per-control help file
            // cleared.
            set
            {
                ArgumentValidator.ValidateNonNullReference(value, "value", "SecurityControl.set_ContextHelpOperatorsAndRoles");
                Sage.UI.Help.HelpProvider helpProvider = _helpProvider;
                helpProvider.SetHelpFile(this.lstUsers, null);                
                helpProvider.SetHelpPage(this.lstUsers, value);
                helpProvider.SetHelpFile(this.lblUserList, null);                
                helpProvider.SetHelpPage(this.lblUserList, value);
            }
        }

        public string ContextHelpPermissions
        {
            set
            {
                ArgumentValidator.ValidateNonNullReference(value, "value", "SecurityControl.set_ContextHelpPermissions");
                Sage.UI.Help.HelpProvider helpProvider = _helpProvider;
                helpProvider.SetHelpFile(this.chkPerms, null);
                helpProvider.SetHelpPage(this.chkPerms, value);
                helpProvider.SetHelpFile(this.chkPerms, null);
                helpProvider.SetHelpPage(this.chkPerms, value);
            }
        }

        /// <summary>
        /// Assigning null leaves the field null, so the next get returns a new, empty collection.
        /// </summary>
        public PermissionItemCollection Permissions
        {
            get 
            {
                if (_permissions == null)
                {
                    _permissions = new PermissionItemCollection();
                }
                return _permissions; 
            }
            set 
            {
                if (_permissions == null)
                {
                    _permissions = new PermissionItemCollection();
                }                
                _permissions = value; 
            }
        }
        #endregion

        /// <summary>
        /// Does nothing when the selection is cleared or is not an ISecurityItem.
        /// </summary>
        private void FireSelectedItemChangedEvent()
        {
            ISecurityItem newSelectedItem = this.lstUsers.SelectedItem as ISecurityItem;
            if (newSelectedItem != null)
            {
                bool processUpdate = true;
                if (SelectedItemsChangedEvent != null)
                {
                    SelectedSecurityItemsEventArgs args = new SelectedSecurityItemsEventArgs(this.lstUsers.SelectedItem as ISecurityItem, false);
                    SelectedItemsChangedEvent(this, args);
                    processUpdate = !args.Cancel;
                }
                // _selectedOperatorOrRole keeps the previous item when a handler
                // cancels.
                if (processUpdate )
	            {
                    this._selectedOperatorOrRole = newSelectedItem;
                    UpdatePermissionsForSelectedItem(newSelectedItem);
	            }
            }
            
        }

        private void UpdatePermissionsForSelectedItem(ISecurityItem selectedItem)
        {
            // IsRole chooses which collection is searched by SageId; if it is missing or lacks the
            // id, Permissions keeps the previous entry's collection.
            SecurityItemCollection sec = _security.GetSecurityItemCollectionForType(selectedItem.IsRole);
            if (sec != null  && sec.Contains(selectedItem.SageId)) 
            {
                Permissions = sec[selectedItem.SageId].Permissions;
            }
            
            UpdateUI();                      
            
        }

        private void InitializeContextHelp()
        {
            // Called from the constructor, before the control is placed on a form.
            _helpProvider = new Sage.UI.Help.HelpProvider();
            _helpProvider.FormHelpFile = @"tsPath://Help/DMContext.chm";            
            _helpProvider.Parent = this.FindForm();
            _helpProvider.SetHelpFile(this, null);
            _helpProvider.SetHelpPage(this, "");            
        }

        /// <summary>
        /// Skips NotSet permissions, and ReadOnly takes precedence over HasPermission when choosing
        /// the check state. The list is sized at 19 pixels per row, so 4 shown permissions give a
        /// height of 76 and none gives 0.
        /// </summary>
        private void DrawPerms()
        {
            this.chkPerms.Items.Clear();

            foreach (PermissionItem extItem in this.Permissions)
            {
                if (extItem.PermissionType != DmSecurityPermissionTypes.NotSet)
                {
                    CheckState checkState = CheckState.Unchecked;
                    if (extItem.ReadOnly)
                    {
                        checkState = CheckState.Indeterminate;
                    }
                    else if (extItem.HasPermission)
                    {
                        checkState = CheckState.Checked;
                    }
                    this.chkPerms.Items.Add(extItem, checkState);
                }
            }
            // Fit the the displayed permissions closer
            this.chkPerms.Height = 19 * this.chkPerms.Items.Count;
            // Mono's Items.Add(item, state) sets the state after the item is drawn and draws it no more
            this.chkPerms.Invalidate();
        }

        private void SetPermsVisibility()
        {
            this.DrawPerms();
            // Permissions stay uneditable until a user or role is selected.
            this.chkPerms.Enabled = lstUsers.SelectedItems.Count > 0;
        }
		#region Windows Form Designer generated code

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

		/// <summary>
		/// Hooks up ItemCheck, SelectedIndexChanged, VisibleChanged and Load, which drive all the
		/// behaviour above.
		/// </summary>
		private void InitializeComponent()
		{
            this.lblUserList = new System.Windows.Forms.Label();
            this.lblPerms = new System.Windows.Forms.Label();
            this.chkPerms = new System.Windows.Forms.CheckedListBox();
            this.lstUsers = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // lblUserList
            // 
            this.lblUserList.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblUserList.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblUserList.Location = new System.Drawing.Point(3, 3);
            this.lblUserList.Name = "lblUserList";
            this.lblUserList.Size = new System.Drawing.Size(152, 13);
            this.lblUserList.TabIndex = 0;
            this.lblUserList.Text = "Operators and Roles:";
            // 
            // lblPerms
            // 
            this.lblPerms.AutoSize = true;
            this.lblPerms.Location = new System.Drawing.Point(215, 3);
            this.lblPerms.Name = "lblPerms";
            this.lblPerms.Size = new System.Drawing.Size(66, 13);
            this.lblPerms.TabIndex = 6;
            this.lblPerms.Text = "Permissions:";
            // 
            // chkPerms
            // 
            this.chkPerms.CheckOnClick = true;
            this.chkPerms.FormattingEnabled = true;
            this.chkPerms.Location = new System.Drawing.Point(215, 19);
            this.chkPerms.Name = "chkPerms";
            this.chkPerms.Size = new System.Drawing.Size(112, 19);
            this.chkPerms.TabIndex = 7;
            this.chkPerms.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.chkPerms_OnItemCheck);
            // 
            // lstUsers
            // 
            this.lstUsers.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.lstUsers.FormattingEnabled = true;
            this.lstUsers.HorizontalScrollbar = true;
            this.lstUsers.IntegralHeight = false;
            this.lstUsers.Location = new System.Drawing.Point(3, 19);
            this.lstUsers.Name = "lstUsers";
            this.lstUsers.Size = new System.Drawing.Size(206, 238);
            this.lstUsers.TabIndex = 8;
            this.lstUsers.SelectedIndexChanged += new System.EventHandler(this.lstUsers_SelectedIndexChanged);
            // 
            // SecurityControl
            // 
            this.Controls.Add(this.lstUsers);
            this.Controls.Add(this.chkPerms);
            this.Controls.Add(this.lblPerms);
            this.Controls.Add(this.lblUserList);
            this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "SecurityControl";
            this.Size = new System.Drawing.Size(333, 257);
            this.VisibleChanged += new System.EventHandler(this.SecurityControl_OnVisibleChanged);
            this.Load += new System.EventHandler(this.SecurityControl_OnLoad);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

    }
}
