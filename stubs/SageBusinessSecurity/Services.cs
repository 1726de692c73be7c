// Stands in for the host suite's security server client (Sage.Business.Security): the user,
// role and security services, over the store file of SecurityStore.cs. The suite's
// privilege-escalation licences are not known here: every escalation is refused.
using System;
using System.ComponentModel;
using System.Data;

namespace Sage.Business.Security
{
    /// <summary>Reads, creates and saves users.</summary>
    public class UserServices
    {
        private EntityService _es;

        public Sage.AOF.ISession SessionInfo { get; set; }

        /// <summary>The user name RetrieveCachedUser looks up.</summary>
        public string UserIdentifier { get; set; }

        public UserClassObject CachedUserClass { get; private set; }

        public EntityService EntityService
        {
            get { return _es ?? (_es = new EntityService()); }
        }

        public static DataTable GetUsers(EntityService entityService)
        {
            return entityService.Copy(EntityService.Users, null);
        }

        public void NewUser()
        {
            CachedUserClass = new UserClassObject { UserId = Guid.NewGuid().ToString() };
        }

        public bool RetrieveUserById(string userId)
        {
            return Load(EntityService.FindOne(EntityService.Users, EntityService.UserId, userId));
        }

        public bool RetrieveCachedUser()
        {
            return Load(EntityService.FindOne(EntityService.Users, EntityService.UserName, UserIdentifier));
        }

        /// <summary>Writes CachedUserClass to the store; user names are unique.</summary>
        public void SaveUser()
        {
            UserClass user = CachedUserClass;
            if (user == null || string.IsNullOrEmpty(user.UserName))
            {
                throw new InvalidOperationException("A user needs a user name.");
            }
            DataRow same = EntityService.FindOne(EntityService.Users, EntityService.UserName, user.UserName);
            if (same != null && !user.UserId.Equals(same[EntityService.UserId]))
            {
                throw new InvalidOperationException("User name '" + user.UserName + "' is taken.");
            }
            DataRow row = EntityService.FindOne(EntityService.Users, EntityService.UserId, user.UserId)
                ?? EntityService[EntityService.Users].Rows.Add(user.UserId);
            row[EntityService.UserName] = user.UserName;
            row["DESCRIPTION"] = user.Description;
            row["LINKED_WINDOWS_USER"] = user.LinkedWindowsUser;
            if (user.UnhashedClearTextPassword != null)
            {
                row["PASSWORD_HASH"] = EntityService.HashPassword(user.UserId, user.UnhashedClearTextPassword);
                user.UnhashedClearTextPassword = null;
            }
            EntityService.Save();
        }

        private bool Load(DataRow row)
        {
            CachedUserClass = null;
            if (row != null)
            {
                CachedUserClass = new UserClassObject();
                CachedUserClass.LoadValues(row);
            }
            return row != null;
        }
    }

    /// <summary>Reads, creates, saves and deletes roles with their users and activity categories.</summary>
    public class RoleServices
    {
        private EntityService _es;

        public RoleServices()
        {
            RoleUsersRelations = new RoleRelations(this, EntityService.RoleUsers, EntityService.UserId);
            RoleActivityCategoriesRelations = new RoleRelations(this, EntityService.RoleCategories, EntityService.CategoryName);
        }

        public Sage.AOF.ISession SessionInfo { get; set; }

        public RoleClass CachedRole { get; private set; }

        public RoleRelations RoleUsersRelations { get; private set; }

        public RoleRelations RoleActivityCategoriesRelations { get; private set; }

        public EntityService EntityService
        {
            get { return _es ?? (_es = new EntityService()); }
        }

        /// <summary>The members of the loaded role (USER_ID, USER_NAME), as now in memory.</summary>
        public DataTable CachedRoleUsers
        {
            get { return EntityService.UsersOfRole(CachedRole == null ? null : CachedRole.SecurityRoleId); }
        }

        public void NewRole()
        {
            CachedRole = new RoleClass { SecurityRoleId = Guid.NewGuid().ToString() };
        }

        /// <summary>Loads the role into CachedRole (null when there is none).</summary>
        public bool GetRoleById(string roleId)
        {
            DataRow row = EntityService.FindOne(EntityService.Roles, EntityService.RoleId, roleId);
            CachedRole = null;
            if (row != null)
            {
                CachedRole = new RoleClass();
                CachedRole.LoadValues(row);
            }
            return row != null;
        }

        public DataTable GetRoles()
        {
            return EntityService.Copy(EntityService.Roles, null);
        }

