/*
 * Works in two directions. On the vault side, it names and fetches the vault roles that mirror
 * Sage roles, and creates them with their Sage members through one connected
 * CypressDvaAdapterRoles. On the DM side, its add, remove, update and init methods walk the
 * operator-level security item and every document type's item, then edit their operator entries,
 * role entries and role member lists in place. Entries are matched by Sage id throughout. Removals
 * either gather ids first or rebuild collections, so no collection is changed while it is being
 * enumerated.
 */
using System;
using System.Collections.Generic;
using VelraZo.CypressDVAAdapters;
using VelraZo.DMItemLists;
using VelraZo.DMItems;
using VelraZo.DMSecurityManager;

namespace VelraZo.DMBusiness
{
    /// <summary>
    /// Keeps the DM security (operator-level and document-type security items) in step with the
    /// Sage users and roles, and maps Sage roles to vault roles: a Sage role with a valid
    /// (Guid) id is the vault role "SageRole_{id}"; system roles (invalid ids) have none.
    /// </summary>
    public static class DmSecurityHelper
    {
        /// <summary>
        /// Matched ignoring case when reading vault roles and when resolving security role names;
        /// cutting off its length recovers the Sage role id.
        /// </summary>
        private const string CypressRolePrefix = "SageRole_";

        public static string GetCypressRoleNameForSageId(string sageId)
        {
            // An invalid id gives an empty string, not null. A valid id x gives SageRole_x,
            // keeping the id's own casing.
            return SageUser.IsSageIdValid(sageId) ? CypressRolePrefix + sageId : string.Empty;
        }

        /// <summary>The vault roles that stand for Sage roles.</summary>
        public static CypressRoleCollection GetSageRolesFromDv(CypressDvaAdapterRoles dvaRoles)
        {
            CypressRoleCollection sageRoles = new CypressRoleCollection();
            foreach (CypressRole role in dvaRoles.GetRolesFromDV())
                if (role.Name.StartsWith(CypressRolePrefix, StringComparison.OrdinalIgnoreCase))
                    sageRoles.Add(role.Name, role);
            return sageRoles;
        }

        /// <summary>The vault users of the role members that are DM operators.</summary>
        public static CypressUserCollection GetCypressUserCollectionFromRoleMemberCollection(RoleMemberCollection members, OperatorList operators)
        {
            CypressUserCollection users = new CypressUserCollection();
            foreach (RoleMember member in members)
            {
                // Members that aren't DM operators are skipped. When two members map to the same
                // operator full name, that operator is added once.
                DMOperator oper = operators[member.SageId];
                if (oper != null && !users.Contains(oper.FullName))
                    users.Add(oper.FullName, new CypressUser(oper.Domain, oper.LogonId));
            }
            return users;
        }

        /// <summary>Creates in the vault the roles the security names and the vault lacks, with the Sage role's members.</summary>
        public static void EnsureRolesExistInDvForCypressSecurity(string dvName, string dvServer, CypressSecurity security)
        {
            // Returns before connecting when there is nothing to create.
            if (security == null || security.Roles.Count == 0)
                return;
            CypressRoleCollection roles = new CypressRoleCollection();
            foreach (CypressRoleItem item in security.Roles)
            {
                CypressUserCollection members = new CypressUserCollection();
                // Names without the prefix, or whose id the cache doesn't know, still get a role,
                // only with no members.
                SageRole sageRole = item.Name.StartsWith(CypressRolePrefix, StringComparison.OrdinalIgnoreCase)
                    ? SageSecurityCache.GetSageRole(item.Name.Substring(CypressRolePrefix.Length)) : null;
                if (sageRole != null)
                    foreach (SageUser user in sageRole.Members)
                        members.Add(user.FullName, new CypressUser(user.Domain, user.WindowsLogonId));
                // Every role is DM_ONLY with an empty security list, because the CypressRole
                // setter replaces the null.
                roles.Add(item.Name, new CypressRole(item.Name, CypressRoleType.DM_ONLY, members, null));
            }
            CypressDvaAdapterRoles dva = new CypressDvaAdapterRoles();
            // Connect sits outside the try, so a failed connect skips Disconnect; the finally
            // still disconnects when adding the roles throws.
            dva.Connect(dvName, dvServer);
            try
            {
                dva.AddRolesToDV(roles);
            }
            finally
            {
                dva.Disconnect();
            }
        }

