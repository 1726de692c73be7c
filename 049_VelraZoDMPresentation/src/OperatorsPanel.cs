/*
 * A wizard settings panel that lets an administrator choose Document Management operators through
 * a role membership dialog, and keeps a shared operator list in step with the "DM Operators" role.
 * InitReferenceCache must run first. It binds the panel to the settings' live operator list,
 * records whether Docuvault is configured, syncs the list from the role collection, and drops
 * operators whose domain and logon fail validation. Clicking the link opens the role setup dialog
 * with two private events hooked, so each add or remove can be vetoed. On OK the role cache is
 * flushed and reloaded and the list is synced again; every sync raises UpdateObjectEvent.
 */
using System;
using Sage.Diagnostics;
using System.Collections;
using System.Windows.Forms;
using Sage.Xml;
using VelraZo.DMBusiness;
using VelraZo.DMPresentation.Utils;
using VelraZo.DMPresentation.Resources;
using VelraZo.DMItems;
using VelraZo.DMItemLists;
using VelraZo.DMSecurityManager;
using System.Threading;
using Sage.Windows.Forms.ActivitySecurity;

namespace VelraZo.DMPresentation
{
	/// <summary>
	/// Summary description for OperatorsPanel.
	/// </summary>
    public class OperatorsPanel : VelraZo.DMPresentation.DMSettingsWizardPanelBase
    {
        #region Events

        /// <summary>
        /// Raised by this control to indicate an update has occurred.  This panel fires this event after the
        /// operator list has been refreshed from the DM Operators role.
        /// </summary>
        public event EventHandler<EventArgs> UpdateObjectEvent;

        /// <summary>
        /// Veto hook handed to the role setup dialog for a removal; it is subscribed only while one
        /// dialog is open, and its handler sets Cancel to block the removal.
        /// </summary>
        private event EventHandler<AddOrRemoveUserEventHandlerArgs> _removeUser;

        /// <summary>
        /// Veto hook handed to the role setup dialog for an addition; like the removal hook, it
        /// lives only for one dialog and cancels by setting Cancel.
        /// </summary>
        private event EventHandler<AddOrRemoveUserEventHandlerArgs> _addUser;

        #endregion

        #region Private members

        private Label label26;
        private Label lblHeader;
        #region UI Elements
        /// <summary>
        /// User Interface elements.
        /// </summary>
        private System.ComponentModel.Container components = null;
        #endregion

        #region Templates

        /// <summary>
        /// Operator List cache.  List of DMOperators used to persist across screen changes.<BR/>
        /// </summary>
        private OperatorList _operatorListCache = null;

        #endregion
        private LinkLabel lblDmUsers;
        private Label lblSTOSecurityIsDisabled;
        /// <summary>
        /// Set in InitReferenceCache; it decides whether the link handler creates the
        /// task-operators role or only looks it up.
        /// </summary>
        private bool _isDvConfigured = false;

        #endregion

        #region Contructor
        /// <summary>
		/// Contructor
		/// </summary>
		public OperatorsPanel()
		{
			InitializeComponent();

            // The link is offered only when STO security is enabled and the user is both a
            // security and an application administrator. The single & evaluates all three checks.
            // The two labels share one location, so only one of them shows.
            if (SecurityManager.IsSTOSecurityEnabled() & SecurityManager.IsCurrentUserASageSecurityAdmin() & SecurityManager.IsCurrentUserASageApplicationAdmin())
            {
                lblDmUsers.Visible = true;
                lblSTOSecurityIsDisabled.Visible = false;
            }
            else
            {
                lblDmUsers.Visible = false;
                // The designer text of this label is a placeholder, so the message is loaded here.
                lblSTOSecurityIsDisabled.Text = XmlStringEscape.UnEscape(Resources.DMResources.msgSelectOperatorsSTOSecurityIsDisabled);
                lblSTOSecurityIsDisabled.Visible = true;
            }

        }

		#endregion

		#region Public Methods

