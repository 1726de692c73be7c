/*
 * Reads and changes vault roles through the base class's export and import. GetRolesFromDV exports
 * role XML to a file and parses it. Adds import in Leave mode and updates import in Replace mode,
 * and each single-role method wraps its role through OneRole and reuses the collection method.
 * AddUserToRoleInDV changes a role from a caller-supplied collection in memory, then writes that
 * whole role back.
 */
using System;
using System.Collections.ObjectModel;
using Cypress.DVA;
using Sage.Diagnostics;
using VelraZo.DMCommon;

namespace VelraZo.CypressDVAAdapters
{
    /// <summary>Reads and changes the vault's roles by export and import of role XML.</summary>
    public class CypressDvaAdapterRoles : CypressDvaAdapterResources
    {
        public CypressDvaAdapterRoles()
        {
        }

        public CypressDvaAdapterRoles(CypressDVAClass dva, string machineName, string dvName)
        {
            Dva = dva;
            MachineName = machineName;
            DVName = dvName;
        }

        public CypressRoleCollection GetRolesFromDV()
        {
            // The export must come first, since the next line reads the file it writes through
            // AdapterXml.ReadAndDelete.
            Export(DvaExportTypes.Role, "");
            CypressRoleCollection roles = new CypressRoleCollection();
            roles.FromXml(AdapterXml.ReadAndDelete(GetFullPathToXmlFileName(CypressImportXmlHelper.ExportRolesFileName)));
            return roles;
        }

        /// <summary>Adds roles that the vault lacks; roles it has are left as they are.</summary>
        public void AddRolesToDV(CypressRoleCollection roles)
        {
            ArgumentValidator.ValidateNonNullReference(roles, "roles", "CypressDvaAdapterRoles.AddRolesToDV");
            // An empty collection is a silent no-op here, while the update, rename and remove
            // methods throw ArgumentException for an empty one.
            if (roles.Count == 0)
                return;
            ImportXml(AdapterXml.ImportDocument(DVName, roles.ToXml()), GetFullPathToXmlFileName(ResourceNameRole, ResourceActionAdd), DvaImportTypes.Leave);
        }

        public void AddRoleToDV(CypressRole role)
        {
            ArgumentValidator.ValidateNonNullReference(role, "role", "CypressDvaAdapterRoles.AddRoleToDV");
            AddRolesToDV(OneRole(role));
        }

        /// <summary>Writes the roles as given (members and security replace the vault's).</summary>
        public void UpdateRolesInDV(CypressRoleCollection roles)
        {
            ArgumentValidator.ValidateNonNullReference(roles, "roles", "CypressDvaAdapterRoles.UpdateRolesInDV");
            if (roles.Count == 0)
                throw new ArgumentException(Resources.emptyRoleList);
            ImportXml(AdapterXml.ImportDocument(DVName, roles.ToXml()), GetFullPathToXmlFileName(ResourceNameRole, ResourceActionUpdate), DvaImportTypes.Replace);
        }

        public void UpdateRoleInDV(CypressRole role)
        {
            ArgumentValidator.ValidateNonNullReference(role, "role", "CypressDvaAdapterRoles.UpdateRoleInDV");
            UpdateRolesInDV(OneRole(role));
        }

        public void RenameRolesInDV(Collection<StringPair> rolesToRename)
        {
            ArgumentValidator.ValidateNonNullReference(rolesToRename, "rolesToRename", "CypressDvaAdapterRoles.RenameRolesInDV");
            if (rolesToRename.Count == 0)
                throw new ArgumentException(Resources.emptyRoleList);
            RenameResourcesInDV(rolesToRename, CypressImportXmlHelper.ElemRole, GetFullPathToXmlFileName(ResourceNameRole, ResourceActionRename));
        }

        public void RemoveRolesFromDV(CypressRoleCollection roles)
        {
            ArgumentValidator.ValidateNonNullReference(roles, "roles", "CypressDvaAdapterRoles.RemoveRolesFromDV");
            if (roles.Count == 0)
                throw new ArgumentException(Resources.emptyRoleList);
            RemoveResourcesFromDV(CypressImportXmlHelper.ElemRole, ResourceNameRole, roles);
        }

        public void RemoveRoleFromDV(CypressRole role)
        {
            ArgumentValidator.ValidateNonNullReference(role, "role", "CypressDvaAdapterRoles.RemoveRoleFromDV");
            // Only the role's name is used; it is read after the null check, so a null role is
            // reported by ArgumentValidator instead.
            RemoveResourceFromDV(CypressImportXmlHelper.ElemRole, ResourceNameRole, role.Name);
        }

        /// <summary>Makes the user a member of the named role of roles (if not one yet) and writes the role.</summary>
        public void AddUserToRoleInDV(CypressRoleCollection roles, string roleName, CypressUser user)
        {
            ArgumentValidator.ValidateNonNullReference(roles, "roles", "CypressDvaAdapterRoles.AddUserToRoleInDV");
            ArgumentValidator.ValidateNonNullReference(user, "user", "CypressDvaAdapterRoles.AddUserToRoleInDV");
            // roleName itself is not checked. If the lookup yields null, ArgumentException is
            // thrown before anything is written.
            CypressRole role = roles[roleName];
            if (role == null)
                throw new ArgumentException(Resources.roleDoesNotExist);
            // Membership is keyed by the user's FullName, so a user already present is not added
            // twice. The role object inside the caller's collection is changed in place.
            if (!role.MemberList.Contains(user.FullName))
                role.MemberList.Add(user.FullName, user);
            // The role is written even when the user was already a member, and Replace mode
            // overwrites its members and security with this in-memory copy. So roles needs to hold
            // the vault's current state, for example from GetRolesFromDV, or other recent changes
            // are lost.
            UpdateRoleInDV(role);
        }

        private static CypressRoleCollection OneRole(CypressRole role)
        {
            // The collection is keyed by role name, in the same form the collection methods use
            // for their inputs.
            CypressRoleCollection roles = new CypressRoleCollection();
            roles.Add(role.Name, role);
            return roles;
        }
    }
}
