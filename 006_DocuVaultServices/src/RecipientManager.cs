using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

using Sage.Diagnostics;
using VelraZo.CypressDVAAdapters;


namespace DocuVaultServices
{
    /// <summary>
    /// Represents the recipient manager that configures all the recipients in the Cypress DV
    /// </summary>
    public class RecipientManager : IConfigureCypressResource
    {
        private String _dvName;

        /// <summary>
        /// Initialize a new recipient manager with the specified DV configuration (profile) name
        /// </summary>
        /// <param name="dvName">The DV configuration (profile) name</param>
        public RecipientManager(String dvName)
        {
            _dvName = dvName;
        }

        /// <summary>
        /// Configures the Cypress DV recipients with the recipients defined in the DMXml file using defaults if the profile
        /// has not been configured
        /// </summary>
        public ConfigureResult Configure(CypressDvaAdapterResources dvaAdapter, Boolean isDVConfigured, IXPathNavigable navDMXml)
        {
            ArgumentValidator.ValidateNonNullReference(navDMXml, "navDMXml", "RecipientManager.Configure");

            // Create the adapter recipient object
            CypressDvaAdapterRecipients dvaRecipients = new CypressDvaAdapterRecipients(dvaAdapter.Dva,
                dvaAdapter.MachineName, dvaAdapter.DVName);

            // create an navigator into the schema
            // The navigator is created over the supplied document, so in-memory content is used
            // as it stands.
            XPathNavigator navDM = navDMXml.CreateNavigator();
            
            // A configured profile is reconciled against existing recipients. An unconfigured one
            // is populated in bulk from scratch.
            if (isDVConfigured)
            {
                UpdateRecipients(dvaRecipients, navDM, _dvName);
            }
            else
            {
                CreateDefaultRecipients(dvaRecipients, navDM, _dvName);
            }

            // Create the result to return
            ConfigureResult configResult = new ConfigureResult();
            // Recipients are written directly through the adapter, so this result only reports
            // completion.
            configResult.Add(new ResourceImportInfo(true));
            
            return configResult;
        }

        private static void UpdateRecipients(CypressDvaAdapterRecipients dva, XPathNavigator navDM, String dvName)
        {
            // get a collection of existing recipients from the Cypress DV site
            CypressRecipientCollection recipsCypress = dva.GetRecipientsFromDV();

            // Look at both individual operators and operator groups. In Cypress, a recipient
            // is both an individual and a group of people
            UpdateRecipient(dva, recipsCypress, navDM, true, dvName);
            // Groups are processed after individual operators. Both share one snapshot of the
            // existing recipients taken before any change, so recipients added during this run are
            // not in it.
            UpdateRecipient(dva, recipsCypress, navDM, false, dvName);
        }

        private static void UpdateRecipient(CypressDvaAdapterRecipients dva,
            CypressRecipientCollection recips, XPathNavigator navDM, bool updateForSingleOperator, String dvName)
        {
            XPathNodeIterator iter;
            if (updateForSingleOperator)
            {
                iter = navDM.Select("//DocumentManagementConfiguration/Operators/Operator");
            }
            else
            {
                iter = navDM.Select("//DocumentManagementConfiguration/OperatorGroups/Group");
            }

            while (iter.MoveNext())
            {
                DMOperatorDetails opDetails = new DMOperatorDetails(iter);

                // A lookup that finds no match is treated as null and falls through to the old
                // name, which covers a renamed operator.
                CypressRecipient recip = recips[opDetails.Name];
                // Check using the old name (to cover name changes)
                if (recip == null)
                {
                    recip = recips[opDetails.OldName];
                }

                if (recip != null)
                {
                    // If the recipient has no users, we will not be able
                    // to edit identities. Therefore we delete and rebuild
                    // the recipient entirely
                    if (opDetails.Delete)
                    {
                        dva.RemoveRecipientFromDV(recip);
                    }
                    else if (recip.Identity.Users.Count == 0)
                    {
                        // Remove the existing recipient
                        dva.RemoveRecipientFromDV(recip);

                        // Create a new one
                        CypressRecipient newRecip = GetNewRecipientForOperator(opDetails, dvName);

                        // Update Cypress DV with the new recipient
                        dva.AddRecipientToDV(newRecip);
                    }
                    else
                    {
                        // As updating recipients which are not a single operator
                        // is limited to the addition and removal of users
                        if (!updateForSingleOperator)
                        {
                            // Only groups have users added or removed. Individual operators only
                            // have their existing users rewritten.
                            UpdateGroupIdentity(dva, recip, opDetails);
                        }

                        // If the name has changed, we must rename it
                        if (String.Compare(opDetails.Name, recip.Name, true) != 0)
                        {
                            dva.RenameRecipientInDV(recip.Name, opDetails.Name);
                            // The local name is kept in step with the archive so the updates that
                            // follow address the renamed recipient.
                            recip.Name = opDetails.Name;
                        }
                        
                        UpdateRecipientIdentity(dva, recip, opDetails);
                        UpdateEmailSettings(dva, recip, opDetails);
                    }
                }
                else
                {
                    // Deleting an operator that does not exist in the archive does nothing.
                    if (!opDetails.Delete)
                    {
                        // This is a new operator (from DMConfiguration.xml) not in the Cypress DV yet
                        // Create a new one
                        CypressRecipient newRecip = GetNewRecipientForOperator(opDetails, dvName);

                        // Update Cypress DV with the new recipient
                        dva.AddRecipientToDV(newRecip);
                    }
                }
            }
        }