		/// <summary>
		/// Initializes the Lookup objects.
		/// </summary>
		/// <param name="dm">DocumentManager to capture operator Lookup object from.</param>
		public void InitReferenceCache( DocumentManager dm)
		{
			// Throws for a null dm before any field is assigned.
			ArgumentValidator.ValidateNonNullReference((object) dm, "dm", "OperatorsPanel.InitReferenceCache");

			// Because the list is the settings' own object, removals and role syncs made by this
			// panel change the settings directly.
			_operatorListCache = dm.Settings.OperatorList; // this is an actual reference, not a copy
            _isDvConfigured = dm.Settings.ConfigurationSettings.IsDocuvaultConfigured;

            // Reuses the shared all-roles cache when it is populated; otherwise it loads the
            // system roles.
            SageRoleCollection sageRoles = SageSecurityCache._allRolesCache;
            if (sageRoles == null)
            {
                sageRoles = SageSecurityCache.GetSageRoles(true, RoleCacheType.SystemRoleCache);
            }

            // The startup sync passes no task-operators role.
            RefreshOperatorsBasedOnDmOperatorsRole(sageRoles, null);

            // remove invalid operators from Operator List (those that are not available on the network)
            this.RemoveInvalidOperators();
		}

        /// <summary>
        /// Lets the wizard move on only when at least one operator remains. It requires
        /// InitReferenceCache to have run, because the list field starts as null.
        /// </summary>
        public bool CanLeave()
        {
            return this._operatorListCache.Count > 0;
        }

		#endregion

        #region Private Methods
        #region UI Event Handlers

        private void OnVisibleChanged(object sender, EventArgs e)
        {
            if(this.Visible)
            {
                // Brings the header back to the top each time the panel becomes visible.
                this.ScrollControlIntoView(lblHeader);
            }
        }
        #endregion

        private void lblDmUsers_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

