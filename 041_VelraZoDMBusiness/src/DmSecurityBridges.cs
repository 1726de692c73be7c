using System.Collections.Generic;
using Sage.Diagnostics;
using VelraZo.CypressDVAAdapters;
using VelraZo.DMItemLists;
using VelraZo.DMItems;

namespace VelraZo.DMBusiness
{
    /// <summary>
    /// How DM permissions stand in the vault's permission flags, per kind of secured object. An
    /// operator is secured in the vault through the role named by its logon id; a Sage role through
    /// the vault role of its name.
    /// </summary>
    internal static class DmCypressPermissionMap
    {
        private static readonly Dictionary<DmSecurityPermissionTypes, CypressPermissions> _document = new Dictionary<DmSecurityPermissionTypes, CypressPermissions>
        {
            { DmSecurityPermissionTypes.Query, CypressPermissions.Read },
            { DmSecurityPermissionTypes.View, CypressPermissions.Read },
            { DmSecurityPermissionTypes.OpenObject, CypressPermissions.Read },
            { DmSecurityPermissionTypes.Classification, CypressPermissions.Modify },
            { DmSecurityPermissionTypes.ModifyDocuments, CypressPermissions.Modify },
            { DmSecurityPermissionTypes.Route, CypressPermissions.Modify },
            { DmSecurityPermissionTypes.TransferOwnership, CypressPermissions.OwnerSecurity },
            { DmSecurityPermissionTypes.SecurityInvokable, CypressPermissions.OwnerSecurity },
            { DmSecurityPermissionTypes.BatchDialogInvokable, CypressPermissions.OwnerSecurity },
            { DmSecurityPermissionTypes.ModifyDocumentLevelSecurity, CypressPermissions.OwnerSecurity },
            { DmSecurityPermissionTypes.ModifyDocumentLevelSecurityPlusFile, CypressPermissions.OwnerSecurity | CypressPermissions.Modify },
        };

        private static readonly Dictionary<DmSecurityPermissionTypes, CypressPermissions> _queue = new Dictionary<DmSecurityPermissionTypes, CypressPermissions>
        {
            { DmSecurityPermissionTypes.Access, CypressPermissions.Read },
            { DmSecurityPermissionTypes.Dispatch, CypressPermissions.Update },
            { DmSecurityPermissionTypes.QueueMaintenance, CypressPermissions.Modify },
            { DmSecurityPermissionTypes.TransferOwnership, CypressPermissions.OwnerSecurity },
        };

        internal static Dictionary<DmSecurityPermissionTypes, CypressPermissions> For(SecurableObjectType secType)
        {
            return secType == SecurableObjectType.SecurableQueue ? _queue : _document;
        }

        /// <summary>The DM permissions the flags give (every permission of the map, granted or not).</summary>
        internal static PermissionItemCollection ToDm(SecurableObjectType secType, CypressPermissions perms)
        {
            PermissionItemCollection result = new PermissionItemCollection();
            foreach (KeyValuePair<DmSecurityPermissionTypes, CypressPermissions> pair in For(secType))
            {
                PermissionItem item = new PermissionItem(pair.Key, (perms & pair.Value) == pair.Value, false);
                result.Add(item.PermissionTypeAsString, item);
            }
            return result;
        }

        /// <summary>Sets the permissions of perms that the map knows from the flags; the others stay as they are.</summary>
        internal static void SetFromCypress(SecurableObjectType secType, PermissionItemCollection perms, CypressPermissions flags)
        {
            foreach (PermissionItem item in perms)
            {
                CypressPermissions mapped;
                if (For(secType).TryGetValue(item.PermissionType, out mapped))
                    item.HasPermission = (flags & mapped) == mapped;
            }
        }

        internal static CypressPermissions ToCypress(SecurableObjectType secType, PermissionItemCollection perms)
        {
            CypressPermissions result = CypressPermissions.None;
            foreach (PermissionItem item in perms)
            {
                CypressPermissions mapped;
                if (item.HasPermission && For(secType).TryGetValue(item.PermissionType, out mapped))
                    result |= mapped;
            }
            return result;
        }

