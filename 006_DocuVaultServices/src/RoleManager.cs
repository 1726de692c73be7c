/*
 * Synchronises Cypress roles in a DocuVault with the operators, operator groups and document types
 * in the DocumentManagement configuration XML. Configure wraps the adapter in a role adapter and
 * calls UpdateRoles. UpdateRoles reads the vault's roles once into a shared collection, lets the
 * per-operator, per-group and per-document-type helpers add, rename or prune members in that
 * collection, and writes it back in one UpdateRolesInDV call. Some steps write to the vault at
 * once instead: renames, removal of a deleted operator's own role, and creation of roles for
 * secured Sage roles. Roles for deleted document types, operators and groups are removed last,
 * from a fresh read of the vault.
 */
using System;
using System.Xml.XPath;

using Sage.Diagnostics;
using VelraZo.CypressDVAAdapters;
using VelraZo.DMCommon;
using VelraZo.DMItemLists;
using VelraZo.DMItems;
using VelraZo.DMBusiness;
using STO.LinkedSourceCodeFiles;

namespace DocuVaultServices
{
    public class RoleManager : IConfigureCypressResource
    {
        private string _dvName;

        public RoleManager(string dvName) { _dvName = dvName; }

        #region IConfigureCypressResource Members

        /// <summary>
        /// Validates both inputs, then runs the full role synchronisation. The isDVConfigured flag
        /// plays no part, so roles are reconciled on every call. On success the result holds one
        /// successful import entry.
        /// </summary>
        public ConfigureResult Configure(CypressDvaAdapterResources dvaAdapter, bool isDVConfigured, IXPathNavigable navDMXml)
        {
            ArgumentValidator.ValidateNonNullReference(dvaAdapter, "dvaAdapter", "RoleManager.Configure");
            ArgumentValidator.ValidateNonNullReference(navDMXml, "navDMXml", "RoleManager.Configure");
            // The role adapter is built from the resource adapter's DVA, machine name and vault
            // name, and every role read and write below goes through it.
            CypressDvaAdapterRoles roleDva = new CypressDvaAdapterRoles(dvaAdapter.Dva, dvaAdapter.MachineName, dvaAdapter.DVName);
            UpdateRoles(roleDva, navDMXml);
            ConfigureResult result = new ConfigureResult();
            result.Add(new ResourceImportInfo(true));
            return result;
        }

        #endregion
        #region static methods

        /// <summary>
        /// Validates that there is a cypress role for an operator, a Sage security role may be associated with many operators
        /// so we need to know if the operator needs a role created or added to an existing role in the DV.
        /// </summary>
        /// <param name="dva">Cypress DV</param>
        /// <param name="securedRole">Secured Sage security role</param>
        /// <param name="operators">Operator list</param>
        /// <param name="rolesInDv">All roles in the DV, passed in as optimization so we don't have to constantly get them from Cypress</param>
        /// <param name="bDMOnlyRole">Is this a DM Only role?</param>
        public static void EnsureCypressRolesExistForSecuredSageRole(
            CypressDvaAdapterRoles dva,
            RoleSecurityItem securedRole, 
            OperatorList operators,
            CypressRoleCollection rolesInDv, 
            bool bDMOnlyRole)
        {
            // The role name is derived from the Sage role id, and an empty name means no Cypress
            // role is created.
            string cypressRoleName = DmSecurityHelper.GetCypressRoleNameForSageId(securedRole.SageId);

            // Only roles absent from rolesInDv are created. The new role is written to the vault
            // at once and also added to rolesInDv, so later document types that secure the same
            // Sage role skip it.
            if (!string.IsNullOrEmpty(cypressRoleName) && (!rolesInDv.Contains(cypressRoleName)))
            {
                CypressRole cypressRole = new CypressRole(cypressRoleName, CypressRoleType.DM_ONLY);
                // Members are the Sage role's members, resolved against the operator list.
                cypressRole.MemberList = DmSecurityHelper.GetCypressUserCollectionFromRoleMemberCollection(securedRole.RoleMembers, operators);
                dva.AddRoleToDV(cypressRole);
                rolesInDv.Add(cypressRole.Name, cypressRole);
            }

        }