        /// <summary>
        /// Lazily yields the operator-level item first, then each document type's non-null item. A
        /// null argument just leaves its part out.
        /// </summary>
        private static IEnumerable<SecurityItem> AllSecurity(DocumentTypeCollection docTypes, SecurableObjects security)
        {
            if (security != null)
                yield return security.OperatorLevelSecurity.DocSecurity.Security;
            if (docTypes != null)
                foreach (DocumentType docType in docTypes)
                    if (docType.Security != null)
                        yield return docType.Security;
        }

        public static void AddSageUserToSageRoleInDmSecurity(string sageUserId, string roleId, DocumentTypeCollection docTypes, SecurableObjects security)
        {
            foreach (SecurityItem item in AllSecurity(docTypes, security))
            {
                // Only items that secure the role as a RoleSecurityItem gain the member. The role
                // is never added to items that lack it, and an existing member isn't added twice.
                RoleSecurityItem role = item.SecuredRoles.Contains(roleId) ? item.SecuredRoles[roleId] as RoleSecurityItem : null;
                if (role != null && !role.RoleMembers.Contains(sageUserId))
                    role.RoleMembers.Add(sageUserId, new RoleMember(SageUser.GetSageSecurityFullNameFromId(sageUserId), sageUserId));
            }
        }

        public static void RemoveSageUserFromSageRoleInDmSecurity(string sageUserId, string roleId, DocumentTypeCollection docTypes, SecurableObjects security)
        {
            foreach (SecurityItem item in AllSecurity(docTypes, security))
            {
                RoleSecurityItem role = item.SecuredRoles.Contains(roleId) ? item.SecuredRoles[roleId] as RoleSecurityItem : null;
                if (role != null && role.RoleMembers.Contains(sageUserId))
                    RemoveMember(role, sageUserId);
            }
        }

        /// <summary>
        /// Builds a new collection of every member whose id differs, ignoring case, and assigns it
        /// back, so all case variants of the id are removed.
        /// </summary>
        private static void RemoveMember(RoleSecurityItem role, string sageUserId)
        {
            RoleMemberCollection kept = new RoleMemberCollection();
            foreach (RoleMember member in role.RoleMembers)
                if (string.Compare(member.SageId, sageUserId, StringComparison.OrdinalIgnoreCase) != 0)
                    kept.Add(member.SageId, member);
            role.RoleMembers = kept;
        }

        public static void RemoveSageRoleFromDmSecurity(string roleId, DocumentTypeCollection docTypes, SecurableObjects security)
        {
            // The role entry, with its members, is removed from every item that has it; the Sage
            // role itself is untouched.
            foreach (SecurityItem item in AllSecurity(docTypes, security))
                if (item.SecuredRoles.Contains(roleId))
                    item.SecuredRoles.Remove(roleId);
        }

        /// <summary>Drops the user's own entries and its membership in every secured role.</summary>
        public static void RemoveSageUserFromDmSecurity(string sageUserId, DocumentTypeCollection docTypes, SecurableObjects security)
        {
            foreach (SecurityItem item in AllSecurity(docTypes, security))
            {
                if (item.SecuredOperators.Contains(sageUserId))
                    item.SecuredOperators.Remove(sageUserId);
                // RemoveMember replaces the role's member collection, not SecuredRoles, so
                // enumerating SecuredRoles here stays valid.
                foreach (ISecurityItem role in item.SecuredRoles)
                {
                    RoleSecurityItem roleItem = role as RoleSecurityItem;
                    if (roleItem != null && roleItem.RoleMembers.Contains(sageUserId))
                        RemoveMember(roleItem, sageUserId);
                }
            }
        }

        /// <summary>Stores the changed permission of the selected operator or role in the security item.</summary>
        public static void UpdatePermissions(ISecurityItem selected, SecurableObjectType secType, PermissionItem updated, SecurityItem security)
        {
            // A missing entry is added as the selected object itself, so later edits to its
            // permissions also show through the caller's reference.
            SecurityItemCollection items = selected.IsRole ? security.SecuredRoles : security.SecuredOperators;
            if (!items.Contains(selected.SageId))
                items.Add(selected);
            // Looked up again by id rather than using selected, because an existing entry may be a
            // different object.
            PermissionItemCollection permissions = items[selected.SageId].Permissions;
            // An existing permission has only its flag changed. A new one is stored as a clone
            // keyed by its type text, so the caller's PermissionItem stays separate.
            if (permissions.Contains(updated.PermissionType))
                permissions[updated.PermissionType].HasPermission = updated.HasPermission;
            else
                permissions.Add(updated.PermissionTypeAsString, (PermissionItem)updated.Clone());
        }