        private static void AddRecipientIdentities(DMOperatorDetails opDetails, CypressRecipient newRecip)
        {
            foreach (DMIdentity dmIDent in opDetails.Identities)
            {
                CypressUser user = new CypressUser(dmIDent.Domain, dmIDent.LogonId);
                // Users are keyed by full name, so a duplicate identity in the configuration fails
                // on Add.
                newRecip.Identity.Users.Add(user.FullName, user);
            }
        }

        private static void AddRecipientEmailSettings(DMOperatorDetails opDetails, CypressRecipient newRecip)
        {
            newRecip.EmailSettings.Emails.Add(opDetails.Email);
            newRecip.EmailSettings.Notification.NotifyAddress = opDetails.Email;
            newRecip.EmailSettings.Notification.Language = "English (United States)";
            // The locale is fixed to match the fixed US English language setting.
            newRecip.EmailSettings.Notification.Locale = "1033";
            newRecip.EmailSettings.Notification.SenderConditions.JobCompleted = true;
            newRecip.EmailSettings.Notification.SenderConditions.JobFailed = true;
            newRecip.EmailSettings.Notification.SenderNotification = SenderNotification.Email;
        }

        private static void AddRecipientInboxes(DMOperatorDetails opDetails, CypressRecipient newRecip, String dvName)
        {
            CypressRoleItem roleItem = new CypressRoleItem(opDetails.RoleName, dvName,
                CypressPermissions.Add | CypressPermissions.Read);

            CypressInbox inboxDefault = new CypressInbox();
            inboxDefault.Name = "<Default>";
            inboxDefault.AllowDeleteByOwner = false;
            // Every inbox keeps items for 120 days, does not let the owner delete them, and has no
            // limit on generations.
            inboxDefault.DaysToRetain = 120;
            inboxDefault.MaxGenerations = -1;		// Infinite
            inboxDefault.Priority = 75;				// Normal
            inboxDefault.SenderNotification = SenderNotification.Email;
            // One role item instance is shared by all three inboxes.
            inboxDefault.Security.Roles.Add(roleItem.Name, roleItem);
            newRecip.Inboxes.Add(inboxDefault.Name, inboxDefault);

            CypressInbox inboxAction = new CypressInbox();
            inboxAction.Name = "Action required";
            inboxAction.AllowDeleteByOwner = false;
            inboxAction.DaysToRetain = 120;
            inboxAction.MaxGenerations = -1;		// Infinite
            inboxAction.Priority = 50;				// High
            inboxAction.SenderNotification = SenderNotification.Email;
            inboxAction.Security.Roles.Add(roleItem.Name, roleItem);
            newRecip.Inboxes.Add(inboxAction.Name, inboxAction);

            CypressInbox inboxInfo = new CypressInbox();
            inboxInfo.Name = "For your information";
            inboxInfo.AllowDeleteByOwner = false;
            inboxInfo.DaysToRetain = 120;
            inboxInfo.MaxGenerations = -1;			// Infinite
            inboxInfo.Priority = 50;				// High
            inboxInfo.SenderNotification = SenderNotification.Email;
            inboxInfo.Security.Roles.Add(roleItem.Name, roleItem);
            newRecip.Inboxes.Add(inboxInfo.Name, inboxInfo);
        }

        private static void AddRecipientSecurity(DMOperatorDetails opDetails, CypressRecipient newRecip, String dvName)
        {
			// Every recipient gets DMUser with add and read, while its own role also gets update.
			CypressRoleItem roleItem = new CypressRoleItem("DMUser", dvName,
				CypressPermissions.Add | CypressPermissions.Read);
			newRecip.Security.Roles.Add(roleItem.Name, roleItem);
			
			CypressRoleItem managerRoleItem = new CypressRoleItem(opDetails.RoleName, dvName,
				CypressPermissions.Add | CypressPermissions.Read | CypressPermissions.Update);
			newRecip.Security.Roles.Add(managerRoleItem.Name, managerRoleItem);
        }