        /// <summary>
        /// Ensures the account the DocuVault impersonator uses is a Super Role member with super
        /// permissions; an existing entry under the same full name is left as it is. It runs after
        /// the operator loop, so the account is added back even if an operator entry with that full
        /// name was removed from the role earlier.
        /// </summary>
        private static void AddOrUpdateDmDocuVaultUserIfNecessary(CypressRole roleSuper)
        {
            var impersonator = new DVImpersonator();
            string fullName = DMSecurityHelper.GetFullNameForDomainAndLogon(impersonator.DVDomain, impersonator.DVAccount);
            var user = roleSuper.MemberList[fullName];
            if (user == null)
            {
                user = new CypressUser(impersonator.DVDomain, impersonator.DVAccount, CypressPermissionsHelper.GetSuperRolePermissions());
                roleSuper.MemberList.Add(user.FullName, user);
            }
        }

        /// <summary>
        /// Permissions given to each member of a document-type role.
        /// </summary>
        public static CypressPermissions DocTypePerm = CypressPermissions.Annotation | CypressPermissions.Checkin | CypressPermissions.Checkout | CypressPermissions.History | CypressPermissions.Open | CypressPermissions.Read | CypressPermissions.Write;

        /// <summary>
        /// Processes each operator group node. A group missing from the collection becomes a new
        /// DM-only role with every listed identity as a member with Borrow, Read and Stock rights,
        /// including identities flagged for deletion. For an existing group role, each identity is
        /// resolved to its operator entry by logon id, and identities with no valid operator entry
        /// are skipped. The identity's Delete flag then decides whether the member is removed or
        /// added or updated.
        /// </summary>
        private static void AddOrUpdateOperatorGroupRoles(CypressDvaAdapterRoles dva, System.Xml.XPath.XPathNavigator navDM, CypressRoleCollection roles)
        {
            XPathNodeIterator iter = navDM.Select("//DocumentManagementConfiguration/OperatorGroups/Group");
            while (iter.MoveNext())
            {
                DMOperatorDetails opDetails = new DMOperatorDetails(iter);
                CypressRole cypressRole = roles[opDetails.Name];
                if (cypressRole == null)
                {
                    //create this role if necessary
                    //creating operator group without any operators is not common so we won't check for delete all here.
                    CypressUserCollection userCol = new CypressUserCollection();
                    foreach (DMIdentity identity in opDetails.Identities)
                    {
                        CypressUser cypressUser = new CypressUser(identity.Domain, identity.LogonId, CypressPermissions.Borrow | CypressPermissions.Read | CypressPermissions.Stock);
                        userCol.Add(cypressUser.FullName, cypressUser);
                    }
                    cypressRole = new CypressRole(opDetails.Name, CypressRoleType.DM_ONLY, userCol, null);
                    roles.Add(cypressRole.Name, cypressRole);
                }
                else
                {
                    foreach (DMIdentity identity in opDetails.Identities)
                    {
                        DMOperatorDetails operatorDetail = new DMOperatorDetails(navDM, identity.LogonId);
                        if (operatorDetail.IsValid)
                        {
                            AddOrUpdateUser(cypressRole, operatorDetail, CypressPermissions.Borrow | CypressPermissions.Read | CypressPermissions.Stock,
                                            cypressRole.MemberList, identity.Delete);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the member by current full name, then by old full name so that a renamed
        /// operator is still matched. If the member is not found and this is not a delete, a new
        /// member is added with perms. On delete, the entry keyed by the current full name is
        /// removed. A member that is found has its account and domain set to the current values,
        /// and perms is not applied to it.
        /// </summary>
        private static void AddOrUpdateUser(CypressRole role, DMOperatorDetails opDetails, CypressPermissions perms, CypressUserCollection userList, bool deleteUser)
        {
            CypressUser user = userList[opDetails.FullName];
            if (user == null)
            {
                user = userList[opDetails.FullNameOld];
            }
            if (user == null && !deleteUser)
            {
                user = new CypressUser(opDetails.Domain, opDetails.LogonId, perms);
                userList.Add(user.FullName, user);
            }
            else
            {
                if (deleteUser)
                {
                    userList.Remove(opDetails.FullName);
                }
                else if (user != null)
                {
                    user.AccountName = opDetails.LogonId;
                    user.DomainName = opDetails.Domain;
                }
            }
        }

        /// <summary>
        /// A privileged operator who is not deleted gets super permissions in the member list and
        /// Monitor in the security list. Any other operator is removed from both lists, so clearing
        /// the privileged flag demotes the user.
        /// </summary>
        private static void AddOrUpdateUserInSuperRole(DMOperatorDetails opDetails, CypressRole roleSuper)
        {
            if (opDetails.Privileged && !opDetails.Delete)
            {
                AddOrUpdateUser(roleSuper, opDetails, CypressPermissionsHelper.GetSuperRolePermissions(), roleSuper.MemberList, opDetails.Delete);
                AddOrUpdateUser(roleSuper, opDetails, CypressPermissions.Monitor, roleSuper.SecurityList, opDetails.Delete);
            }
            else
            {
                if (roleSuper.MemberList.Contains(opDetails.FullName))
                {
                    roleSuper.MemberList.Remove(opDetails.FullName);
                }

                if (roleSuper.SecurityList.Contains(opDetails.FullName))
                {
                    roleSuper.SecurityList.Remove(opDetails.FullName);
                }
            }
        }

        /// <summary>
        /// Reconciles one role for one operator within the shared collection. If roleName is
        /// missing but a role keyed by the operator's old logon id exists, the operator was
        /// renamed. For example, a logon changed from OLD to NEW updates the member in the OLD
        /// role, writes that role, renames it OLD to NEW in the vault and removes the OLD key from
        /// the collection.
        /// </summary>
        private static void AddOrUpdateRole(string roleName, CypressDvaAdapterRoles dva,
            DMOperatorDetails opDetails,
            CypressRoleCollection roles,
            CypressPermissions perms,
            bool userDeleted, bool requiredRole, bool userBelongsInRole)
        {

            CypressRole role = roles[roleName];
            if (role == null)
            {
                //See if this role has already been added/renamed
                role = roles[opDetails.OldLogonId];
                if (role != null)
                {
                    AddOrUpdateUser(role, opDetails, perms, role.MemberList, opDetails.Delete);
                    // The member change is written for this single role before the rename is sent.
                    CypressRoleCollection tempRoles = new CypressRoleCollection();
                    tempRoles.Add(role.Name, role);
                    if (tempRoles.Count > 0)
                        dva.UpdateRolesInDV(tempRoles);

                    System.Collections.ObjectModel.Collection<StringPair> possibleNameChanges = new System.Collections.ObjectModel.Collection<StringPair>();
                    possibleNameChanges.Add(new StringPair(opDetails.OldLogonId, opDetails.LogonId));
                    dva.RenameRolesInDV(possibleNameChanges);

                    roles.Remove(opDetails.OldLogonId); // No need for uppercased rolename; simple dictionary removal.
                }
                else
                {
                    // With no existing role, a role is created only when the user is not deleted
                    // and belongs in it. It starts with that user as its only member and is
                    // written by the later bulk update.
                    if (!userDeleted)
                    {
                        if (userBelongsInRole)
                        {
                            //We are adding a user that needs this role
                            role = new CypressRole(roleName, CypressRoleType.DM_ONLY);
                            CypressUser cypressUser = new CypressUser(opDetails.Domain, opDetails.LogonId, perms);
                            role.MemberList.Add(cypressUser.FullName, cypressUser);
                            roles.Add(role.Name, role); // No need for uppercased rolename; simple dictionary addition.
                        }
                    }
                }
            }
            else
            {
                // Required roles such as DMUser and document-type roles are kept and only have the
                // user added or removed; a deleted user or one not belonging in the role is removed from it.
                if (requiredRole || !userDeleted) //if required or if we aren't marking for delete
                {
                    // Passing userDeleted || !userBelongsInRole as the delete flag removes a user
                    // who is deleted or has lost access, such as read permission on a secured
                    // document type, while the role itself stays.
                    AddOrUpdateUser(role, opDetails, perms, role.MemberList, userDeleted || !userBelongsInRole);
                }
                else
                {
                    // Reached only for a role that is not required and a deleted user. In the
                    // calls shown, that is the operator's own role, which is removed from the
                    // vault immediately.
                    if (userDeleted)
                    {
                        //Delete this role
                        CypressRoleCollection tempRoles = new CypressRoleCollection();
                        tempRoles.Add(role.Name, role);
                        dva.RemoveRolesFromDV(tempRoles);
                    }
                }
                
            }
        }

        private static void AddOrUpdateUserToDmUserRole(DMOperatorDetails opDetails, CypressRole roleDmUser)
        {
            CypressUser user = new CypressUser(opDetails.Domain, opDetails.LogonId, 
                CypressPermissions.Availability | CypressPermissions.Browse | CypressPermissions.Create | CypressPermissions.Update);
            roleDmUser.MemberList.Add(user.FullName, user);
        }


        /// <summary>
        /// Every helper edits the same collection read once from the vault, and UpdateRolesInDV
        /// writes it only after operators, groups and the DocuVault account have all been
        /// processed. The two cleanup steps run last and read the vault again, so they work on the
        /// written state.
        /// </summary>
        private static void UpdateRoles(CypressDvaAdapterRoles dva, System.Xml.XPath.IXPathNavigable navDMXml)
        {
            CypressRoleCollection roles = dva.GetRolesFromDV();
            System.Xml.XPath.XPathNavigator nav = navDMXml.CreateNavigator();

            // DMUser is added to the roles collection by AddOrUpdateRole below; a missing Super
            // Role is created and added here so that its members are written.
            CypressRole dmUserRole = roles["DMUser"];
            if (dmUserRole == null)
            {
                dmUserRole = new CypressRole("DMUser", CypressRoleType.DM_ONLY);
            }

            CypressRole roleSuper = roles["Super Role"];
            if (roleSuper == null)
            {
                // The Super Role uses the SUPER role type, unlike the DM_ONLY roles created
                // elsewhere.
                roleSuper = new CypressRole("Super Role", CypressRoleType.SUPER);
                roles.Add(roleSuper.Name, roleSuper);
            }

            // The mediator supplies the document types and the operator list used for
            // document-type roles and for the final cleanup.
            ConfigurationMediatorLight cMed = ConfigurationMediatorLight.Instance(new ConfigureDVMediatorServer());

            System.Xml.XPath.XPathNodeIterator iter = nav.Select("//DocumentManagementConfiguration/Operators/Operator");
            while (iter.MoveNext())
            {
                // For each operator: its own role named by the logon id with Borrow, Read and
                // Stock, which is not required and so is deleted with the operator; then Super
                // Role membership; then DMUser, which is required, so only the member is removed;
                // then one role per document type.
                DMOperatorDetails opDetails = new DMOperatorDetails(iter);
                AddOrUpdateRole(opDetails.LogonId, dva, opDetails, roles, CypressPermissions.Borrow | CypressPermissions.Read | CypressPermissions.Stock, opDetails.Delete, false, true);
                AddOrUpdateUserInSuperRole(opDetails, roleSuper);
                AddOrUpdateRole("DMUser", dva, opDetails, roles, CypressPermissions.Availability | CypressPermissions.Browse | CypressPermissions.Create | CypressPermissions.Update, opDetails.Delete, true, true);
                AddOrUpdateDocTypeRoles(dva, roles, cMed, opDetails);
            }

            //process all operator groups
            AddOrUpdateOperatorGroupRoles(dva, nav, roles);

            AddOrUpdateDmDocuVaultUserIfNecessary(roleSuper);


            if (roles.Count > 0)
            {
                dva.UpdateRolesInDV(roles);
            }

            CleanupRemovedDocTypeRoles(dva, cMed.DocumentTypeList.DocTypeCollection);

            CleanupUserRoles(dva, nav);
        }


        /// <summary>
        /// For each document type that is not deleted, decides whether the operator belongs in its
        /// role. Privileged operators and types that are not securable always qualify. Otherwise
        /// membership follows HasPermission of the operator's DmRead entry in the type's security
        /// union, and an operator with no such entry does not belong. Roles for the type's secured
        /// Sage roles are ensured first, then the type's required role, keyed by DocumentTypeId,
        /// has the user added or removed.
        /// </summary>
        private static void AddOrUpdateDocTypeRoles(CypressDvaAdapterRoles dva, CypressRoleCollection rolesInDv,
            ConfigurationMediatorLight configMed, DMOperatorDetails opDetails)
        {

            bool userBelongsInRole;
            foreach (DocumentType dt in configMed.DocumentTypeList.DocTypeCollection)
            {
                if (dt.IsDeleted)
                {
                    continue;
                }

                userBelongsInRole = false;
                if (opDetails.Privileged || !SecurableDmObjectDocumentTypeSecurity.IsSecurableDocType(dt))
                {
                    userBelongsInRole = true;
                }
                else
                {
                    if ((dt.Security.SecurityUnion.Contains(opDetails.SageUserId) &&
                            dt.Security.SecurityUnion[opDetails.SageUserId].Permissions.Contains(DmSecurityPermissionTypes.DmRead)
                            ))
                    {
                        userBelongsInRole = dt.Security.SecurityUnion[opDetails.SageUserId].Permissions[DmSecurityPermissionTypes.DmRead].HasPermission;
                    }
                }

                foreach (ISecurityItem si in dt.Security.SecuredRoles)
                {
                    RoleSecurityItem sageRole = (RoleSecurityItem)si;
                    if (sageRole != null)
                    {
                        EnsureCypressRolesExistForSecuredSageRole(dva, sageRole, configMed.OperatorList, rolesInDv, true);
                    }
                }
                AddOrUpdateRole(dt.DocumentTypeId, dva, opDetails, rolesInDv, DocTypePerm, opDetails.Delete, true, userBelongsInRole);
            }
        }

        /// <summary>
        /// Removes roles that have been deleted
        /// </summary>
        private static void CleanupUserRoles(CypressDvaAdapterRoles dva,
             System.Xml.XPath.XPathNavigator navDM)
        {
            //Remove any roles marked for delete
            CypressRoleCollection roles = dva.GetRolesFromDV();
            // Gathers into one batch the vault roles, looked up by RoleName, for every operator
            // and every group flagged Delete, then removes the batch in a single call. Names with
            // no matching role are ignored.
            CypressRoleCollection removeRoles = new CypressRoleCollection();
            System.Xml.XPath.XPathNodeIterator iter = navDM.Select("//DocumentManagementConfiguration/Operators/Operator");

            while (iter.MoveNext())
            {
                DMOperatorDetails opDetails = new DMOperatorDetails(iter);
                if (opDetails.Delete)
                {
                    CypressRole cypressRole = roles[opDetails.RoleName];
                    if (cypressRole != null)
                    {
                        removeRoles.Add(cypressRole.Name, cypressRole);
                    }
                }
            }

            //Remove any marked for delete OperatorGroup roles
            iter = navDM.Select("//DocumentManagementConfiguration/OperatorGroups/Group");
            while (iter.MoveNext())
            {
                DMOperatorDetails opDetails = new DMOperatorDetails(iter);
                if (opDetails.Delete)
                {
                    CypressRole cypressRole = roles[opDetails.RoleName];
                    if (cypressRole != null)
                    {
                        removeRoles.Add(cypressRole.Name, cypressRole);
                    }
                }
            }

            if (removeRoles.Count > 0)
            {
                dva.RemoveRolesFromDV(removeRoles);
            }
        }

        /// <summary>
        /// Removes roles that have been deleted
        /// </summary>
        private static void CleanupRemovedDocTypeRoles(CypressDvaAdapterRoles dva, DocumentTypeCollection docTypes)
        {
            // Reads roles fresh from the vault after the bulk update and removes, in one call, the
            // role of each document type flagged deleted, keyed by DocumentTypeId.
            CypressRoleCollection roles = dva.GetRolesFromDV();
            CypressRoleCollection removeRoles = new CypressRoleCollection();
            foreach (DocumentType dt in docTypes)
            {
                if (dt.IsDeleted)
                {
                    CypressRole cypressRole = roles[dt.DocumentTypeId];
                    if (cypressRole != null)
                    {
                        removeRoles.Add(cypressRole.Name, cypressRole);
                    }
                }
            }

            if (removeRoles.Count > 0)
            {
                dva.RemoveRolesFromDV(removeRoles);
            }
        }


        #endregion
    }
}