        /// <summary>
        /// Fits the security of a kind of object to the operators and roles: entries of operators
        /// and roles that are gone are removed; with addMissing the others get an entry with the
        /// kind's default permissions. Document types (docTypes given) each use their own item.
        /// </summary>
        public static void InitSecurityForSecurableObjectType(OperatorList operators, SageRoleCollection roles, DocumentTypeCollection docTypes,
            ISecurableDmObject securableType, bool addMissing, SecurityItem security)
        {
            // Collects the given item plus each securable document type's own item; document types
            // that aren't securable are skipped.
            List<SecurityItem> items = new List<SecurityItem>();
            if (security != null)
                items.Add(security);
            if (docTypes != null)
                foreach (DocumentType docType in docTypes)
                    if (SecurableDmObjectDocumentTypeSecurity.IsSecurableDocType(docType) && docType.Security != null)
                        items.Add(docType.Security);

            foreach (SecurityItem item in items)
            {
                // Ids copies the ids first, so removing from SecuredOperators or SecuredRoles
                // doesn't change a collection that is being enumerated.
                foreach (string id in Ids(item.SecuredOperators))
                    if (!operators.Contains(id))
                        item.SecuredOperators.Remove(id);
                foreach (string id in Ids(item.SecuredRoles))
                    if (!roles.Contains(id))
                        item.SecuredRoles.Remove(id);
                // Without addMissing, only stale entries are pruned.
                if (!addMissing)
                    continue;
                foreach (DMOperator oper in operators)
                    if (!item.SecuredOperators.Contains(oper.SageUserId))
                        item.SecuredOperators.Add(new OperatorSecurityItem(oper.Name, oper.SageUserId, securableType.GetDefaultPermissions()));
                foreach (SageRole role in roles)
                {
                    if (item.SecuredRoles.Contains(role.RoleId))
                        continue;
                    // A new role entry copies the Sage role's current members; the members of
                    // existing entries are not refreshed here.
                    RoleMemberCollection members = new RoleMemberCollection();
                    foreach (SageUser user in role.Members)
                        members.Add(user.SageUserId, new RoleMember(user.SageUserName, user.SageUserId));
                    item.SecuredRoles.Add(new RoleSecurityItem(role.RoleName, role.RoleId, securableType.GetDefaultPermissions(), members));
                }
            }
        }

        private static List<string> Ids(SecurityItemCollection items)
        {
            List<string> ids = new List<string>();
            foreach (ISecurityItem item in items)
                ids.Add(item.SageId);
            return ids;
        }

        /// <summary>
        /// Makes the operator list follow the members of the "DM Operators" Sage role; operators
        /// added are also made members of the task-operators role when it is given.
        /// </summary>
        public static void UpdateDmOperatorsBasedOnDmUsersSageRole(OperatorList operators, SageRole dmOperatorsRole, SageRole dmTaskOperatorsRole)
        {
            // Ids to drop are gathered first, since removing from operators inside the foreach
            // would change the list being enumerated. Example: operators A and B with role members
            // B and C leaves B, drops A and adds C.
            List<string> gone = new List<string>();
            foreach (DMOperator oper in operators)
                if (!dmOperatorsRole.Members.Contains(oper.SageUserId))
                    gone.Add(oper.SageUserId);
            foreach (string id in gone)
                operators.Remove(id);

            foreach (SageUser user in dmOperatorsRole.Members)
            {
                if (operators.Contains(user.SageUserId))
                    continue;
                operators.Add(new DMOperator(user.WindowsLogonId, user.Domain, user.SageUserId, user.SageUserName));
                // Only newly added operators are put in the task role, and only when they are not
                // already members; operators already present aren't checked.
                if (dmTaskOperatorsRole != null && !dmTaskOperatorsRole.Members.Contains(user.SageUserId))
                    SecurityManager.EnsureUserIsInSageRole(user.SageUserId, dmTaskOperatorsRole.RoleName, true);
            }
        }
    }
}