        public DataTable GetDisplayedNonSystemRoles()
        {
            return EntityService.Copy(EntityService.Roles,
                r => "true".Equals(r["DISPLAYED"]) && !"true".Equals(r["SYSTEM_ROLE"]));
        }

        public DataTable GetUsersForRole(string roleId)
        {
            return EntityService.UsersOfRole(roleId);
        }

        /// <summary>Writes CachedRole and the relation changes to the store; role names are unique.</summary>
        public void SaveRole()
        {
            RoleClass role = CachedRole;
            if (role == null || string.IsNullOrEmpty(role.RoleName))
            {
                throw new InvalidOperationException("A role needs a role name.");
            }
            DataRow same = EntityService.FindOne(EntityService.Roles, EntityService.RoleName, role.RoleName);
            if (same != null && !role.SecurityRoleId.Equals(same[EntityService.RoleId]))
            {
                throw new InvalidOperationException("Role name '" + role.RoleName + "' is taken.");
            }
            DataRow row = EntityService.FindOne(EntityService.Roles, EntityService.RoleId, role.SecurityRoleId)
                ?? EntityService[EntityService.Roles].Rows.Add(role.SecurityRoleId);
            row[EntityService.RoleName] = role.RoleName;
            row["DESCRIPTION"] = role.Description;
            row["SYSTEM_ROLE"] = role.SystemRole ? "true" : "false";
            row["DISPLAYED"] = role.Displayed ? "true" : "false";
            EntityService.Save();
        }

        /// <summary>Deletes the loaded role with its relations.</summary>
        public void DeleteRole()
        {
            if (CachedRole == null)
            {
                throw new InvalidOperationException("No role is loaded.");
            }
            foreach (string table in new[] { EntityService.Roles, EntityService.RoleUsers, EntityService.RoleCategories })
            {
                Array.ForEach(EntityService.Find(table, EntityService.RoleId, CachedRole.SecurityRoleId), r => r.Table.Rows.Remove(r));
            }
            EntityService.Save();
            CachedRole = null;
        }
    }

    /// <summary>Access checks for the user signed in (the store user linked to the current Windows account).</summary>
    public static class SecurityServices
    {
        public const string EntityModifiedRetrievalKey = "EntityModifiedRetrievalKey";
        public const string EntityOriginalRetrievalKey = "EntityOriginalRetrievalKey";

        /// <summary>
        /// True when authentication is not required; else true when a role of the current user holds
        /// an activity category that lists the activity.
        /// </summary>
        public static bool AccessAllowed(string activityId)
        {
            EntityService es = new EntityService();
            if (!es.AuthenticationRequired)
            {
                return true;
            }
            DataRow user = es.CurrentUser();
            if (user == null)
            {
                return false;
            }
            foreach (DataRow membership in es.Find(EntityService.RoleUsers, EntityService.UserId, (string)user[EntityService.UserId]))
            {
                foreach (DataRow category in es.Find(EntityService.RoleCategories, EntityService.RoleId, (string)membership[EntityService.RoleId]))
                {
                    if (es.Find(EntityService.CategoryActivities, EntityService.CategoryName, (string)category[EntityService.CategoryName],
                        EntityService.ActivityId, activityId).Length > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public static bool CurrentUserIsRoleMember(string roleName)
        {
            EntityService es = new EntityService();
            DataRow user = es.CurrentUser();
            return user != null && es.IsRoleMember((string)user[EntityService.UserId], roleName);
        }

        /// <summary>No privilege-escalation licence is known to this stand-in: always refused.</summary>
        public static void InvokePrivilegeEscalationLicense(string licenseId)
        {
            throw new LicenseException(typeof(SecurityServices), null,
                "Privilege escalation licence '" + licenseId + "' is not recognised.");
        }

        /// <summary>Ends an escalation; as none is ever granted, there is nothing to end.</summary>
        public static void ExpirePrivilegeEscalationLicense(string licenseId)
        {
        }
    }

    /// <summary>Whether users must sign in (the store's AUTHENTICATION_REQUIRED setting, default false).</summary>
    public class PasswordAuthentication
    {
        public bool AuthenticationRequired()
        {
            return new EntityService().AuthenticationRequired;
        }
    }

    /// <summary>State queries on the security store.</summary>
    public class SecurityState
    {
        public bool RoleExists(string roleName)
        {
            return new EntityService().FindOne(EntityService.Roles, EntityService.RoleName, roleName) != null;
        }
    }
}