        /// <summary>Adds the permissions to those the operator has in the union (granted ones only raise).</summary>
        internal static void Merge(SecurityItemCollection union, DMOperator op, PermissionItemCollection perms)
        {
            if (!union.Contains(op.SageUserId))
            {
                union.Add(new OperatorSecurityItem(op.Name, op.SageUserId, perms));
                return;
            }
            PermissionItemCollection held = union[op.SageUserId].Permissions;
            foreach (PermissionItem item in perms)
            {
                if (!held.Contains(item.PermissionType))
                    held.Add(item.PermissionTypeAsString, item);
                else if (item.HasPermission)
                    held[item.PermissionType].HasPermission = true;
            }
        }

        internal static DMOperator FindOperatorForRole(OperatorList operators, string roleName)
        {
            foreach (DMOperator op in operators)
            {
                if (string.Equals(op.LogonId, roleName, System.StringComparison.OrdinalIgnoreCase))
                    return op;
            }
            return null;
        }
    }

    /// <summary>The security a vault object holds (roles and users) as DM security items.</summary>
    public static class CypressToDmSecurityBridge
    {
        /// <summary>
        /// What each operator may do on the object: the permissions of its own role and vault user
        /// entry, and those of every other role in rolesInDv it is a member of. Roles and users that
        /// are no DM operator are left out.
        /// </summary>
        public static SecurityItemCollection GetSecurityUnionForCypressSecurity(SecurableObjectType secType, OperatorList operators,
            CypressSecurity cypSecurity, CypressRoleCollection rolesInDv)
        {
            ArgumentValidator.ValidateNonNullReference(operators, "operators", "CypressToDmSecurityBridge.GetSecurityUnionForCypressSecurity");
            ArgumentValidator.ValidateNonNullReference(cypSecurity, "cypSecurity", "CypressToDmSecurityBridge.GetSecurityUnionForCypressSecurity");
            SecurityItemCollection union = new SecurityItemCollection();
            foreach (CypressRoleItem roleItem in cypSecurity.Roles)
            {
                PermissionItemCollection perms = DmCypressPermissionMap.ToDm(secType, roleItem.CypressPermissions);
                DMOperator op = DmCypressPermissionMap.FindOperatorForRole(operators, roleItem.Name);
                if (op != null)
                {
                    DmCypressPermissionMap.Merge(union, op, perms);
                    continue;
                }
                CypressRole role = rolesInDv == null ? null : rolesInDv[roleItem.Name];
                if (role == null)
                    continue;
                foreach (CypressUser member in role.MemberList)
                {
                    DMOperator memberOp = operators.GetDMOperatorForCredentials(member.DomainName, member.AccountName);
                    if (memberOp != null)
                        DmCypressPermissionMap.Merge(union, memberOp, DmCypressPermissionMap.ToDm(secType, roleItem.CypressPermissions));
                }
            }
            foreach (CypressUser user in cypSecurity.Users)
            {
                DMOperator op = operators.GetDMOperatorForCredentials(user.DomainName, user.AccountName);
                if (op != null)
                    DmCypressPermissionMap.Merge(union, op, DmCypressPermissionMap.ToDm(secType, user.Permissions));
            }
            return union;
        }