                // The administrator check is repeated when the link is clicked. The STO security
                // check is not repeated here.
                if (SecurityManager.IsCurrentUserASageApplicationAdmin() & SecurityManager.IsCurrentUserASageSecurityAdmin())
                {
                    SageRoleCollection sageRoles = SageSecurityCache._allRolesCache;
                    if (sageRoles == null)
                    {
                        sageRoles = SageSecurityCache.GetSageRoles(RoleCacheType.SystemRoleCache);
                    }

                    // Makes sure the operators role exists, creating it with this description if
                    // it is missing, so the dialog always has a role to edit.
                    SageRole sageRole = SecurityManager.GetSageRoleAndCreateIfDoesNotExist("DM Operators", true, false, "These are the DM Operators.", sageRoles, true);

					//the delayed security role wizard does not add the DM task operators even though it is set so need to create it here 
					SageRole dmTaskOps = null;
					// With Docuvault the task-operators role is created here and given its
					// default categories. Without Docuvault it is only looked up and may be null.
					if (_isDvConfigured == true)
					{
						dmTaskOps = SecurityManager.GetSageRoleAndCreateIfDoesNotExist("DM Task Operators", false, true, "By default, members of this role have access to DM tasks.", sageRoles, true);
						SecurityManager.AddActivityCategoriesToSageRole(dmTaskOps, SecurityManager.GetDefaultCategoriesForDMTaskOperatorRole(), true);
					}
					else
					{
						dmTaskOps = sageRoles.FindRoleByRoleName("DM Task Operators"); 
					}

                    // Each click subscribes one handler to each hook before passing the hooks to
                    // the dialog.
                    _removeUser += new EventHandler<AddOrRemoveUserEventHandlerArgs>(OperatorsPanel__removeUser);
                    _addUser += new EventHandler<AddOrRemoveUserEventHandlerArgs>(OperatorsPanel__addUser);
                    System.Windows.Forms.DialogResult dr = SecurityManager.LaunchSageRoleSetupDlg(this, sageRole, true, this._removeUser, this._addUser);
                    // The wait cursor is set again after the modal dialog returns, covering the
                    // refresh that follows.
                    this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                    if (dr == System.Windows.Forms.DialogResult.OK)
                    {
                        // The cache is flushed before reloading, so membership changes made in the
                        // dialog show up in the sync. Without this the cached role collection
                        // could be read instead.
                        SageSecurityCache.Flush();
                        sageRoles = SageSecurityCache.GetSageRoles(RoleCacheType.SystemRoleCache);
						// dmTaskOps may be null when Docuvault is not configured.
						RefreshOperatorsBasedOnDmOperatorsRole(sageRoles, dmTaskOps);
                    }
                }
                else
                {
                    this.DisplayMessageForUserCredentialCheck();
                }
            }
            finally
            {
                // The handlers are unsubscribed in finally. Otherwise a second click would attach
                // a second copy of each, and every add or remove would show its warning twice.
                if (this._removeUser != null)
                    this._removeUser -= new EventHandler<AddOrRemoveUserEventHandlerArgs>(OperatorsPanel__removeUser);

                if (this._addUser != null)
                    this._addUser -= new EventHandler<AddOrRemoveUserEventHandlerArgs>(OperatorsPanel__addUser);

                // The cursor is restored even when an exception escapes.
                this.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Flushes the cache so the newly chosen user is read fresh. A found user without a Windows
        /// logon id is refused with a warning. A user that cannot be found is let through.
        /// </summary>
        private void OperatorsPanel__addUser(object sender, AddOrRemoveUserEventHandlerArgs e)
        {
            SageSecurityCache.Flush();
            SageUser sageUser = SageSecurityCache.GetSageUser(e.UserId.ToString());
            if ((sageUser != (SageUser)null) && (String.IsNullOrEmpty(sageUser.WindowsLogonId))) 
            {
                string message = String.Format(Thread.CurrentThread.CurrentCulture, Resources.DMResources.msgWarningCannotAddUserNoWindowsCreds, sageUser.SageUserName);
                Utils.CommonUIFunctions.DMMessageBox(this, message, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The restriction applies only when the current operator is a power operator who is not
        /// privileged. In that case removing a privileged operator is cancelled; every other
        /// removal goes ahead.
        /// </summary>
        private void OperatorsPanel__removeUser(object sender, AddOrRemoveUserEventHandlerArgs e)
        {
            //The Cast to right now becomes appropriate because we are filtering the list that we show for remove operators
            //For example, a public operator is trying to remove privileged operators.
            if (this._operatorListCache != null && this._operatorListCache.CurrentUser != (DMOperator)null && 
                this._operatorListCache.CurrentUser.IsPowerOp == true && this._operatorListCache.CurrentUser.IsPrivileged == false)
            {
                DMOperator opToRemove = this._operatorListCache[e.UserId.ToString()];
                if (opToRemove != (DMOperator)null && opToRemove.IsPrivileged == true)
                {
                    Utils.CommonUIFunctions.DMMessageBox(this, Resources.DMResources.msgPowerOpsCannotRemovePrivOps, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    e.Cancel = true;  
                }
            }
        }


        /// <summary>
        /// Appends each operator name on its own line after the heading. For example, operators A
        /// and B give "heading\nA\nB". An empty list shows no message at all.
        /// </summary>
        private void DisplayMessageForRemovedUsers(ArrayList opsToRemove, string msgToDisplay)
        {
            if (opsToRemove.Count > 0)
            {
                string opsToRemoveMessage = msgToDisplay;
                foreach (DMOperator op in opsToRemove)
                {
                    opsToRemoveMessage = String.Format(Thread.CurrentThread.CurrentCulture, "{0}\n{1}", opsToRemoveMessage, op.Name);
                }
                VelraZo.DMPresentation.Utils.CommonUIFunctions.DMMessageBox(this, opsToRemoveMessage, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        private void DisplayMessageForUserCredentialCheck()
        {
            // This text is fixed here rather than loaded from resources like the other messages.
            Utils.CommonUIFunctions.DMMessageBox(this, "You must be a member of the Sage Solvinor Office Security Administrator role and  Application Administrator role before you can select Document Management operators", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            return;
        }

        private void RemoveUsersFromCache(ArrayList opsToRemove)
        {
            foreach (DMOperator op in opsToRemove)
            {
                // Removal is keyed by SageUserId, not by name.
                this._operatorListCache.Remove(op.SageUserId);
            }
        }

        /// <summary>
        /// Failing operators are collected first and removed afterwards, so the list is not changed
        /// while it is being enumerated. The user sees the names before they are dropped.
        /// </summary>
        private void RemoveInvalidOperators()
        {
            ArrayList opsWithInvalidDomains = new ArrayList();
            UserValidation userValidation = new UserValidation();

            foreach (DMOperator op in this._operatorListCache)
            {
                if (!userValidation.Validate(op.Domain, op.LogonId))
                    opsWithInvalidDomains.Add(op);
            }

            DisplayMessageForRemovedUsers(opsWithInvalidDomains, Resources.DMResources.msgOperatorsToRemove);

            RemoveUsersFromCache(opsWithInvalidDomains);
        }

        private void FireOnUpdate()
        {
            // Raised only when there are subscribers.
            if (this.UpdateObjectEvent != null)
            {
                this.UpdateObjectEvent(this, new EventArgs());
            }
        }

        /// <summary>
        /// When the "DM Operators" role is missing, the list is left untouched, but the update
        /// event still fires and the panel still repaints.
        /// </summary>
        private void RefreshOperatorsBasedOnDmOperatorsRole(SageRoleCollection allSageRoles, SageRole dmTaskOps)
        {
            SageRole sageRole = allSageRoles.FindRoleByRoleName("DM Operators");
            if (sageRole != null)
            {
                DmSecurityHelper.UpdateDmOperatorsBasedOnDmUsersSageRole(this._operatorListCache, sageRole, dmTaskOps); /* dmTaskOps can be null as that is okay when Dv is not configured */
            }

            FireOnUpdate();
            this.Refresh();
        }

        #region Component Designer generated code
        /// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The container's components are released only on an explicit dispose, not from a
			// finalizer.
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OperatorsPanel));
            this.label26 = new System.Windows.Forms.Label();
            this.lblHeader = new System.Windows.Forms.Label();
            this.lblDmUsers = new System.Windows.Forms.LinkLabel();
            this.lblSTOSecurityIsDisabled = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label26
            // 
            this.label26.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label26.Location = new System.Drawing.Point(31, 40);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(368, 24);
            this.label26.TabIndex = 4;
            this.label26.Text = "Select Document Management operators.";
            // 
            // lblHeader
            // 
            this.lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblHeader.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblHeader.Location = new System.Drawing.Point(0, 0);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(664, 40);
            this.lblHeader.TabIndex = 3;
            this.lblHeader.Text = "        Operators";
            this.lblHeader.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // lblDmUsers
            // 
            this.lblDmUsers.AutoSize = true;
            this.lblDmUsers.LinkArea = new System.Windows.Forms.LinkArea(6, 16);
            this.lblDmUsers.Location = new System.Drawing.Point(30, 80);
            this.lblDmUsers.Name = "lblDmUsers";
            this.lblDmUsers.Size = new System.Drawing.Size(669, 43);
            this.lblDmUsers.TabIndex = 6;
            this.lblDmUsers.TabStop = true;
            this.lblDmUsers.Text = resources.GetString("lblDmUsers.Text");
            this.lblDmUsers.UseCompatibleTextRendering = true;
            this.lblDmUsers.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblDmUsers_LinkClicked);
            // 
            // lblSTOSecurityIsDisabled
            // 
            this.lblSTOSecurityIsDisabled.AutoSize = true;
            this.lblSTOSecurityIsDisabled.Location = new System.Drawing.Point(30, 80);
            this.lblSTOSecurityIsDisabled.Name = "lblSTOSecurityIsDisabled";
            this.lblSTOSecurityIsDisabled.Size = new System.Drawing.Size(117, 13);
            this.lblSTOSecurityIsDisabled.TabIndex = 7;
            this.lblSTOSecurityIsDisabled.Text = "xxxLoadFromResource";
            // 
            // OperatorsPanel
            // 
            this.Controls.Add(this.lblSTOSecurityIsDisabled);
            this.Controls.Add(this.lblDmUsers);
            this.Controls.Add(this.label26);
            this.Controls.Add(this.lblHeader);
            this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "OperatorsPanel";
            this.Size = new System.Drawing.Size(664, 432);
            this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

		#endregion
	}
}
