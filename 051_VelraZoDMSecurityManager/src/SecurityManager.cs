/*
 * Connects the DM assemblies to the role-based security service. It translates security change
 * events into message descriptors and decides which of those messages need a DM update. It also
 * creates, updates, deletes and populates roles and users. Every write obtains its session through
 * GetSession, which prefers the task session's MainSession and otherwise opens a system CRE
 * connection. Role-writing helpers share one sequence: optionally invoke the escalation license,
 * load the role by name into a RoleServices cache (throwing DMBaseException if it is missing),
 * change associations, call SaveRole, and expire the license in a finally block. Role payloads
 * round-trip as escaped XML: ExtractParamsForRoleMessage writes the "SageRole" key and
 * GetSageRoleFromMtdReader reads it back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Security.Cryptography;
using VelraZo.DMCommon;

namespace VelraZo.DMSecurityManager
{
    /// <summary>
    /// This class is used to feed ActivitySecurity (aka SecurityManager/UAM) specific 
    /// information to the rest of DM product assemblies.  In addition, DM (and STO in general) have 
    /// several special Sage Security roles that need to be created specifically within 
    /// DM security context.  This class does that.
    /// </summary>
    public static class SecurityManager
    {
        #region members
        /// <summary>
        /// This is the name of the SM role that must be created for DM Operators (aka 
        /// Data Migration Operators).  Note, this appears to be not used anywhere.
        /// </summary>
        public const string DmOperatorsRoleName = "DM Operators";

        /// <summary>
        /// This is the default description for the SM role that must be created for
        /// DM Operators (aka Data Migration Operators).
        /// </summary>
        public const string DmOperatorsRoleDesc = "These are the DM Operators.";

        /// <summary>
        /// This is the name of the SM role that must be created for DM Task Operators
        /// This is the new desired security standard (to rely on the default ActivityUsers in ATM).
        /// <remarks>Note: currently (at least as of July 11, 2007), we do not add Task Operators
        /// membershipinto this role in AR or AP, as we should be waiting for an automated method
        /// to subscribe new task operators (no manual process).</remarks>
        /// </summary>
        public const string DmTaskOperatorsRoleName = "DM Task Operators";

        /// <summary>
        /// This is the default description for the SM role that must be created for
        /// DM Task Operators (aka Data Migration Task Operators).
        /// </summary>
        public const string DmTaskOperatorsDesc = "By default, members of this role have access to DM tasks.";

        /// <summary>
        /// This is the name of the SM category that must be created for DM Task categories (presentations).
        /// </summary>
        public const string DmTaskCategoryName = "Document Management";

        /// <summary>
        /// This is the name of the SM category that must be created for DM AP Workbench (Common Workbench is STO term) categories (presentations).
        /// </summary>
        public const string DmAccountsPayableCategoryName = "DM Accounts Payable Payable Invoices";

        /// <summary>
        /// This is the name of the SM category that must be created for DM Scan categories (presentations).
        /// </summary>
        public const string DmScanCategoryName = "DM Scan";

        /// <summary>
        /// This is the name of the SM category that must be created for DM Inbox categories (presentations).
        /// </summary>
        public const string DmInboxCategoryName = "DM Inbox";

        /// <summary>
        /// This is the name of the SM category that must be created for DM Queries categories (presentations).
        /// </summary>
        public const string DmQueriesCategoryName = "DM Queries";

        /// <summary>
        /// License identifier handed to InvokePrivilegeEscalationLicense before, and to
        /// ExpirePrivilegeEscalationLicense after, every helper run with elevatePrivs true. The
        /// same constant is used for both calls, so the escalation that is opened is the one that
        /// gets closed.
        /// </summary>
        private const string _stoSecurityEscalationLic = @"YOUR-PRIVILEGE-ESCALATION-LICENSE-ID";

        ///<summary>The VelraZo Security admin role name.</summary>
        private const string _stoSecurityAdminRoleName = "Security Administrator";

        ///<summary>The Sage Application admin role name.</summary>
        private const string _stoAppAdminRoleName = "Application Administrator";
        #endregion members

        #region public static methods
        /// <summary>
        /// This method retrieves the Sage Security message to MessageTypeDescriptor translations,
        /// as performed within the ActivitySecurity component (material will be in the returned MTD).
        /// </summary>
        /// <param name="sageSecurityMessageId">Message id as defined in Sage.Business.Security.Security.cs.</param>
        /// <param name="msgObj">The object associated with the sageSecurityMessageId event... 
        /// This object must be reference to hash table (to accommodate retrieval of original security object).
        /// The hash table has several keys, including
        /// VbsConstants.EntityModifiedRetrievalKey = "EntityModifiedRetrievalKey";
        /// VbsConstants.EntityOriginalRetrievalKey = "EntityOriginalRetrievalKey";
        /// VbsConstants.EntityActionRetrievalKey = "EntityActionRetrievalKey";
        /// </param>
        /// <returns>MessageTypeDescriptor value, if found</returns>
        /// <exception cref="ArgumentException">Thrown if input parameters is null</exception>
        public static Sage.Messaging.MessageTypeDescriptor GetMtdForSageSecurityMsg(string sageSecurityMessageId, object msgObj)
        {
            // Both checks run before any descriptor is built, so a null or empty message ID or a
            // null msgObj throws and nothing is returned.
            Sage.Diagnostics.ArgumentValidator.ValidateNonEmptyString(sageSecurityMessageId, "sageSecurityMessageId",
                "SecurityManager.GetMtdForSageUserChanges");

            // msgObj may be any object at this point; its expected shape depends on whether the
            // message is a delete, which is tested below.
            Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(msgObj, "msgObj",
                "SecurityManager.GetMtdForSageUserChanges");

            // Default MTD... We're currently not interested in the AfterUserMessageId property of the MTD.
            Sage.Messaging.MessageTypeDescriptor mtd = new Sage.Messaging.MessageTypeDescriptor();

            // Set the target Id 
            mtd["TargetId"] = sageSecurityMessageId;

            // Normalised to a hash table keyed by the SecurityServices retrieval keys, so the
            // extract helpers can read delete and non-delete messages the same way.
            Hashtable hashSecurityObjects = null;
            // Delete messages carry the deleted entity itself rather than a hash table, so it is
            // wrapped under EntityModifiedRetrievalKey. No EntityOriginalRetrievalKey entry is
            // added, so a deleted user never produces Old* keys.
            if (DMMessageHelper.IsSecurityMessageForUserOrRoleDeleted(sageSecurityMessageId))
            {
                mtd["Deleted"] = "true";
                hashSecurityObjects = new Hashtable();
                hashSecurityObjects.Add(Sage.Business.Security.SecurityServices.EntityModifiedRetrievalKey, msgObj);
            }
            else
            {
                // Cast the msgObj to a hash table; anything else yields null and is ignored below.
                hashSecurityObjects = msgObj as Hashtable;
            }

            // A non-delete msgObj that is not a Hashtable leaves this null, and the descriptor is
            // returned with only TargetId set.
            if (hashSecurityObjects != null)
            {
                // The user test runs first and wins if an ID satisfies both helpers. An ID
                // matching neither adds nothing beyond TargetId and, for deletes, Deleted.
                if (DMMessageHelper.IsSecurityMessageForUser(sageSecurityMessageId))
                {
                    ExtractParamsForUserMessage(sageSecurityMessageId, mtd, hashSecurityObjects);
                }
                else if (DMMessageHelper.IsSecurityMessageForRole(sageSecurityMessageId))
                {
                    ExtractParamsForRoleMessage(mtd, hashSecurityObjects);
                }
            }

            // Never returns null. TargetId is always present and Deleted only for deletes. Users
            // add SageId plus New* and, for updates, Old* keys. Roles add SageId and SageRole, but
            // only when the stored entity has the expected type.
            return mtd;
        }

        /// <summary>
        /// This method analyzes the messageId and MTD message, and determines if a prerequisite specific to STO DM Security Manager is needed 
        /// to determine whether a DM update is required.
        /// </summary>
        /// <param name="messageId">Sage Security message identifier, as documented in Sage.Business.Security.Security.cs.</param>
        /// <param name="mtdReader">The generic MTD message reader.</param>
        public static bool CouldSageSecurityMsgRequireDMUpdate(string messageId, Sage.Messaging.MessageTypeDescriptorReader mtdReader)
        {
            // IDs are compared with exact, case-sensitive string equality, so any other spelling
            // or an unknown ID falls through to false.
            Sage.Diagnostics.ArgumentValidator.ValidateNonEmptyString(messageId, "messageId",
                "SecurityManager.DoesSageSecurityMsgRequireDMUpdate");

            Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(mtdReader, "mtdReader",
                "SecurityManager.DoesSageSecurityMsgRequireDMUpdate");

            // User and role deletions always require an immediate update.
            if (messageId == "SecurityUserDeleted" || messageId == "SecurityRoleDeleted")
            {
                // Deletions return true without inspecting the reader, although the reader must
                // still be non-null to pass the check above.
                return true;
            }
            else if (messageId == "SecurityUserUpdated")
            {
                // A user update only matters if the full name or user name changed.
                SageUserIdentity userIdent = new SageUserIdentity(mtdReader);
                // Only the two change flags built from the reader decide the result. An update
                // where neither flag is set returns false, and no DM update is signalled.
                return userIdent.FullNameChanged || userIdent.SageUserNameChanged;
            }
            else if (messageId == "SecurityRoleUpdated")
            {
                // Role updates are always reported, because membership changes are not compared
                // here.
                return true;
            }

            // Any message ID other than the four handled above returns false.
            return false;
        }

        /// <summary>
        /// This method deletes the given Sage Role, with it being possibly already deleted (just quietly fail).
        /// OK to call this method without a current DM session.
        /// </summary>
        /// <param name="roleName">The Sage Role name.</param>
        /// <exception cref="ArgumentNullException">Thrown if input param is null or empty string</exception>
        public static void DeleteSageRole(string roleName)
        {
            // Validation runs before the internal call, so an empty name throws without obtaining
            // a session or touching the escalation license.
            Sage.Diagnostics.ArgumentValidator.ValidateNonEmptyString(roleName, "roleName", "SecurityManager.CreateSageRole");

            // Passing false means no escalation license is invoked. Deleting a role that needs
            // admin rights must use the other overload.
            InternalDeleteSageRole(roleName, false);
        }

        /// <summary>
        /// This method deletes the given Sage Role, with it being possibly already deleted (just quietly fail).
        /// OK to call this method without a current DM session.
        /// </summary>
        /// <param name="roleName">The Sage Role name.</param>
        /// <param name="elevatePrivs">Indicates whether admin privs (escalation)
        /// are needed to perform this action (e.g. deletion of a system role).</param>
        /// <exception cref="ArgumentNullException">Thrown if input param is null or empty string</exception>
        public static void DeleteSageRole(string roleName, bool elevatePrivs)
        {
            // Same as the single-argument overload, except that the caller chooses whether the
            // delete runs under the escalation license.
            Sage.Diagnostics.ArgumentValidator.ValidateNonEmptyString(roleName, "roleName", "SecurityManager.CreateSageRole");

            InternalDeleteSageRole(roleName, elevatePrivs);
        }

        /// <summary>
        /// This method creates a Sage Role based on a SageRole structure
        /// OK to call this method without a current DM session.
        /// </summary>
        /// <param name="roleToCreate">The Sage Role to create.</param>
        /// <exception cref="ArgumentNullException">Thrown if input param is null or empty reference</exception>
        /// <returns>Created role ID</returns>
        public static string CreateSageRole(SageRole roleToCreate)
        {
            Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(roleToCreate, "roleToCreate", "SecurityManager.CreateSageRole");

            // Returns the new role's SecurityRoleId as an invariant-culture string, read after
            // SaveRole. Members of roleToCreate whose ID cannot be retrieved are left out without
            // error.
            return InternalCreateSageRole(roleToCreate, false);
        }

        /// <summary>
        /// This method creates a Sage Role based on a SageRole structure
        /// OK to call this method without a current DM session.
        /// </summary>
        /// <param name="roleToCreate">The Sage Role to create.</param>
        /// <param name="elevatePrivs">Indicates whether admin privs (escalation) are needed to perform this action (e.g. create a system role).</param>
        /// <returns>Created role ID</returns>
        /// <exception cref="ArgumentNullException">Thrown if input param is null or empty reference</exception>
        public static string CreateSageRole(SageRole roleToCreate, bool elevatePrivs)
        {
            Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(roleToCreate, "roleToCreate", "SecurityManager.CreateSageRole");

            return InternalCreateSageRole(roleToCreate, elevatePrivs);
        }

        /// <summary>
        /// This method creates a Sage User based on a SageUser structure
        /// Ok to call this method without a current DM session.
        /// </summary>
        public static string CreateSageUser(SageUser newUser)
        {
            // Only newUser itself is validated; its SageUserName, FullName and Description are
            // copied as given, including nulls.
            Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(newUser, "newUser", "SecurityManager.CreateSageUser");

            // Dont' forget:  this is the main Security people session, *not* the datamigration DMSession
            Sage.AOF.ISession session = GetSession();

            Sage.Business.Security.UserServices userServices = new Sage.Business.Security.UserServices();
            userServices.SessionInfo = session;
            // NewUser is called before any CachedUserClass field is written, so the values set
            // below land on the new user record that SaveUser later stores.
            userServices.NewUser();

            userServices.CachedUserClass.UserName = newUser.SageUserName;
            // FullName is stored as the linked Windows user. UpdateSageUser uses the same mapping,
            // so the two stay consistent.
            userServices.CachedUserClass.LinkedWindowsUser = newUser.FullName;
            userServices.CachedUserClass.Description = newUser.Description;

            // Ensure non-default UserName works!  This attempts to force account on to log in as 
            // specific user name with Windows account name.  The clear text password is random.
            byte[] passwordBytes = new byte[24];
            // Twenty-four random bytes encode to exactly 32 Base64 characters with no padding (24
            // / 3 * 4 = 32). The resulting password is never returned or stored anywhere else by
            // this method.
            RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
            rng.GetBytes(passwordBytes);
            userServices.CachedUserClass.UnhashedClearTextPassword = Convert.ToBase64String(passwordBytes);

            // Complete user creation request
            userServices.SaveUser();

            // UserId is read after SaveUser so that the ID assigned on save is returned. It uses
            // invariant-culture formatting, matching the user keys built elsewhere in this class.
            return userServices.CachedUserClass.UserId.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// This method simply determines if the given task ID is allowed for the current user,
        /// per Sage Security Manager / Activity UAM settings.  There is no requirement to 
        /// have a current DM session.
        /// SecurityManager.IsTaskAllowedForCurrentUser("STOImportSession");
        /// </summary>
        /// <param name="taskId">The task identifier to check.</param>
        /// <exception cref="ArgumentNullException">Thrown if input parameters are null or empty</exception>
        public static bool IsTaskAllowedForCurrentUser(string taskId)
        {
            // An empty task ID throws here instead of being treated as denied.
            Sage.Diagnostics.ArgumentValidator.ValidateNonEmptyString(taskId, 
                "taskId", "SecurityManager.IsTaskAllowedForCurrentUser");

            // The answer comes entirely from SecurityServices.AccessAllowed for the current user;
            // no DM session is read or created.
            bool allowed = Sage.Business.Security.SecurityServices.AccessAllowed(taskId);
            
            return allowed;
        }

        /// <summary>
        /// This method determines if the current user is both logged in to Sage AFO and
        /// is a Sage Security Admin (enhanced) (Security Admin role member).
        /// iff true, CRE session won't be created (requires slow xml service call).
        /// </summary>
        /// <returns>Returns true iff the current user is a Sage Security Admin (enhanced) (Security Admin role member)
        /// and the user is logged in to Sage AFO</returns>
        public static bool IsCurrentUserASageSecurityAdmin()
        {
            // Membership is checked by the fixed role name, so a current user who is not logged in
            // or not in that role gets false.
            return (Sage.Business.Security.SecurityServices.CurrentUserIsRoleMember(_stoSecurityAdminRoleName));
        }

        /// <summary>
        /// This method determines if the current user is both logged in to Sage AFO and
        /// is a Sage Security Admin (single tier) (Application Admin role member).
        /// iff true, CRE session won't be created (requires slow xml service call).
        /// @note For now, this method is probably unused in the DM solution.
        /// </summary>
        /// <returns>Returns true iff the current user is a Sage Security Admin (basic) (Application Admin role member)
        /// and the user is logged in to Sage AFO</returns>
        public static bool IsCurrentUserASageApplicationAdmin()
        {
            // Same check as IsCurrentUserASageSecurityAdmin, but against the application admin
            // role name instead of the security admin role name.
            return (Sage.Business.Security.SecurityServices.CurrentUserIsRoleMember(_stoAppAdminRoleName));
        }

        /// <summary>
        /// This method first attempts to return an existing task session, ensuring MainSession 
        /// is non-null, and then CRE session on failure.
        /// </summary>
        /// <returns>Returns a non-null ISession object.</returns>
        public static Sage.AOF.ISession GetSession()
        {
            // Ensure it doesnt interfere with DataMigration session
            // Note: For DM reporting code which can run outside the context of the Task Manager (SageReport.exe vs. VB6 DmReport.exe), we need to use a TaskSession
            // This design is sensitive to the order in which connections are created.
            // TaskSession needs to be tried first because if a CRE session is created first, then the next CRE.GetThisSession() calls will always
            // return a CRESession, even if a TaskSession object is explicitly constructed.

            Sage.AOF.TaskSession session = new Sage.AOF.TaskSession();
            // A TaskSession whose MainSession is null means no task context is available, so the
            // method falls back to a system CRE connection.
            if (session.MainSession != null)
            {
                return session.MainSession;
            }

            // The CRE session is connected to the system before it is returned, so callers always
            // receive a connected session. Each fallback call builds a new one.
            Sage.Data.CRE.CRESession creSession = new Sage.Data.CRE.CRESession();
            Sage.Data.CRE.ConnectionProvider.EstablishSystemConnection(creSession);

            return creSession;
        }

        /// <summary>
        /// Adds all users in the role database Role_User_Relations table, for
        /// the current role, to the given Role referenced by the role object (rs.CachedRole).
        /// </summary>
        /// <param name="rs">The initialized and authenticated Sage Role Services object.</param>
        /// <param name="sgRole">The Sage Role Domain object to populate.</param>
        /// <param name="userServices">The Sage user services object.</param>
        /// <exception cref="ArgumentNullException">Thrown if any input parameters are null.</exception>
        public static void AddMembersToRole(Sage.Business.Security.RoleServices rs, SageRole sgRole, Sage.Business.Security.UserServices userServices)
        {
            // userServices is not validated, and every member lookup below goes through it, so it
            // must already carry a session.
            Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(rs, "rs", "SecurityManager.AddMembersToRole");
            Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(sgRole, "sgRole", "SecurityManager.AddMembersToRole");

            // Clear this collection in case of multiple calls
            sgRole.Members.Clear();

            // Created only to supply ChildColumnName, the column in the membership rows that holds
            // the user ID.
            Sage.Business.Security.RoleUserRelationClass rsUserRelations = new Sage.Business.Security.RoleUserRelationClass();

            // Get the table of users... 
            // We currently don't get users from rs.CachedRoleUsers, as there doesnt appear to be an equivalent DataRow method
            // i.e. the DataRows there only contain columns for USER_NAME, and not USER_ID or FULL_NAME, which would make them easy to deal with
            System.Data.DataTable usersTable = new System.Data.DataTable();
            // Membership rows are read straight from the database by RoleId, so sgRole.RoleId must
            // already be set when this runs.
            usersTable = rs.GetUsersForRole(sgRole.RoleId);
            // UserIdentifier is given a user name rather than an ID, so each ID is first turned
            // into a name through the decoder before RetrieveCachedUser looks the user up.
            Sage.Business.Security.UserDecoder decoder = new Sage.Business.Security.UserDecoder(rs.EntityService);
            foreach (System.Data.DataRow row in usersTable.Rows)
            {
                // Iterate over each row, retrieving the USER_ID from the child column
                string userId = row[rsUserRelations.ChildColumnName()].ToString();

                // Retrieve the user object based on its Id.
                userServices.UserIdentifier = decoder.GetNameFromId(userId);
                // IDs whose user can no longer be retrieved are skipped without error.
                if (userServices.RetrieveCachedUser())
                {
                    // Passing false excludes members whose LinkedWindowsUser is null or empty, so
                    // the rebuilt member list only holds Windows-linked users.
                    AddSageUserToCollection(userServices.CachedUserClass.CachedUserClass, sgRole.Members, false);
                }
            }
        }

        /// <summary>
        /// Adds user if valid to the destination collection per optional param settings.
        /// </summary>
        /// <param name="user">The user (domain object) to try to add.</param>
        /// <param name="sageUsers">The destination collection of SageUser objects.</param>
        /// <param name="includeUsersWithoutWindowsCreds">Indicates whether to include users who don't have
        /// matching fields in the UserClass LinkedWindowsUserPart and LinkedWindowsDomainPart fields.</param>
        /// <exception cref="ArgumentNullException">Thrown if any input parameters are null.</exception>
        public static void AddSageUserToCollection(Sage.Business.Security.UserClass user, SageUserCollection sageUsers, bool includeUsersWithoutWindowsCreds)
        {
            // Both arguments must be non-null. includeUsersWithoutWindowsCreds then decides
            // whether a user with an empty LinkedWindowsUser is added at all.
            Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(user, "user", "SecurityManager.AddSageUserToCollection");
            Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(sageUsers, "sageUsers", "SecurityManager.AddSageUserToCollection");

            // Determine if we need to add this user... Users without proper creds. will not be allowed to login on most machines, and thus, weren't originally included 
            // in the members list when setting up the role membership.  We need to prefilter this or realtime DM re-login updates would inadvertently incorrectly add
            // users who didnt log in.
            if (includeUsersWithoutWindowsCreds || (!String.IsNullOrEmpty(user.LinkedWindowsUser)))
            {
                // Return true iff this is an admin user.
                bool admin = Sage.Business.CRE.AdministratorRole.UserIsAdministrator(user.UserName);

                // Use default domain, provided by retrieved user object
                string userIdKey = user.UserId.ToString(CultureInfo.InvariantCulture);
                // The admin flag above is computed per user by
                // AdministratorRole.UserIsAdministrator on the user name, so each added user costs
                // one administrator lookup. The Windows user and domain parts are passed
                // separately.
                SageUser sageUser = new SageUser(userIdKey, user.UserName, user.LinkedWindowsUserPart,
                    user.LinkedWindowsDomainPart, admin);

                // Entries are keyed by the invariant-culture user ID string, the same form used
                // for SageId in the message descriptors.
                sageUsers.Add(userIdKey, sageUser);
            }
        }

        /// <summary>
        /// Gets the SageRole object from a message MessageTypeDescriptorReader.
        /// </summary>
        /// <param name="reader">The reader object that contains the "SageRole" parameter.</param>
        /// <returns>A valid SageRole object, if a message wasn't which was not 
        /// containing "SageRole" parameter.</returns>
        /// <exception cref="ArgumentNullException">Thrown if input parameters are null.</exception>
        /// <exception cref="ArgumentException">Thrown if role...ole key wasnt' found.</exception>
        public static SageRole GetSageRoleFromMtdReader(Sage.Messaging.MessageTypeDescriptorReader reader)
        {
            // Reads the "SageRole" key written by ExtractParamsForRoleMessage. Descriptors built
            // for users, or for role messages whose entity was not a RoleClass, have no such key.
            Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(reader, "reader", "SecurityManager.GetSageRoleFromMtdReader");

            // Role message... Retrieve the SageRole structure, which was passed as a key parameter.
            string sageRoleXml = reader["SageRole"];

            // This should never happen...
            if (string.IsNullOrEmpty(sageRoleXml))
            {
                // A missing or empty key throws an ArgumentException whose resource message names
                // the "SageRole" parameter.
                string errMsg = string.Format(CultureInfo.InvariantCulture, Resources.msgInvalidInputParamX, "SageRole");
                throw new ArgumentException(errMsg);
            }

            // Undoes the XmlStringEscape.Escape applied when the key was written. Skipping this
            // step would hand escaped text to the SageRole XML constructor.
            string unescapedSageRoleXml = Sage.Xml.XmlStringEscape.UnEscape(sageRoleXml);

            // Re-create the passed SageRole object.
            SageRole selectedSageRole = new SageRole(unescapedSageRoleXml);

            return selectedSageRole;
        }

        /// <summary>
        /// This method launches the Sage Security Manager Role Setup dialog for the given Sage Role, allowing the user to 
        /// modify various settings.  Before this method can be called, you must call SageRole.SaveRole()  to make the role visible in Sage Security.
        /// </summary>
        /// <param name="parent">Owning dialog for parent modality (may be null).</param>
        /// <param name="roleToDisplay">The Sage Role to display.</param>
        /// <param name="removeUser">Event handler to process remove user actions (if subscribed) in dialog</param>
        /// <param name="addUser">Event handler to process add user actions (if subscribed) in dialog</param>
        /// <returns>System.Windows.Forms.DialogResult.  Not used in the DM solution.</returns>
        /// <exception cref="ArgumentNullException">Thrown if input param is null.</exception>
        public static System.Windows.Forms.DialogResult LaunchSageRoleSetupDlg(System.Windows.Forms.IWin32Window parent, SageRole roleToDisplay,
            EventHandler<Sage.Windows.Forms.ActivitySecurity.AddOrRemoveUserEventHandlerArgs> removeUser, EventHandler<Sage.Windows.Forms.ActivitySecurity.AddOrRemoveUserEventHandlerArgs> addUser)
        {
            // Only roleToDisplay is checked. parent and both handlers may be null and are passed
            // to the dialog unchanged.
            Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(roleToDisplay, "roleToDisplay", "SecurityManager.LaunchSageRoleSetupDlg");

            return InternalLaunchSageRoleSetupDlg(parent, roleToDisplay, false, removeUser, addUser);
        }

        /// <summary>
        /// This method launches the Sage Security Manager Role Setup dialog for the given Sage Role, allowing the user to 
        /// modify various settings.  Before this method can be called, you must call SageRole.SaveRole()  to make the role visible in Sage Security.
        /// </summary>
        /// <param name="parent">Owning dialog for parent modality (may be null).</param>
        /// <param name="roleToDisplay">The Sage Role to display.</param>
        /// <param name="elevatePrivs">Indicates whether admin privs (escalation) are needed to perform this action (working on a system role).</param>
        /// <param name="removeUser">Event handler to process remove user actions (if subscribed) in dialog</param>
        /// <param name="addUser">Event handler to process add user actions (if subscribed) in dialog</param>
        /// <returns>System.Windows.Forms.DialogResult.  Not used in the DM solution.</returns>
        /// <exception cref="ArgumentNullException">Thrown if input param is null.</exception>
        public static System.Windows.Forms.DialogResult LaunchSageRoleSetupDlg(System.Windows.Forms.IWin32Window parent, SageRole roleToDisplay, bool elevatePrivs,
            EventHandler<Sage.Windows.Forms.ActivitySecurity.AddOrRemoveUserEventHandlerArgs> removeUser, EventHandler<Sage.Windows.Forms.ActivitySecurity.AddOrRemoveUserEventHandlerArgs> addUser)
        {
            Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(roleToDisplay, "roleToDisplay", "SecurityManager.LaunchSageRoleSetupDlg");

            return InternalLaunchSageRoleSetupDlg(parent, roleToDisplay, elevatePrivs, removeUser, addUser);
        }

        /// <summary>
        /// This method gets the given Sage Role by name, and if it doesn't exist already, it creates the role locally and into 
        /// Sage Security, and assigns it to the local Sage Roles collection object and sets the reference to the newly created SageRole object.
        /// </summary>
        /// <param name="roleName">Name of the role.</param>
        /// <param name="isSystemRole">Indicates whether the created role is a system role (read only).</param>
        /// <param name="displayRole">Indicates whther the created role is displayed in Sage /STO tools (not DM, PR, or Sage specific).</param>
        /// <param name="roleDesc">The role description.</param>
        /// <param name="allSageRoles">The internal Sage Roles collection object.</param>
        /// <returns>The referencedsage role object.</returns>
        /// <exception cref="ArgumentNullException">Thrown if input parameters are null or empty.</exception>
        public static SageRole GetSageRoleAndCreateIfDoesNotExist(string roleName, bool isSystemRole, bool displayRole, string roleDesc, SageRoleCollection allSageRoles)
        {
            // Both roleName and roleDesc must be non-empty, because the description is copied onto
            // the role when it has to be created.
            Sage.Diagnostics.ArgumentValidator.ValidateNonEmptyString(roleName, "roleName", "SecurityManager.GetSageRoleAndCreateIfDoesNotExist");
            Sage.Diagnostics.ArgumentValidator.ValidateNonEmptyString(roleDesc, "roleDesc", "SecurityManager.GetSageRoleAndCreateIfDoesNotExist");
            Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(allSageRoles, "allSageRoles", "SecurityManager.GetSageRoleAndCreateIfDoesNotExist");

            // Passes elevatePrivs as false. Use the other overload when creating the role needs
            // the escalation license, such as for a system role.
            return InternalGetSageRoleAndCreateIfDoesNotExist(roleName, isSystemRole, displayRole, roleDesc, allSageRoles, false);
        }

        /// <summary>
        /// This method gets the given Sage Role by name, and if it doesn't exist already, it creates the role locally and into 
        /// Sage Security, and assigns it to the local Sage Roles collection object and sets the reference to the newly created SageRole object.
        /// </summary>
        /// <param name="roleName">Name of the role.</param>
        /// <param name="isSystemRole">Indicates whether the created role is a system role (read only).</param>
        /// <param name="displayRole">Indicates whther the created role is displayed in Sage /STO tools (not DM, PR, or Sage specific).</param>
        /// <param name="roleDesc">The role description.</param>
        /// <param name="allSageRoles">The internal Sage Roles collection object.</param>
        /// <param name="elevatePrivs">Indicates whether admin privs (escalation) are needed to perform this action (working on a system role).</param>
        /// <returns>The referencedsage role object.</returns>
        /// <exception cref="ArgumentNullException">Thrown if input parameters are null or empty.</exception>
        public static SageRole GetSageRoleAndCreateIfDoesNotExist(string roleName, bool isSystemRole, bool displayRole, string roleDesc, SageRoleCollection allSageRoles, 
            bool elevatePrivs)
        {
            Sage.Diagnostics.ArgumentValidator.ValidateNonEmptyString(roleName, "roleName", "SecurityManager.GetSageRoleAndCreateIfDoesNotExist");
            Sage.Diagnostics.ArgumentValidator.ValidateNonEmptyString(roleDesc, "roleDesc", "SecurityManager.GetSageRoleAndCreateIfDoesNotExist");
            Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(allSageRoles, "allSageRoles", "SecurityManager.GetSageRoleAndCreateIfDoesNotExist");

            return InternalGetSageRoleAndCreateIfDoesNotExist(roleName, isSystemRole, displayRole, roleDesc, allSageRoles, elevatePrivs);
        }

        /// <summary>
        /// This method updates the specific Sage Role behind the scenes in VelraZo Security (Sage Security Manager).
        /// </summary>
        /// <param name="roleToUpdate">The role object to update.</param>
        /// <exception cref="ArgumentNullException">Thrown if any input parameters are null or empty.</exception>
        public static void UpdateSageRole(SageRole roleToUpdate)
        {
            // Makes the stored role's membership match roleToUpdate.Members;
            // InternalUpdateSageRole removes stale members first, then adds missing ones.
            Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(roleToUpdate, "roleToUpdate", "SecurityManager.UpdateRole");

            InternalUpdateSageRole(roleToUpdate, false);
        }

        /// <summary>
        /// This method updates the specific Sage Role behind the scenes in VelraZo Security (Sage Security Manager).
        /// </summary>
        /// <param name="roleToUpdate">The role object to update.</param>
        /// <param name="elevatePrivs">Indicates whether admin privs (escalation) are needed to perform this action (working on a system role).</param>
        /// <exception cref="ArgumentNullException">Thrown if any input parameters are null or empty.</exception>
        public static void UpdateSageRole(SageRole roleToUpdate, bool elevatePrivs)
        {
            Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(roleToUpdate, "roleToUpdate", "SecurityManager.UpdateRole");

            InternalUpdateSageRole(roleToUpdate, elevatePrivs);
        }

         /// <summary>
        /// This method updates the specific Sage User behind the scenes in VelraZo Security (Sage Security Manager).
        /// </summary>
        /// <param name="userToUpdate">The user object (aka SageUser) to update.</param>
        /// <exception cref="ArgumentNullException">Thrown if any input parameters are null or empty.</exception>
        public static void UpdateSageUser(SageUser userToUpdate)
        {
            // Only SageUserId is used to find the record. An ID that is not found makes the call
            // return without changing anything.
            Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(userToUpdate, "userToUpdate", "SecurityManager.UpdateSageUser");

            Sage.AOF.ISession session = GetSession();

            Sage.Business.Security.UserServices userServices = new Sage.Business.Security.UserServices();
            userServices.SessionInfo = session;

            if (userServices.RetrieveUserById(userToUpdate.SageUserId))
            {
                // Only the linked Windows user is updated, taken from FullName. The stored user
                // name and description are left unchanged.
                userServices.CachedUserClass.LinkedWindowsUser = userToUpdate.FullName;

                userServices.SaveUser();
            }
        }

        /// <summary>
        /// This method adds the specified Activity Category to the given Sage Role.
        /// </summary>
        /// <param name="sgRole">Sage Role to operate on</param>
        /// <param name="taskGroupName">Activity Category name to add</param>
        /// <exception cref="ArgumentNullException">Thrown if any input parameters are null or empty.</exception>
        public static void AddActivityCategoryToSageRole(SageRole sgRole, string taskGroupName)
        {
            Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(sgRole, "sgRole", "SecurityManager.UpdateRole");

            List<string> taskGroupNames = new List<string>();
            // The single name is wrapped in a list so that all overloads share the multi-name
            // path. taskGroupName itself is not validated here.
            taskGroupNames.Add(taskGroupName);

            InternalAddActivityCategoryToSageRole(sgRole, taskGroupNames, false);
        }

        /// <summary>
        /// This method adds the specified Activity Category to the given Sage Role.
        /// </summary>
        /// <param name="sgRole">Sage Role to operate on</param>
        /// <param name="taskGroupName">Activity Category name to add</param>
        /// <param name="elevatePrivs">Indicates whether admin privs (escalation) are 
        /// needed to perform this action (working on a system role).</param>
        /// <exception cref="ArgumentNullException">Thrown if any input parameters are null or empty.</exception>
        public static void AddActivityCategoryToSageRole(SageRole sgRole, string taskGroupName, bool elevatePrivs)
        {
            Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(sgRole, "sgRole", "SecurityManager.UpdateRole");

            List<string> taskGroupNames = new List<string>();
            taskGroupNames.Add(taskGroupName);

            InternalAddActivityCategoryToSageRole(sgRole, taskGroupNames, elevatePrivs);
        }

        /// <summary>
        /// This method adds the specified Activity Category name's to the given Sage Role.
        /// </summary>
        /// <param name="sgRole">Sage Role to operate on</param>
        /// <param name="taskGroupNames">Activity Category name's to add</param>
        /// <param name="elevatePrivs">Indicates whether admin privs (escalation) are needed to perform this action (working on a system role).</param>
        /// <exception cref="ArgumentNullException">Thrown if any input parameters are null or empty.</exception>
        public static void AddActivityCategoriesToSageRole(SageRole sgRole, List<string> taskGroupNames,
            bool elevatePrivs)
        {
            // taskGroupNames is passed on as given. An empty list still loads the role but skips
            // SaveRole.
            Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(sgRole, "sgRole", "SecurityManager.UpdateRole");

            InternalAddActivityCategoryToSageRole(sgRole, taskGroupNames, elevatePrivs);
        }

        /// <summary>
        /// This method ensures that the given user is listed in the identified Sage Role or Job Function.
        /// </summary>
        /// <param name="userId">Sage User ID to ensure membership in the identified role.</param>
        /// <param name="roleName">Sage Role name to ensure membership by the given user.</param>
        /// <exception cref="ArgumentNullException">Thrown if any input parameters are null or empty.</exception>
        public static void EnsureUserIsInSageRole(string userId, string roleName)
        {
            // Only userId is validated here. An empty roleName is rejected later, inside
            // LoadSageRoleInCacheAndThrowExceptionIfNotExist, after the session is obtained.
            Sage.Diagnostics.ArgumentValidator.ValidateNonEmptyString(userId, "userId", "SecurityManager.EnsureUserIsInSageRole");

            InternalEnsureUserIsInSageRole(userId, roleName, false);
        }

        /// <summary>
        /// This method ensures that the given user is listed in the identified Sage Role or Job Function.
        /// </summary>
        /// <param name="userId">Sage User ID to ensure membership in the identified role.</param>
        /// <param name="roleName">Sage Role name to ensure membership by the given user.</param>
        /// <param name="elevatePrivs">Indicates whether admin privs (escalation) are 
        /// needed to perform this action (working on a system role).</param>
        /// <exception cref="ArgumentNullException">Thrown if any input parameters are null or empty.</exception>
        public static void EnsureUserIsInSageRole(string userId, string roleName, bool elevatePrivs)
        {
            Sage.Diagnostics.ArgumentValidator.ValidateNonEmptyString(userId, "userId", "SecurityManager.EnsureUserIsInSageRole");

            InternalEnsureUserIsInSageRole(userId, roleName, elevatePrivs);
        }

        /// <summary>
        /// This method loads the given Sage Role in to the Role Services class instance rs, and 
        /// Throws VelraZo.DMCommon.DMBaseException exception if it couldn't load a valid role.
        /// </summary>
        /// <param name="rs">The SageRoleServices object instance.</param>
        /// <param name="roleName">The Sage Role name.</param>
        /// <exception cref="ArgumentNullException">Thrown if input parameters are null or the roleName is empty.</exception>
        public static void LoadSageRoleInCacheAndThrowExceptionIfNotExist(Sage.Business.Security.RoleServices rs, string roleName)
        {
            Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(rs, "rs", "SecurityManager.LoadSageRoleInCacheAndThrowExceptionIfNotExist");
            Sage.Diagnostics.ArgumentValidator.ValidateNonEmptyString(roleName, "roleName", "SecurityManager.LoadSageRoleInCacheAndThrowExceptionIfNotExist");

            // In case of a non-valid Role, the CachedRole ClassObject below will be null
            Sage.Business.Security.RoleDecoder roleDecoder = new Sage.Business.Security.RoleDecoder(rs.EntityService);
            // The name is decoded to an ID, and the role is then loaded into rs by that ID. All
            // later CachedRole, CachedRoleUsers and relation calls on rs depend on this load.
            string roleId = roleDecoder.GetIdFromName(roleName);
            rs.GetRoleById(roleId);

            // Passing true makes the check decode the ID back to a name and ask SecurityState
            // whether that name exists. For example, "DM Task Operators" goes name to ID to name
            // before RoleExists; a missing role raises DMBaseException.
            ThrowExceptionIfCacheRoleNull(rs, roleId, true);
        }

        /// <summary>
        /// This method checks that the Sage Role with the given Id exists, and 
        /// Throws VelraZo.DMCommon.DMBaseException exception if it couldn't find a valid role.
        /// </summary>
        /// <param name="rs">The SageRoleServices object instance.</param>
        /// <param name="roleId">The Sage Role Id.</param>
        public static void LoadSageRoleInCacheAndThrowExceptionIfNotExistById(Sage.Business.Security.RoleServices rs, string roleId)
        {
            // Nothing is loaded into rs here. The method only verifies that the ID decodes to the
            // name of an existing role.
            ThrowExceptionIfCacheRoleNull(rs, roleId.ToString(CultureInfo.InvariantCulture), true);
        }

        /// <summary>
        /// This method returns whether VelraZo Security is enabled on the current system in which this logic is run.
        /// </summary>
        /// <returns>True iff VelraZo Security is enabled on the current DM Control Panel, False otherwise.</returns>
        public static bool IsSTOSecurityEnabled()
        {
            Sage.Business.Security.PasswordAuthentication authentication = new Sage.Business.Security.PasswordAuthentication();
            // Security counts as enabled exactly when password authentication is required; no DM
            // session is involved.
            return (authentication.AuthenticationRequired());
        }

        /// <summary>
        /// This method returns the default collection of categories to use in the DM Task Operators role.
        /// </summary>
        public static List<string> GetDefaultCategoriesForDMTaskOperatorRole()
        {
            // A new list is built on every call, so callers can extend it without affecting later
            // calls.
            List<string> groupNames = new List<string>();

            //DM
            groupNames.Add(SecurityManager.DmAccountsPayableCategoryName);
            groupNames.Add(SecurityManager.DmScanCategoryName);
            groupNames.Add(SecurityManager.DmInboxCategoryName);
            groupNames.Add(SecurityManager.DmQueriesCategoryName);

            // The order is Accounts Payable, Scan, Inbox, Queries; DmTaskCategoryName is not among
            // them.
            return groupNames;
        }
        #endregion public static methods

        #region private helper methods
        /// <summary>
        /// This method throws exception if the given role was not found in the RoleServices instance object
        /// </summary>
        /// <param name="rs">Valid RoleServices instance object</param>
        /// <param name="roleNameOrId">Value is Name only if bRoleId == false, else it is the Id value</param>
        /// <param name="bRoleId">True if value is a role Id</param>
        /// <exception cref="VelraZo.DMCommon.DMBaseException">Thrown if either the role ID is not found, or the role name by role ID
        /// is not found in Security tables</exception>
        private static void ThrowExceptionIfCacheRoleNull(Sage.Business.Security.RoleServices rs, string roleNameOrId, bool bRoleId)
        {
            // Only the ID path decodes. The name path checks the given string directly.
            if (bRoleId)
            {
                // Get role name for Role Id, since that is what is used everywhere else currently
                string roleName;
                Sage.Business.Security.RoleDecoder roleDecoder = new Sage.Business.Security.RoleDecoder(rs.EntityService);
                // Decoded to a name because CheckRoleExists looks roles up by name only.
                roleName = roleDecoder.GetNameFromId(roleNameOrId);

                CheckRoleExists(roleName);
            }
            else
            {
                // Role name already supplied
                CheckRoleExists(roleNameOrId);
            }
        }

    /// <summary>
    /// This method checks if the role exists, and if not, throws an exception
    /// </summary>
    /// <param name="RoleName">the role name</param>
    /// <exception cref="VelraZo.DMCommon.DMBaseException">Thrown if the role name
    /// is not found in Security tables</exception>
        private static void CheckRoleExists(string RoleName)
        {
            Sage.Business.Security.SecurityState securityState = new Sage.Business.Security.SecurityState();
            // Existence is checked by name through a fresh SecurityState, independent of whatever
            // rs has cached.
            if (!securityState.RoleExists(RoleName))
            {
                string msg = string.Format(CultureInfo.CurrentCulture, Resources.msgCouldNotLoadSageRole, RoleName);
                // The message uses the current culture, unlike the invariant-culture ID formatting
                // elsewhere, and the DMBaseException propagates to the caller.
                throw new VelraZo.DMCommon.DMBaseException(msg);
            }
        }

        /// <summary>
        /// Retrieves: 
        ///  1) the role information (localized at Sage Security Manager).
        ///  2) the role ID
        /// </summary>
        /// <param name="mtd">The outputted MTD object to populate</param>
        /// <param name="hashSecurityObjects">Parsed from original event to this method parameter</param>
        private static void ExtractParamsForRoleMessage(Sage.Messaging.MessageTypeDescriptor mtd, Hashtable hashSecurityObjects)
        {
            // For role deletes this is the wrapped msgObj. A value that is not a RoleClass leaves
            // both SageRole and SageId unset.
            Sage.Business.Security.RoleClass role = hashSecurityObjects[Sage.Business.Security.SecurityServices.EntityModifiedRetrievalKey] as Sage.Business.Security.RoleClass;

            if (role != null)
            {
                // Role message... Get XML.
                Sage.Business.Security.RoleServices rs = new Sage.Business.Security.RoleServices();
                // A session is needed here because building the member list reads role membership
                // from the database.
                Sage.AOF.ISession session = SecurityManager.GetSession();
                rs.SessionInfo = session;

                // Create the SageRole, and add the member users per the database settings
                // Note, use of this constructor ignores the Job Function (IsDisplayed()) bit on the role.
                SageRole sageRole;
                // Built from the role's invariant-culture ID and its name only; the members are
                // filled in next.
                sageRole = new SageRole(role.SecurityRoleId.ToString(CultureInfo.InvariantCulture), role.RoleName);

                Sage.Business.Security.UserServices us = new Sage.Business.Security.UserServices();
                us.SessionInfo = session;

                // Only members with a linked Windows user end up in the XML, because
                // AddMembersToRole filters with includeUsersWithoutWindowsCreds set to false.
                AddMembersToRole(rs, sageRole, us);

                // Add generated role parameter
                mtd["SageRole"] = Sage.Xml.XmlStringEscape.Escape(sageRole.ToXml());
            }

            // Also include the role ID, for cases when parameter isn't passed
            if (role != null)
            {
                // Get the Sage Role Id key and add to MTD
                string roleKey = role.SecurityRoleId.ToString(CultureInfo.InvariantCulture);
                // Uses the same SageId key name as user messages, so a reader can get the role ID
                // without parsing the SageRole XML.
                mtd["SageId"] = Sage.Xml.XmlStringEscape.Escape(roleKey);
            }
        }

        /// <summary>
        /// Retrieves the Infomation about a particular user (localized at Sage Security Manager).
        /// </summary>
        /// <param name="messageId">The Sage Security message ID (per UAM SecurityManager.cs).</param>
        /// <param name="mtd">The outputted MTD object to populate</param>
        /// <param name="hashSecurityObjects">Parsed from original event to this method parameter</param>
        private static void ExtractParamsForUserMessage(string messageId, Sage.Messaging.MessageTypeDescriptor mtd,
            Hashtable hashSecurityObjects)
        {
            // For user deletes this is the wrapped deleted entity. A value that is not a UserClass
            // skips SageId and the New* keys.
            Sage.Business.Security.UserClass user = hashSecurityObjects[Sage.Business.Security.SecurityServices.EntityModifiedRetrievalKey] as Sage.Business.Security.UserClass;

            // Include additional message information 
            if (messageId == "SecurityUserUpdated")
            {
                Sage.Business.Security.UserClass original = hashSecurityObjects[Sage.Business.Security.SecurityServices.EntityOriginalRetrievalKey] as Sage.Business.Security.UserClass;
                // Old* values come only from EntityOriginalRetrievalKey, which only non-delete
                // hash tables can carry. A missing or differently typed original simply omits
                // them.
                if (original != null)
                {
                    // Every value is escaped before it is stored, so readers must unescape it, as
                    // GetSageRoleFromMtdReader does for the role XML.
                    mtd["OldDomain"] = Sage.Xml.XmlStringEscape.Escape(original.LinkedWindowsDomainPart);
                    mtd["OldSageUserName"] = Sage.Xml.XmlStringEscape.Escape(original.UserName);
                    mtd["OldLogonId"] = Sage.Xml.XmlStringEscape.Escape(original.LinkedWindowsUserPart);
                }
            }

            if (user != null)
            {
                // Get the Sage User Id key and add to MTD
                string userKey = user.UserId.ToString(CultureInfo.InvariantCulture);
                // SageId and the New* keys mirror the Old* keys. For an update, a consumer can
                // compare OldLogonId with NewLogonId, and likewise the domain and user name pairs,
                // to see what changed.
                mtd["SageId"] = Sage.Xml.XmlStringEscape.Escape(userKey);

                mtd["NewDomain"] = Sage.Xml.XmlStringEscape.Escape(user.LinkedWindowsDomainPart);
                mtd["NewSageUserName"] = Sage.Xml.XmlStringEscape.Escape(user.UserName);
                mtd["NewLogonId"] = Sage.Xml.XmlStringEscape.Escape(user.LinkedWindowsUserPart);
            }
        }

        /// <summary>
        /// See comments of overloaded callers, without elevatePrivs.
        /// </summary>
        /// <param name="roleName">The Sage Role name.</param>
        /// <exception cref="ArgumentNullException">Thrown if input param is null or empty string</exception>
        private static void InternalDeleteSageRole(string roleName, bool elevatePrivs)
        {
            // Connect to Security
            Sage.Business.Security.RoleServices rs = new Sage.Business.Security.RoleServices();
            // The try begins before the escalation call, so the finally expires the license even
            // if invocation, session setup, the role load or DeleteRole throws.
            try
            {
                if (elevatePrivs)
                {
                    Sage.Business.Security.SecurityServices.InvokePrivilegeEscalationLicense(_stoSecurityEscalationLic);
                }

                // Here the session is fetched after escalation, whereas the create, update and
                // ensure helpers fetch it before the try.
                rs.SessionInfo = GetSession();

                // Load role
                LoadSageRoleInCacheAndThrowExceptionIfNotExist(rs, roleName);

                // Delete it
                // When we delete, we actually get back a return, but we're not wrapping this call in a try/catch as we do want/need the exception.
                rs.DeleteRole();
            }
            finally
            {
                // Runs on both success and failure. A role that is already gone raises
                // DMBaseException at the load step, and that exception still reaches the caller
                // after cleanup.
                if (elevatePrivs)
                {
                    Sage.Business.Security.SecurityServices.ExpirePrivilegeEscalationLicense(_stoSecurityEscalationLic);
                }
            }
        }

        /// <summary>
        /// See comments of overloaded callers, without elevatePrivs.
        /// </summary>
        /// <param name="roleToCreate">The Sage Role to create.</param>
        /// <param name="elevatePrivs">Indicates whether admin privs (escalation) 
        /// are needed to perform this action (create system role).</param>
        /// <returns>Created role ID</returns>
        /// <exception cref="ArgumentNullException">Thrown if any input parameters are null</exception>
        private static string InternalCreateSageRole(SageRole roleToCreate, bool elevatePrivs)
        {
            Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(roleToCreate, "roleToCreate", "SecurityManager.CreateSageRole");

            // This is the main Security people session, *not* the datamigration DMSession
            Sage.AOF.ISession session = SecurityManager.GetSession();

            Sage.Business.Security.RoleServices rs = new Sage.Business.Security.RoleServices();
            try
            {
                if (elevatePrivs)
                {
                    Sage.Business.Security.SecurityServices.InvokePrivilegeEscalationLicense(_stoSecurityEscalationLic);
                }

                rs.SessionInfo = session;
                // NewRole starts an empty cached role. The four properties copied next define it,
                // including the SystemRole and Displayed flags.
                rs.NewRole();

                rs.CachedRole.RoleName = roleToCreate.RoleName;
                rs.CachedRole.Description = roleToCreate.Description;
                rs.CachedRole.SystemRole = roleToCreate.SystemRole;
                rs.CachedRole.Displayed = roleToCreate.IsDisplayed;

                Sage.Business.Security.UserServices us = new Sage.Business.Security.UserServices();
                // A separate UserServices on the same session confirms that each member exists
                // before its association is added.
                us.SessionInfo = session;

                // Add any role users as indicated by the SageRole parameter
                string userId;
                // Members whose ID cannot be retrieved are skipped silently. For members 5 and 7
                // where 7 no longer exists, only 5 is associated.
                foreach (SageUser newUser in roleToCreate.Members)
                {
                    // We dont' need any other user identifiers, as this object is in the list of action users here.
                    userId = newUser.SageUserId;

                    // Get the user per the given identifiers, if they're present in the system
                    if (us.RetrieveUserById(userId) && us.CachedUserClass != null)
                    {
                        // Add the user association; it is committed by the save below.
                        rs.RoleUsersRelations.AddAssociationById(us.CachedUserClass.UserId);
                    }    
                }
                
                // A single SaveRole commits the role fields and every association added in the
                // loop.
                rs.SaveRole();
            }
            finally
            {
                if (elevatePrivs)
                {
                    Sage.Business.Security.SecurityServices.ExpirePrivilegeEscalationLicense(
                        _stoSecurityEscalationLic);
                }
            }

            // Read after the finally, so the ID assigned by SaveRole is returned even though the
            // escalation has already expired. If SaveRole throws, execution never reaches this
            // line.
            return rs.CachedRole.SecurityRoleId.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// This method looks up the given Sage Role locally, and creates a new Sage Role if it isn't found.
        /// </summary>
        /// <param name="roleName">Name of the role to create.</param>
        /// <param name="isSystemRole">Indicates whether the role is a system role (read only).</param>
        /// <param name="displayRole">Inidicates whether a job function in Activity Security UAM.</param>
        /// <param name="roleDesc">The role description.</param>
        /// <param name="allSageRoles">The all sage roles.</param>
        /// <param name="elevatePrivs">Indicates whether admin privs (escalation) are needed 
        /// to perform this action (create system role).</param>
        /// <returns>The found or newly created SageRole object.</returns>
        private static SageRole InternalGetSageRoleAndCreateIfDoesNotExist(string roleName, bool isSystemRole, bool displayRole, string roleDesc, SageRoleCollection allSageRoles, 
            bool elevatePrivs)
        {
            // First, find if we have it locally... 
            SageRole sgRole = allSageRoles.FindRoleByRoleName(roleName);

            // This should only occur once per upgrade, for example on a DM SetAccountsProperty first call...
            if (sgRole == null)
            {
                // This order matters... We have to create a new SageRole, and save it first in Sage Security, then 
                // we can pick it up from the local members collection/database cache...
                sgRole = new SageRole();
                // This marks the role as read-only in UAM.  
                sgRole.SystemRole = isSystemRole;
                // Name, description and both flags are set before CreateSageRole copies them into
                // the stored role. RoleId is filled only from the create's return value.
                sgRole.IsDisplayed = displayRole;
                sgRole.Description = roleDesc;
                sgRole.RoleName = roleName;

                // Initially save it in Sage Security...
                sgRole.RoleId = CreateSageRole(sgRole, elevatePrivs);
            }

            // Returns either the existing collection entry or the new object. An existing role is
            // returned as found, without comparing its description or flags with the arguments.
            return sgRole;
        }

        /// <summary>
        /// This method updates the given Sage Role based on its members contained in this passed object.  The update
        /// requests are always made through the Sage AFO mechanism.
        /// </summary>
        /// <param name="roleToUpdate">The Sage Role to update.</param>
        /// <param name="elevatePrivs">Indicates whether admin privs (escalation) are needed to perform this action (working on a system role).</param>
        /// <exception cref="DMBaseException">Thrown if the role can't be found</exception>
        private static void InternalUpdateSageRole(SageRole roleToUpdate, bool elevatePrivs)
        {
            Sage.AOF.ISession session = SecurityManager.GetSession();

            // Needs to have a write license.
            Sage.Business.Security.RoleServices rs = new Sage.Business.Security.RoleServices();
            try
            {
                if (elevatePrivs)
                {
                    Sage.Business.Security.SecurityServices.InvokePrivilegeEscalationLicense(_stoSecurityEscalationLic);
                }

                rs.SessionInfo = session;

                // Loads the stored role and its CachedRoleUsers rows. A role that does not exist
                // throws DMBaseException before any membership change.
                LoadSageRoleInCacheAndThrowExceptionIfNotExist(rs, roleToUpdate.RoleName);

                // First, we need to determine whether we need to delete any current members from the membership cache
                Sage.Business.Security.RoleUserRelationClass rsUserRelations = new Sage.Business.Security.RoleUserRelationClass();
                Sage.Business.Security.UserServices us = new Sage.Business.Security.UserServices();
                us.SessionInfo = session;

                string userId;
                // The first pass removes stale members. With stored members 1 and 2 and new
                // members 2 and 3, user 1 is removed if it can still be retrieved; a stored user
                // that no longer exists stays associated.
                foreach (System.Data.DataRow row in rs.CachedRoleUsers.Rows)
                {
                    userId = row[rsUserRelations.ChildColumnName()].ToString();
                    
                    // Iff this user exists, and is not in the new role member list, delete it from the cache.
                    if (us.RetrieveUserById(userId) && !roleToUpdate.Members.Contains(userId))
                    {
                        // Delete this association from the membership database cache... this will commit to a merge later below
                        rs.RoleUsersRelations.RemoveAssociationById(userId);
                    }
                }

                // Then, we can add or update the role with the new values
                
                string newUserId;
                // The second pass adds each new member not yet associated, so in the same example
                // only 3 is added. Unlike role creation, IDs are added without checking that the
                // user exists.
                foreach (SageUser newUser in roleToUpdate.Members)
                {
                    // We dont' need any other user identifiers, as this object is in the list of action users here.
                    newUserId = newUser.SageUserId;

                    // Add the user only if not already associated, to avoid duplicate associations.
                    if (!rs.RoleUsersRelations.AssociationExistsById(newUserId))
                    {
                        rs.RoleUsersRelations.AddAssociationById(newUserId);
                    }
                }

                // One SaveRole commits both the removals and the additions together.
                rs.SaveRole();
            }
            finally
            {
                if (elevatePrivs)
                {
                    Sage.Business.Security.SecurityServices.ExpirePrivilegeEscalationLicense(_stoSecurityEscalationLic);
                }
            }
        }

        /// <summary>
        /// This method adds an existing activity catagory to the list of catagories for the 
        /// given SageRole.
        /// </summary>
        /// <param name="sgRole">Sage Role to change</param>
        /// <param name="taskGroupNames">Activity Category name's to add</param>
        /// <param name="elevatePrivs">Indicates whether admin privs (escalation) are needed to perform this action (working on a system role).</param>
        /// <exception cref="ArgumentNullException">Thrown if any input parameters are null</exception>
        private static void InternalAddActivityCategoryToSageRole(SageRole sgRole,
            List<string> taskGroupNames, bool elevatePrivs)
        {
            Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(sgRole, "sgRole", "SecurityManager.UpdateRole");

            // This is the main Security people session, *not* the datamigration DMSession
            Sage.AOF.ISession session = SecurityManager.GetSession();

            Sage.Business.Security.RoleServices rs = new Sage.Business.Security.RoleServices();
            try
            {
                if (elevatePrivs)
                {
                    Sage.Business.Security.SecurityServices.InvokePrivilegeEscalationLicense(_stoSecurityEscalationLic);
                }

                rs.SessionInfo = session;

                // The role must exist, since the association checks below read the relations
                // loaded into rs.
                LoadSageRoleInCacheAndThrowExceptionIfNotExist(rs, sgRole.RoleName);
                
                // Set a flag to save roles only once
                bool madeChanges = false;
                // For names A and B where A is already linked, only B is added and the role is
                // saved once. An empty list, or names that are all present, skip SaveRole
                // entirely.
                foreach (string taskGroupName in taskGroupNames)
                {
                    // Associate activity catogories with this role, if the role does't alread have the catagory association.
                    if (!rs.RoleActivityCategoriesRelations.AssociationExistsByName(taskGroupName))
                    {
                        rs.RoleActivityCategoriesRelations.AddAssociationByName(taskGroupName);
                        madeChanges = true;
                    }
                }

                // Save the changes.
                if (madeChanges)
                {
                    rs.SaveRole();
                }
            }
            finally
            {
                if (elevatePrivs)
                {
                    Sage.Business.Security.SecurityServices.ExpirePrivilegeEscalationLicense(_stoSecurityEscalationLic);
                }
            }
        }

        /// <summary>
        /// See comments of overloaded callers, without elevatePrivs.
        /// </summary>
        /// <param name="userId">Sage User ID to ensure membership in the identified role.</param>
        /// <param name="roleName">Sage Role name to ensure membership by the given user.</param>
        /// <param name="elevatePrivs">Indicates whether admin privs (escalation) are needed to perform this action (working on a system role).</param>
        /// <exception cref="ArgumentNullException">Thrown if any input parameters are null or empty.</exception>
        private static void InternalEnsureUserIsInSageRole(string userId, string roleName, bool elevatePrivs)
        {
            Sage.AOF.ISession session = SecurityManager.GetSession();

            Sage.Business.Security.RoleServices rs = new Sage.Business.Security.RoleServices();
            try
            {
                if (elevatePrivs)
                {
                    Sage.Business.Security.SecurityServices.InvokePrivilegeEscalationLicense(_stoSecurityEscalationLic);
                }

                rs.SessionInfo = session;

                LoadSageRoleInCacheAndThrowExceptionIfNotExist(rs, roleName);

                // Add the user, if the user isn't already in the given role.
                Sage.Business.Security.RoleUserRelationClass rsUserRelations = new Sage.Business.Security.RoleUserRelationClass();
                // A separate relation object bound to rs.EntityService performs the check and the
                // add by role ID and user ID, rather than rs.RoleUsersRelations.
                rsUserRelations.SetEntityService(rs.EntityService);

                string validUserId = userId;
                // If the user is already associated nothing is saved, so repeating the call for
                // the same user and role makes no change.
                if (!rsUserRelations.AssociationExists(rs.CachedRole.SecurityRoleId, validUserId))
                {
                    rsUserRelations.AddAssociation(rs.CachedRole.SecurityRoleId, validUserId);
                    rs.SaveRole();
                }
            }
            finally
            {
                if (elevatePrivs)
                {
                    Sage.Business.Security.SecurityServices.ExpirePrivilegeEscalationLicense(_stoSecurityEscalationLic);
                }
            }
        }

        /// <summary>
        /// This method launches the Sage Security Manager Role Setup dialog for the given Sage Role, allowing the user to 
        /// modify various settings.  Before this method can be called, you must call SageRole.SaveRole()  to make the role visible in Sage Security.
        /// </summary>
        /// <param name="parent">Owning dialog for parent modality (may be null).</param>
        /// <param name="roleToDisplay">The Sage Role to display.</param>
        /// <param name="elevatePrivs">Indicates whether admin privs (escalation) are needed to perform this action 
        /// (working on a system role).</param>
        /// <param name="removeUser">Event handler to process remove user actions (if subscribed) in dialog</param>
        /// <param name="addUser">Event handler to process add user actions (if subscribed) in dialog</param>
        /// <returns>System.Windows.Forms.DialogResult.  Not used in the DM solution.</returns>
        private static System.Windows.Forms.DialogResult InternalLaunchSageRoleSetupDlg(System.Windows.Forms.IWin32Window parent, SageRole roleToDisplay, bool elevatePrivs,
            EventHandler<Sage.Windows.Forms.ActivitySecurity.AddOrRemoveUserEventHandlerArgs> removeUser, EventHandler<Sage.Windows.Forms.ActivitySecurity.AddOrRemoveUserEventHandlerArgs> addUser)
        {
            Sage.Business.Security.RoleServices rs = new Sage.Business.Security.RoleServices();
            // In this helper the session is fetched inside the try, after escalation.
            try
            {
                if (elevatePrivs)
                {
                    Sage.Business.Security.SecurityServices.InvokePrivilegeEscalationLicense(_stoSecurityEscalationLic);
                }

                Sage.AOF.ISession session = SecurityManager.GetSession();

                rs.SessionInfo = session;

                // The role must exist before the dialog opens. A missing role throws
                // DMBaseException and no dialog is shown.
                LoadSageRoleInCacheAndThrowExceptionIfNotExist(rs, roleToDisplay.RoleName);

                // The return sits inside the try, so the finally expires the escalation only after
                // ShowDialogWithRole returns; the escalation therefore covers everything done in
                // the dialog. The role name is passed twice, together with the resource
                // instruction text and the caller's add and remove handlers.
                return Sage.Windows.Forms.ActivitySecurity.STO.RoleSetup.ShowDialogWithRole(
                    session, 
                    parent, 
                    roleToDisplay.RoleName, 
                    "", 
                    "", 
                    Resources.msgRoleSetupDlgInstructions,
                    roleToDisplay.RoleName, 
                    true, 
                    removeUser,
                    addUser, 
                    true, 
                    true);
            }
            finally
            {
                // Runs whether the dialog returns normally or throws, so an invoked escalation is
                // always expired before control returns.
                if (elevatePrivs)
                {
                    Sage.Business.Security.SecurityServices.ExpirePrivilegeEscalationLicense(
                        _stoSecurityEscalationLic);
                }
            }
        }
        #endregion private helper methods
    }
}
