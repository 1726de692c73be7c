/*
 * Receives security change messages as XML type descriptors and applies them to DocuVault roles,
 * recipients and the DM configuration held by ConfigurationMediatorLight. SynchWithSageSecurity
 * reads the TargetId, connects a roles adapter, builds a recipients adapter on that connection and
 * dispatches to a user or role handler. The handlers edit role member and security lists, push
 * them to DV and then change operators, groups and DM security, which SaveDmXml persists. Both
 * public methods return response XML strings and turn exceptions thrown inside their try blocks
 * into error responses.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml;
using VelraZo.DMCommon;
using VelraZo.DMBusiness;
using VelraZo.DMItems;
using VelraZo.DMItemLists;
using VelraZo.CypressDVAAdapters;
using VelraZo.DMData;
using VelraZo.DMSecurityManager;
using Sage.Messaging;

namespace DocuVaultServices
{
    /// <summary>
    /// Stateless apart from what it reads and writes through ConfigurationMediatorLight and the DV
    /// adapters, so every private helper is static and gets its adapters and mediator as
    /// parameters.
    /// </summary>
    public class SageSecurityIntegrator : ISageSecurityIntegrator
    {
        /// <summary>
        /// Returns SuccessResponse XML when the SageSecurityUpgraded setting is true, and
        /// ErrorResponse XML when it is false or when reading the configuration throws.
        /// </summary>
        public string IsSageSecurityApplied()
        {
            // Defaults to success, so only a false flag or an exception changes the result.
            string retVal = new SuccessResponse().Xml;
            try
            {
                ConfigurationMediatorLight configurationMediator = ConfigurationMediatorLight.Instance(new ConfigureDVMediatorServer());
                if (!configurationMediator.ConfigurationSettings.SageSecurityUpgraded)
                {
                    retVal = (new ErrorResponse()).Xml;
                }
            }
            catch (Exception error)
            {
                // The exception is wrapped into an ErrorResponse carrying the error, so the caller
                // gets XML instead of a thrown exception.
                return (new ErrorResponse(error)).Xml;
            }
            return retVal;
        }

        /// <summary>
        /// When DocuVault is not configured nothing is touched and success is returned. A TargetId
        /// that matches none of the four cases also returns success, after connecting and
        /// disconnecting.
        /// </summary>
        public string SynchWithSageSecurity(string xmlTypeDescriptor)
        {
            string retVal;
            // Built before the try block, so an exception from parsing the descriptor is not
            // turned into an ErrorResponse and reaches the caller.
            MessageTypeDescriptorReader msgReader = new MessageTypeDescriptorReader(xmlTypeDescriptor);
            ConfigurationMediatorLight configurationMediator;
            // Starts as null so the finally block can tell whether an adapter was ever created.
            CypressDvaAdapterRoles dvaRoles = null;
            CypressDvaAdapterRecipients dvaRecips = null;
            try
            {
                configurationMediator = ConfigurationMediatorLight.Instance(new ConfigureDVMediatorServer());
                if (configurationMediator.ConfigurationSettings.IsDocuvaultConfigured)
                {
                    // TargetId picks which handler runs. The message id attached to an error
                    // response comes from the reader's MessageId.
                    string messageId = msgReader["TargetId"];
                    if (string.IsNullOrEmpty(messageId))
                    {
                        string errMessage = string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.msgInvalidInputParamX, "MessageId");
                        retVal = (new ErrorResponse(msgReader.MessageId, new MessageTargetException(errMessage))).Xml;
                        // The early return still runs the finally block, but dvaRoles is still
                        // null here, so no disconnect happens.
                        return retVal;
                    }
                    dvaRoles = new CypressDvaAdapterRoles();
                    // The recipients adapter reuses this connection's Dva, machine name and DV
                    // name, so only the roles adapter needs disconnecting.
                    dvaRoles.Connect("DocuVault", "127.0.0.1");
                    dvaRecips = new CypressDvaAdapterRecipients(dvaRoles.Dva, dvaRoles.MachineName, dvaRoles.DVName);
                    // Both user messages share one handler and both role messages share another.
                    // Each handler checks the id again to choose between update and delete.
                    switch (messageId)
                    {
                        case "SecurityUserUpdated":
                        case "SecurityUserDeleted":
                            ProcessSageUserMessage(msgReader, messageId, configurationMediator, dvaRoles, dvaRecips);
                            break;
                        case "SecurityRoleDeleted":
                        case "SecurityRoleUpdated":
                            ProcessSageRoleMessage(msgReader, messageId, configurationMediator, dvaRoles);
                            break;
                    }
                }
                // Reached both after a handled message and when DocuVault is not configured.
                retVal = (new SuccessResponse()).Xml;
            }
            catch (Exception error)
            {
                // The message is logged before the error is turned into an ErrorResponse.
                DMBaseException.LogError(error.Message);
                retVal = (new ErrorResponse(error)).Xml;
            }
            finally
            {
                // Runs on success, on error and on the early return. If Connect threw after the
                // adapter was built, Disconnect is still called.
                if (dvaRoles != null) dvaRoles.Disconnect();
            }
            return retVal;
        }

        #region Private Methods

        /// <summary>
        /// Builds the SageRole from the reader through SecurityManager. Any other message id leaves
        /// the role unprocessed.
        /// </summary>
        private static void ProcessSageRoleMessage(MessageTypeDescriptorReader reader, string sageSecurityMessageId, ConfigurationMediatorLight configMed, CypressDvaAdapterRoles dvaRoles)
        {
            SageRole roleChanged = SecurityManager.GetSageRoleFromMtdReader(reader);
            if (sageSecurityMessageId == "SecurityRoleDeleted")
            {
                ProcessSageRoleDeleted(dvaRoles, configMed, roleChanged);
            }
            else if (sageSecurityMessageId == "SecurityRoleUpdated")
            {
                ProcessSageRoleUpdated(dvaRoles, configMed, roleChanged);
            }
        }

        /// <summary>
        /// Validates the identity before changing anything. An invalid identity throws
        /// MessageTargetException, which the caller's catch turns into an error response.
        /// </summary>
        private static void ProcessSageUserMessage(MessageTypeDescriptorReader reader, string sageSecurityMessageId, ConfigurationMediatorLight configMed, CypressDvaAdapterRoles dvaRoles, CypressDvaAdapterRecipients dvaRecips)
        {
            SageUserIdentity sageUserIdent = new SageUserIdentity(reader);
            if (!sageUserIdent.IsValid)
            {
                string errMessage = string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.msgInvalidInputParamX, "Sage User Identity");
                throw new MessageTargetException(errMessage);
            }
            if (sageSecurityMessageId == "SecurityUserUpdated")
            {
                ProcessSageUserUpdated(dvaRoles, dvaRecips, configMed, sageUserIdent);
            }
            else if (sageSecurityMessageId == "SecurityUserDeleted")
            {
                ProcessSageUserDeleted(dvaRoles, dvaRecips, configMed, sageUserIdent);
            }
        }


        /// <summary>
        /// Maps the Sage role id to a Cypress role name through DmSecurityHelper, then looks that
        /// name up in a fresh role list fetched from DV. Returns null when there is no mapped name
        /// or DV returns no collection.
        /// </summary>
        private static CypressRole GetCypressRoleForSageRole(SageRole sgRole, CypressDvaAdapterRoles dvaRoles)
        {
            CypressRole roleToLookFor = null;
            string cypressRoleName = DmSecurityHelper.GetCypressRoleNameForSageId(sgRole.RoleId);
            if (!string.IsNullOrEmpty(cypressRoleName))
            {
                CypressRoleCollection rolesInDv = dvaRoles.GetRolesFromDV();
                if (rolesInDv != null) roleToLookFor = rolesInDv[cypressRoleName];
            }
            return roleToLookFor;
        }

        /// <summary>
        /// Added users get Add and removed users get Delete on every securable document type role.
        /// UpdateDocTypeRoleForSageUser then checks effective security before applying each action.
        /// </summary>
        private static void UpdateCypressDocTypeRolesForChangesToSageRoleMembers(CypressDvaAdapterRoles dvaRoles, ConfigurationMediatorLight configMed, SageUserCollection addedMembers, SageUserCollection removedMembers)
        {
            foreach (SageUser user in addedMembers)
            {
                SageUserIdentity userIdent = new SageUserIdentity(user);
                UpdateDocTypeRolesForSageUser(dvaRoles, configMed, userIdent, UpdateRoleAction.Add);
            }
            foreach (SageUser user in removedMembers)
            {
                SageUserIdentity userIdent = new SageUserIdentity(user);
                UpdateDocTypeRolesForSageUser(dvaRoles, configMed, userIdent, UpdateRoleAction.Delete);
            }
        }

        /// <summary>
        /// Changes the user-to-role link in DM security across all document types for each added or
        /// removed user, then persists once at the end.
        /// </summary>
        private static void UpdateDMXmlForChangesToSageRoleMembers(SageRole roleUpdated, CypressDvaAdapterRoles dvaRoles, ConfigurationMediatorLight configMed, SageUserCollection addedMembers, SageUserCollection removedMembers)
        {
            foreach (SageUser user in addedMembers)
            {
                DmSecurityHelper.AddSageUserToSageRoleInDmSecurity(user.SageUserId, roleUpdated.RoleId, configMed.DocumentTypeList.DocTypeCollection, configMed.Security);
            }
            foreach (SageUser user in removedMembers)
            {
                DmSecurityHelper.RemoveSageUserFromSageRoleInDmSecurity(user.SageUserId, roleUpdated.RoleId, configMed.DocumentTypeList.DocTypeCollection, configMed.Security);
            }
            SaveDmXml(configMed);
        }

        /// <summary>
        /// Compares by FullName against the DV member keys. Example: Sage members A and B, DV list
        /// holds A: only B is returned, keyed by its SageUserId.
        /// </summary>
        private static SageUserCollection GetMembersAddedToRole(CypressRole roleInDv, SageRole roleUpdated)
        {
            SageUserCollection addedMembers = new SageUserCollection();
            foreach (SageUser member in roleUpdated.Members)
            {
                if (!roleInDv.MemberList.Contains(member.FullName))
                {
                    addedMembers.Add(member.SageUserId, member);
                }
            }
            return addedMembers;
        }

        /// <summary>
        /// Works the other way round: DV members whose domain and account are not in the Sage role.
        /// Only those that resolve to a known operator are returned, because the SageUser is
        /// rebuilt from the operator's stored ids.
        /// </summary>
        private static SageUserCollection GetMembersRemovedFromRole(CypressRole roleInDv, SageRole roleUpdated, ConfigurationMediatorLight configMed)
        {
            SageUserCollection removedMembers = new SageUserCollection();
            foreach (CypressUser user in roleInDv.MemberList)
            {
                if (!roleUpdated.Members.Contains(user.DomainName, user.AccountName))
                {
                    DMOperator oper = configMed.OperatorList.GetDMOperatorForCredentials(user.DomainName, user.AccountName);
                    if (oper != null)
                    {
                        // Built from operator data so the removed member carries the Sage id that
                        // the DM security and document type updates need.
                        SageUser removedMember = new SageUser(oper.SageUserId, oper.SageUserName, oper.LogonId, oper.Domain, false);
                        removedMembers.Add(removedMember.SageUserId, removedMember);
                    }
                }
            }
            return removedMembers;
        }

        private static void ProcessSageRoleUpdated(CypressDvaAdapterRoles dvaRoles, ConfigurationMediatorLight configMed, SageRole roleUpdated)
        {
            // A Sage role with no mapped Cypress role in DV is ignored entirely.
            CypressRole roleInDv = GetCypressRoleForSageRole(roleUpdated, dvaRoles);
            if (roleInDv != null)
            {
                // Does Cypress role member list need update (additions?).
                // Does Cypress role member list need update (deletions?).
                SageUserCollection added = GetMembersAddedToRole(roleInDv, roleUpdated);
                foreach (SageUser user in added)
                {
                    // New members enter the DV role with Modify permission, keyed by FullName.
                    CypressUser idCypUser = new CypressUser(user.Domain, user.WindowsLogonId, CypressPermissions.Modify);
                    roleInDv.MemberList.Add(idCypUser.FullName, idCypUser);
                }
                // Computed after the additions. Newly added users are in the Sage role's members,
                // so they are not counted as removed.
                SageUserCollection removed = GetMembersRemovedFromRole(roleInDv, roleUpdated, configMed);
                foreach (SageUser user in removed)
                {
                    roleInDv.MemberList.Remove(user.FullName);
                }
                // One DV update covers both the additions and the removals. The DM XML changes and
                // the document type role changes follow, in that order.
                dvaRoles.UpdateRoleInDV(roleInDv);
                UpdateDMXmlForChangesToSageRoleMembers(roleUpdated, dvaRoles, configMed, added, removed);
                UpdateCypressDocTypeRolesForChangesToSageRoleMembers(dvaRoles, configMed, added, removed);
            }
        }

        /// <summary>
        /// Removes each member from document type roles first, then deletes the mapped Cypress role
        /// from DV and the Sage role from DM security, then saves.
        /// </summary>
        private static void ProcessSageRoleDeleted(CypressDvaAdapterRoles dvaRoles, ConfigurationMediatorLight configMed, SageRole roleDeleted)
        {
            foreach (SageUser user in roleDeleted.Members)
            {
                SageUserIdentity userIdent = new SageUserIdentity(user);
                UpdateDocTypeRolesForSageUser(dvaRoles, configMed, userIdent, UpdateRoleAction.Delete);
            }
            // Now remove Cypress role from DV, remove SageRole from DMSecurity,  
            CypressRole roleToDelete = GetCypressRoleForSageRole(roleDeleted, dvaRoles);
            // If no Cypress role is mapped, the DV removal is skipped, but DM security is still
            // cleaned and saved.
            if (roleToDelete != null) dvaRoles.RemoveRoleFromDV(roleToDelete);
            DmSecurityHelper.RemoveSageRoleFromDmSecurity(roleDeleted.RoleId, configMed.DocumentTypeList.DocTypeCollection, configMed.Security);
            SaveDmXml(configMed);
        }

        /// <summary>
        /// An unknown operator means nothing happens. Otherwise the order is: the user's own role,
        /// the user's entries in Sage roles, the document type roles, the recipients, and finally
        /// the operator record, which also saves.
        /// </summary>
        private static void ProcessSageUserDeleted(CypressDvaAdapterRoles dvaRoles, CypressDvaAdapterRecipients dvaRecips, ConfigurationMediatorLight configMed, SageUserIdentity sageUserIdent)
        {
            DMOperator operToDelete = configMed.OperatorList[sageUserIdent.SageId];
            if (operToDelete != null)
            {
                DeleteUserRole(dvaRoles, sageUserIdent);
                UpdateSageRolesForUserChanges(sageUserIdent, UpdateRoleAction.Delete, dvaRoles);
                UpdateDocTypeRolesForSageUser(dvaRoles, configMed, sageUserIdent, UpdateRoleAction.Delete);
                DeleteUserRecipients(dvaRecips, sageUserIdent, operToDelete);
                DeleteUserFromDmSettings(configMed, operToDelete);
            }
        }

        /// <summary>
        /// A user name change only updates SageUserName. A full name change also rewrites DV roles
        /// and recipients. The configuration is saved whenever the operator exists, even if nothing
        /// changed.
        /// </summary>
        private static void ProcessSageUserUpdated(CypressDvaAdapterRoles dvaRoles, CypressDvaAdapterRecipients dvaRecips, ConfigurationMediatorLight configMed, SageUserIdentity sageUserIdent)
        {
            DMOperator operToUpdate = configMed.OperatorList[sageUserIdent.SageId];
            if (operToUpdate != null)
            {
                if (sageUserIdent.SageUserNameChanged)
                {
                    operToUpdate.SageUserName = sageUserIdent.NewSageUserName;
                }
                if (sageUserIdent.FullNameChanged)
                {
                    UpdateUserRoles(dvaRoles, configMed, sageUserIdent);
                    UpdateUserRecipients(dvaRecips, operToUpdate, sageUserIdent);
                    // Overwritten only after the role and recipient updates, which find existing
                    // entries through the identity's old values.
                    operToUpdate.LogonId = sageUserIdent.NewLogonId;
                    operToUpdate.Domain = sageUserIdent.NewDomain;
                }
                SaveDmXml(configMed);
            }
        }

        /// <summary>
        /// Edits the user in the member and security lists of every role that DmSecurityHelper
        /// reports as a Sage role. All of them are sent to DV in one batch, which is skipped when
        /// there are none.
        /// </summary>
        private static void UpdateSageRolesForUserChanges(SageUserIdentity sageUserIdent, UpdateRoleAction updateAction, CypressDvaAdapterRoles dvaRoles)
        {
            CypressRoleCollection sageRoles = DmSecurityHelper.GetSageRolesFromDv(dvaRoles);
            foreach (CypressRole role in sageRoles)
            {
                AddUpdateOrRemoveUserFromRole(sageUserIdent, updateAction, role.MemberList);
                AddUpdateOrRemoveUserFromRole(sageUserIdent, updateAction, role.SecurityList);
            }
            if (sageRoles.Count > 0)
            {
                dvaRoles.UpdateRolesInDV(sageRoles);
            }
        }

        /// <summary>
        /// Updates the user's personal role, then the Sage roles when the full name changed, then
        /// every document type role with the Update action.
        /// </summary>
        private static void UpdateUserRoles(CypressDvaAdapterRoles dvaRoles, ConfigurationMediatorLight configMed, SageUserIdentity sageUserIdent)
        {
            UpdateUserRole(dvaRoles, sageUserIdent);
            if (sageUserIdent.FullNameChanged)
            {
                UpdateSageRolesForUserChanges(sageUserIdent, UpdateRoleAction.Update, dvaRoles);
            }
            UpdateDocTypeRolesForSageUser(dvaRoles, configMed, sageUserIdent, UpdateRoleAction.Update);
        }

        /// <summary>
        /// For Add and Delete, builds the document type's effective security union. Delete excludes
        /// the user's own record, so only permission gained through other records counts. If the
        /// user lacks execute permission, the user is removed; otherwise the requested action is
        /// applied. Update skips the check. With Delete, both branches remove the user.
        /// </summary>
        private static void UpdateDocTypeRoleForSageUser(CypressDvaAdapterRoles dvaRoles, UpdateRoleAction updateAction, SageUserIdentity sageUserIdent, DocumentType docType, CypressRole docTypeRole)
        {
            bool hasPermission = true;
            if (updateAction == UpdateRoleAction.Add || updateAction == UpdateRoleAction.Delete)
            {
                string recordToExcludeId = null;
                if (updateAction == UpdateRoleAction.Delete) recordToExcludeId = sageUserIdent.SageId;
                SecurityItemCollection effectiveSecurity = docType.Security.GetSecurityUnionExcluding(recordToExcludeId, null);
                // Contains is checked first so the indexer is read only for an id that is present.
                hasPermission = effectiveSecurity.Contains(sageUserIdent.SageId) && effectiveSecurity[sageUserIdent.SageId].Permissions[DmSecurityPermissionTypes.DocumentTypeExecutePermission].HasPermission;
            }
            if (!hasPermission)
            {
                UpdateCypressRoleMembers(dvaRoles, sageUserIdent, docTypeRole, UpdateRoleAction.Delete);
            }
            else
            {
                UpdateCypressRoleMembers(dvaRoles, sageUserIdent, docTypeRole, updateAction);
            }
        }

        /// <summary>
        /// Fetches all DV roles once. Each document type's role is looked up by DocumentTypeId.
        /// Deleted or non-securable types, and types with no DV role, are skipped.
        /// </summary>
        private static void UpdateDocTypeRolesForSageUser(CypressDvaAdapterRoles dvaRoles, ConfigurationMediatorLight configMed, SageUserIdentity sageUserIdent, UpdateRoleAction updateAction)
        {
            CypressRoleCollection docTypeRoles = dvaRoles.GetRolesFromDV();
            foreach (DocumentType docType in configMed.DocumentTypeList.DocTypeCollection)
            {
                if (!docType.IsDeleted && SecurableDmObjectDocumentTypeSecurity.IsSecurableDocType(docType))
                {
                    CypressRole docTypeRole = docTypeRoles[docType.DocumentTypeId];
                    if (docTypeRole != null)
                    {
                        UpdateDocTypeRoleForSageUser(dvaRoles, updateAction, sageUserIdent, docType, docTypeRole);
                    }
                }
            }
        }

        /// <summary>
        /// Add builds a new Modify member from the new domain and logon. Update and Delete find the
        /// entry under the old full name when one is known, otherwise under the new one. Delete
        /// drops that entry; Update re-keys it under the FullName recomputed from the new values. A
        /// missing entry is a no-op.
        /// </summary>
        private static void AddUpdateOrRemoveUserFromRole(SageUserIdentity sageUserIdent, UpdateRoleAction updateAction, CypressUserCollection roleMembers)
        {
            CypressUser user;
            if (updateAction == UpdateRoleAction.Add)
            {
                user = new CypressUser(sageUserIdent.NewDomain, sageUserIdent.NewLogonId, CypressPermissions.Modify);
                roleMembers.Add(user.FullName, user);
            }
            else
            {
                string memberRegistered;
                if (!string.IsNullOrEmpty(sageUserIdent.OldFullName))
                    memberRegistered = sageUserIdent.OldFullName;
                else
                    memberRegistered = sageUserIdent.NewFullName;
                if (roleMembers.Contains(memberRegistered))
                {
                    user = roleMembers[memberRegistered];
                    user.AccountName = sageUserIdent.NewLogonId;
                    user.DomainName = sageUserIdent.NewDomain;
                    roleMembers.Remove(memberRegistered);
                    if (updateAction == UpdateRoleAction.Update)
                    {
                        // Re-added under the new key, since the entry was stored under the old
                        // full name.
                        roleMembers.Add(user.FullName, user);
                    }
                }
            }
        }

        /// <summary>
        /// Edits both the member and security lists, then sends a one-role collection to DV.
        /// </summary>
        private static void UpdateCypressRoleMembers(CypressDvaAdapterRoles dvaRoles, SageUserIdentity sageUserIdent, CypressRole roleToUpdate, UpdateRoleAction updateAction)
        {
            AddUpdateOrRemoveUserFromRole(sageUserIdent, updateAction, roleToUpdate.MemberList);
            AddUpdateOrRemoveUserFromRole(sageUserIdent, updateAction, roleToUpdate.SecurityList);
            CypressRoleCollection cypRoles = new CypressRoleCollection();
            cypRoles.Add(roleToUpdate.Name, roleToUpdate);
            if (cypRoles.Count > 0)
            {
                dvaRoles.UpdateRolesInDV(cypRoles);
            }
        }

        /// <summary>
        /// The user's personal role is keyed by logon id, so it is looked up by the old logon id
        /// when known. Its members are updated, and then the role itself is renamed when the logon
        /// id changed.
        /// </summary>
        private static void UpdateUserRole(CypressDvaAdapterRoles dvaRoles, SageUserIdentity sageUserIdent)
        {
            CypressRoleCollection cypRoles = dvaRoles.GetRolesFromDV();
            string logonIdToLookFor;
            if (!string.IsNullOrEmpty(sageUserIdent.OldLogonId))
                logonIdToLookFor = sageUserIdent.OldLogonId;
            else
                logonIdToLookFor = sageUserIdent.NewLogonId;
            CypressRole roleToUpdate = cypRoles[logonIdToLookFor];
            if (roleToUpdate != null)
            {
                UpdateCypressRoleMembers(dvaRoles, sageUserIdent, roleToUpdate, UpdateRoleAction.Update);
                if (sageUserIdent.LogonIdChanged)
                {
                    Collection<StringPair> users = new Collection<StringPair>();
                    users.Add(new StringPair(sageUserIdent.OldLogonId, sageUserIdent.NewLogonId));
                    // Sent as an old-to-new pair of names.
                    dvaRoles.RenameRolesInDV(users);
                }
            }
        }

        /// <summary>
        /// Tries the new logon id first and falls back to the old one, then removes whichever role
        /// was found.
        /// </summary>
        private static void DeleteUserRole(CypressDvaAdapterRoles dvaRoles, SageUserIdentity sageUserIdent)
        {
            CypressRoleCollection cypRoles = dvaRoles.GetRolesFromDV();
            CypressRole roleToDelete = cypRoles[sageUserIdent.NewLogonId];
            if ((roleToDelete == null) && (!string.IsNullOrEmpty(sageUserIdent.OldLogonId)))
            {
                roleToDelete = cypRoles[sageUserIdent.OldLogonId];
            }
            if (roleToDelete != null)
            {
                CypressRoleCollection usersAndGroupsToUpdate = new CypressRoleCollection();
                usersAndGroupsToUpdate.Add(roleToDelete.Name, roleToDelete);
                dvaRoles.RemoveRolesFromDV(usersAndGroupsToUpdate);
            }
        }

        /// <summary>
        /// The operator's own recipient is keyed by the operator's Name.
        /// </summary>
        private static void DeleteIndividualRecipient(CypressDvaAdapterRecipients dvaRecips, CypressRecipientCollection recipsInDv, DMOperator oper)
        {
            if (recipsInDv.Contains(oper.Name))
            {
                dvaRecips.RemoveRecipientFromDV(recipsInDv[oper.Name]);
            }
        }

        /// <summary>
        /// Looks for the old full name when it changed, otherwise the new one. Each recipient whose
        /// identity users contain that name loses the entry; for an update, it gets a replacement
        /// built from the new domain and logon. Only the recipients that were touched are sent to
        /// DV.
        /// </summary>
        private static void UpdateRecipientIdentity(bool delete, CypressDvaAdapterRecipients dvaRecips, CypressRecipientCollection recipsInDv, SageUserIdentity sageUserIdent)
        {
            string nameToLookFor;
            if (sageUserIdent.FullNameChanged)
                nameToLookFor = sageUserIdent.OldFullName;
            else
                nameToLookFor = sageUserIdent.NewFullName;
            CypressRecipientCollection updated = new CypressRecipientCollection();
            foreach (CypressRecipient recip in recipsInDv)
            {
                if (recip.Identity.Users.Contains(nameToLookFor))
                {
                    if (delete)
                    {
                        recip.Identity.Users.Remove(nameToLookFor);
                    }
                    else
                    {
                        recip.Identity.Users.Remove(nameToLookFor);
                        CypressUser updUser = new CypressUser(sageUserIdent.NewDomain, sageUserIdent.NewLogonId);
                        recip.Identity.Users.Add(updUser.FullName, updUser);
                    }
                    updated.Add(recip.Name, recip);
                }
            }
            if (updated.Count > 0)
                dvaRecips.UpdateRecipientsInDV(updated);
        }

        /// <summary>
        /// Both steps use one recipient snapshot. The user is first taken out of shared recipient
        /// identities, then the operator's own recipient is removed.
        /// </summary>
        private static void DeleteUserRecipients(CypressDvaAdapterRecipients dvaRecips, SageUserIdentity sageUserIdent, DMOperator oper)
        {
            CypressRecipientCollection recipsInDv = dvaRecips.GetRecipientsFromDV();
            UpdateRecipientIdentity(true, dvaRecips, recipsInDv, sageUserIdent);
            DeleteIndividualRecipient(dvaRecips, recipsInDv, oper);
        }

        private static void UpdateUserRecipients(CypressDvaAdapterRecipients dvaRecips, DMOperator operToUpdate, SageUserIdentity sageUserIdent)
        {
            CypressRecipientCollection recipsInDv = dvaRecips.GetRecipientsFromDV();
            UpdateRecipientIdentity(false, dvaRecips, recipsInDv, sageUserIdent);
        }

        /// <summary>
        /// Clears IntendedSetupMode and sets OverridePersistToDv before Save. Every path that
        /// changes DM configuration ends here.
        /// </summary>
        private static void SaveDmXml(ConfigurationMediatorLight configMed)
        {
            configMed.ConfigurationSettings.IntendedSetupMode = false;
            configMed.OverridePersistToDv = true;
            configMed.Save();
        }

        /// <summary>
        /// Removes the operator, then its membership in each operator group, then its DM security
        /// entries across document types, and saves once.
        /// </summary>
        private static void DeleteUserFromDmSettings(ConfigurationMediatorLight configMed, DMOperator operToDelete)
        {
            configMed.OperatorList.Remove(operToDelete.SageUserId);
            foreach (OperatorGroup grp in configMed.OperatorGroupList)
            {
                if (grp.HasMember(operToDelete.SageUserId))
                {
                    grp.RemoveMember(operToDelete.SageUserId);
                }
            }
            DmSecurityHelper.RemoveSageUserFromDmSecurity(operToDelete.SageUserId, configMed.DocumentTypeList.DocTypeCollection, configMed.Security);
            SaveDmXml(configMed);
        }

        #endregion Private Methods

    }
}