        /// <summary>
        /// The vault security of an object as the security dialog edits it: each operator (own role
        /// or vault user) with the permissions secObject offers, set from the vault's flags, and each
        /// other vault role as a role with its members. Document-type roles are left out (see
        /// DMDocumentSecurity.IsDocumentSecuredViaDocTypeSecurity); a role the vault no longer has
        /// is kept (without members) only with includeRolesNoLongerInDV.
        /// </summary>
        public static SecurityItem GetDmSecurityForCypressSecurity(ISecurableDmObject secObject, SecurableObjectType secType,
            OperatorList operators, DocumentTypeCollection docTypes, CypressSecurity cypSecurity, string dvName, string dvServer,
            bool includeRolesNoLongerInDV = false)
        {
            ArgumentValidator.ValidateNonNullReference(secObject, "secObject", "CypressToDmSecurityBridge.GetDmSecurityForCypressSecurity");
            ArgumentValidator.ValidateNonNullReference(operators, "operators", "CypressToDmSecurityBridge.GetDmSecurityForCypressSecurity");
            ArgumentValidator.ValidateNonNullReference(cypSecurity, "cypSecurity", "CypressToDmSecurityBridge.GetDmSecurityForCypressSecurity");
            CypressRoleCollection rolesInDv;
            CypressDvaAdapterRoles adapter = new CypressDvaAdapterRoles();
            adapter.Connect(dvName, dvServer);
            try
            {
                rolesInDv = adapter.GetRolesFromDV();
            }
            finally
            {
                adapter.Disconnect();
            }

            SecurityItem security = new SecurityItem();
            foreach (CypressRoleItem roleItem in cypSecurity.Roles)
            {
                PermissionItemCollection perms = secObject.GetDefaultPermissions();
                DmCypressPermissionMap.SetFromCypress(secType, perms, roleItem.CypressPermissions);
                DMOperator op = DmCypressPermissionMap.FindOperatorForRole(operators, roleItem.Name);
                if (op != null)
                {
                    DmCypressPermissionMap.Merge(security.SecuredOperators, op, perms);
                    continue;
                }
                if (docTypes != null && docTypes.Contains(roleItem.Name))
                    continue;
                CypressRole role = rolesInDv[roleItem.Name];
                if (role == null && !includeRolesNoLongerInDV)
                    continue;
                RoleMemberCollection members = new RoleMemberCollection();
                if (role != null)
                {
                    foreach (CypressUser member in role.MemberList)
                    {
                        DMOperator memberOp = operators.GetDMOperatorForCredentials(member.DomainName, member.AccountName);
                        if (memberOp != null && !members.Contains(memberOp.SageUserId))
                            members.Add(memberOp.SageUserId, new RoleMember(memberOp.Name, memberOp.SageUserId));
                    }
                }
                security.SecuredRoles.Add(new RoleSecurityItem(roleItem.Name, roleItem.Name, perms, members));
            }
            foreach (CypressUser user in cypSecurity.Users)
            {
                DMOperator op = operators.GetDMOperatorForCredentials(user.DomainName, user.AccountName);
                if (op == null)
                    continue;
                PermissionItemCollection perms = secObject.GetDefaultPermissions();
                DmCypressPermissionMap.SetFromCypress(secType, perms, user.Permissions);
                DmCypressPermissionMap.Merge(security.SecuredOperators, op, perms);
            }
            return security;
        }
    }

    /// <summary>DM security items as the vault security (roles) of an object.</summary>
    public static class DmSecurityToCypressBridge
    {
        /// <summary>
        /// Each secured operator becomes its own role (named by its logon id), each secured role the
        /// vault role of its name, with the flags of the permissions granted; operators no longer in
        /// the operator list are left out.
        /// </summary>
        public static CypressSecurity GetCypressSecurityForDmSecurity(SecurableObjectType secType, SecurityItem security,
            OperatorList operators, string dvName)
        {
            ArgumentValidator.ValidateNonNullReference(security, "security", "DmSecurityToCypressBridge.GetCypressSecurityForDmSecurity");
            ArgumentValidator.ValidateNonNullReference(operators, "operators", "DmSecurityToCypressBridge.GetCypressSecurityForDmSecurity");
            CypressSecurity cypSecurity = new CypressSecurity();
            foreach (ISecurityItem item in security.SecuredOperators)
            {
                DMOperator op = operators[item.SageId];
                if (op == null)
                    continue;
                CypressRoleItem role = new CypressRoleItem(op.LogonId, dvName, DmCypressPermissionMap.ToCypress(secType, item.Permissions));
                cypSecurity.Roles.Add(role.Name, role);
            }
            foreach (ISecurityItem item in security.SecuredRoles)
            {
                CypressRoleItem role = new CypressRoleItem(item.Name, dvName, DmCypressPermissionMap.ToCypress(secType, item.Permissions));
                cypSecurity.Roles.Add(role.Name, role);
            }
            return cypSecurity;
        }
    }
}