        /// <summary>
        /// Builds a complete recipient from the configuration: identities, email, three inboxes and
        /// security. This is used both for new recipients and for ones being rebuilt.
        /// </summary>
        private static CypressRecipient GetNewRecipientForOperator(DMOperatorDetails opDetails, String dvName)
        {
            CypressRecipient newRecip = new CypressRecipient();
            newRecip.Name = opDetails.Name;

            AddRecipientIdentities(opDetails, newRecip);
            AddRecipientEmailSettings(opDetails, newRecip);
            AddRecipientInboxes(opDetails, newRecip, dvName);
            AddRecipientSecurity(opDetails, newRecip, dvName);  

            return newRecip;
        }

        private static void UpdateGroupIdentity(CypressDvaAdapterRecipients dva,
            CypressRecipient recipient, DMOperatorDetails opDetails)
        {
            foreach (DMIdentity dmIDent in opDetails.Identities)
            {
                if (dmIDent.Delete)
                {
                    // Removing an identity that is not present is skipped, not treated as an
                    // error.
                    if (recipient.Identity.Users.Contains(dmIDent.FullName))
                    {
                        recipient.Identity.Users.Remove(dmIDent.FullName);
                    }
                    continue;
                }

                // Check if the operator identity already exists in collection.
                // If operator does not exist, create CypressUser object and
                // and add to Cypress" Recipient Identity Users collection.
                if (!recipient.Identity.Users.Contains(dmIDent.FullName))
                {
                    CypressUser user = new CypressUser(dmIDent.Domain, dmIDent.LogonId);
                    recipient.Identity.Users.Add(user.FullName, user);
                }
            }

            dva.UpdateRecipientInDV(recipient);
        }

        private static void UpdateRecipientIdentity(CypressDvaAdapterRecipients dva,
            CypressRecipient recipient, DMOperatorDetails opDetails)
        {
            // Each existing user is looked up in the configuration by account name. Only matches
            // that are valid are rewritten, and the rest are left as they are.
            foreach (CypressUser user in recipient.Identity.Users)
            {
                DMOperatorDetails checkDetails = new DMOperatorDetails(
                    opDetails.NavOperatorDm, user.AccountName);

                // if valid, update values
                if (checkDetails.IsValid)
                {
                    user.AccountName = checkDetails.LogonId;
                    user.DomainName = checkDetails.Domain;
                }
            }

            dva.UpdateRecipientInDV(recipient);
        }

        private static void UpdateEmailSettings(CypressDvaAdapterRecipients dva,
            CypressRecipient recipient, DMOperatorDetails opDetails)
        {
            // The address list is replaced, so any extra addresses set in the archive are lost and
            // only the configured address remains.
            recipient.EmailSettings.Emails.Clear();
            recipient.EmailSettings.Emails.Add(opDetails.Email);
            recipient.EmailSettings.Notification.NotifyAddress = opDetails.Email;

            // Each update helper saves the recipient on its own, so a single recipient can be
            // written to the archive up to three times.
            dva.UpdateRecipientInDV(recipient);
        }

        private void CreateDefaultRecipients(CypressDvaAdapterRecipients dva, XPathNavigator navDM,
            String dvName)
        {
            CreateRecipientsForOperatorsOrOperatorGroups(dva, navDM,
                "//DocumentManagementConfiguration/Operators/Operator", dvName);

            CreateRecipientsForOperatorsOrOperatorGroups(dva, navDM,
                "//DocumentManagementConfiguration/OperatorGroups/Group", dvName);
        }

        private static void CreateRecipientsForOperatorsOrOperatorGroups(CypressDvaAdapterRecipients dva,
            XPathNavigator navDM, String xpathExprOpsOrGroups, String dvName)
        {
            XPathNodeIterator iter = navDM.Select(xpathExprOpsOrGroups);
            CypressRecipientCollection coll = new CypressRecipientCollection();
            
            // Entries marked for deletion are still created here, because on a first configuration
            // the Delete flag is not checked.
            while (iter.MoveNext())
            {
                DMOperatorDetails opDetails = new DMOperatorDetails(iter);

                // Create a cypress recipient object from the item
                CypressRecipient newRecip = GetNewRecipientForOperator(opDetails, dvName);

                // Add the new cypress operator to the collection
                coll.Add(newRecip.Name, newRecip);
            }

            // Nothing is sent when the configuration defines no entries of this kind.
            if (coll.Count > 0)
            {
                // Update Cypress DV with the new recipients
                dva.AddRecipientsToDV(coll);
            }    
        }
    }
}
