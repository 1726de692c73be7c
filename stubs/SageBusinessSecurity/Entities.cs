// Stands in for the host suite's security server client (Sage.Business.Security): the user and
// role entity classes and the id/name decoders, over the store file of SecurityStore.cs.
using System;
using System.Data;

namespace Sage.Business.Security
{
    /// <summary>A security user.</summary>
    public class UserClass
    {
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string Description { get; set; }
        /// <summary>"domain\logon" or "logon".</summary>
        public string LinkedWindowsUser { get; set; }
        /// <summary>Set to change the password; kept in the store as a hash only.</summary>
        public string UnhashedClearTextPassword { get; set; }

        public string LinkedWindowsUserPart
        {
            get { return Part(false); }
        }

        public string LinkedWindowsDomainPart
        {
            get { return Part(true); }
        }

        public void LoadValues(DataRow row)
        {
            UserId = row[EntityService.UserId] as string;
            UserName = row[EntityService.UserName] as string;
            Description = row["DESCRIPTION"] as string;
            LinkedWindowsUser = row["LINKED_WINDOWS_USER"] as string;
        }

        /// <summary>The description of the user with the given id, or null.</summary>
        public static string GetUserDescriptionFromId(string userId)
        {
            DataRow row = new EntityService().FindOne(EntityService.Users, EntityService.UserId, userId);
            return row == null ? null : row["DESCRIPTION"] as string;
        }

        private string Part(bool domain)
        {
            string full = LinkedWindowsUser ?? "";
            int slash = full.IndexOf('\\');
            if (slash < 0)
            {
                return domain ? "" : full;
            }
            return domain ? full.Substring(0, slash) : full.Substring(slash + 1);
        }
    }

    /// <summary>The user held by UserServices; CachedUserClass is the plain user.</summary>
    public class UserClassObject : UserClass
    {
        public UserClass CachedUserClass
        {
            get { return this; }
        }
    }

    /// <summary>A security role.</summary>
    public class RoleClass
    {
        public string SecurityRoleId { get; set; }
        public string RoleName { get; set; }
        public string Description { get; set; }
        public bool SystemRole { get; set; }
        public bool Displayed { get; set; }

        public void LoadValues(DataRow row)
        {
            SecurityRoleId = row[EntityService.RoleId] as string;
            RoleName = row[EntityService.RoleName] as string;
            Description = row["DESCRIPTION"] as string;
            SystemRole = "true".Equals(row["SYSTEM_ROLE"] as string, StringComparison.OrdinalIgnoreCase);
            Displayed = "true".Equals(row["DISPLAYED"] as string, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>Maps user ids to names.</summary>
    public class UserDecoder
    {
        private readonly EntityService _es;

        public UserDecoder(EntityService entityService)
        {
            _es = entityService;
        }

        public string GetNameFromId(string userId)
        {
            DataRow row = _es.FindOne(EntityService.Users, EntityService.UserId, userId);
            return row == null ? null : row[EntityService.UserName] as string;
        }
    }

    /// <summary>Maps role names to ids and back; null when there is no such role.</summary>
    public class RoleDecoder
    {
        private readonly EntityService _es;

        public RoleDecoder(EntityService entityService)
        {
            _es = entityService;
        }

        public string GetIdFromName(string roleName)
        {
            DataRow row = _es.FindOne(EntityService.Roles, EntityService.RoleName, roleName);
            return row == null ? null : row[EntityService.RoleId] as string;
        }

        public string GetNameFromId(string roleId)
        {
            DataRow row = _es.FindOne(EntityService.Roles, EntityService.RoleId, roleId);
            return row == null ? null : row[EntityService.RoleName] as string;
        }
    }

    /// <summary>Role-to-user memberships (parent SECURITY_ROLE_ID, child USER_ID).</summary>
    public class RoleUserRelationClass
    {
        private EntityService _es;

        public void SetEntityService(EntityService entityService)
        {
            _es = entityService;
        }

        public string ChildColumnName()
        {
            return EntityService.UserId;
        }

        public bool AssociationExists(string roleId, string userId)
        {
            return _es.Find(EntityService.RoleUsers, EntityService.RoleId, roleId, EntityService.UserId, userId).Length > 0;
        }

        /// <summary>Adds the membership in memory; the owning RoleServices.SaveRole writes it.</summary>
        public void AddAssociation(string roleId, string userId)
        {
            _es[EntityService.RoleUsers].Rows.Add(roleId, userId);
        }
    }

    /// <summary>The relations of the role held by a RoleServices (nested relation object).</summary>
    public class RoleRelations
    {
        private readonly RoleServices _owner;
        private readonly string _table, _child;

        internal RoleRelations(RoleServices owner, string table, string childColumn)
        {
            _owner = owner;
            _table = table;
            _child = childColumn;
        }

        public bool AssociationExistsById(string id) { return Find(id).Length > 0; }
        public void AddAssociationById(string id) { Add(id); }
        public void RemoveAssociationById(string id) { Array.ForEach(Find(id), r => r.Table.Rows.Remove(r)); }
        /// <summary>Activity categories are related by name.</summary>
        public bool AssociationExistsByName(string name) { return Find(name).Length > 0; }
        public void AddAssociationByName(string name) { Add(name); }

        private DataRow[] Find(string child)
        {
            return _owner.EntityService.Find(_table, EntityService.RoleId, RoleId, _child, child);
        }

        private void Add(string child)
        {
            if (child == null)
            {
                throw new ArgumentNullException("child");
            }
            _owner.EntityService[_table].Rows.Add(RoleId, child);
        }

        private string RoleId
        {
            get
            {
                if (_owner.CachedRole == null)
                {
                    throw new InvalidOperationException("No role is loaded.");
                }
                return _owner.CachedRole.SecurityRoleId;
            }
        }
    }
}
