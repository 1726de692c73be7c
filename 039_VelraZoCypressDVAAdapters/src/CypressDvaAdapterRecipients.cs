using System;
using Sage.Diagnostics;
using Cypress.DVA;
using System.IO;
using System.Xml;
using System.Globalization;
using System.Collections.ObjectModel;
using VelraZo.DMCommon;

namespace VelraZo.CypressDVAAdapters
{
    /// <summary>
    /// This class is responsible for wrapping the Cypress DVA recipients API so it is easier to manage adding/removing recipients and inboxes.
    /// </summary>
    public class CypressDvaAdapterRecipients : CypressDvaAdapterResources
    {
        public CypressDvaAdapterRecipients()
        {
        }

        public CypressDvaAdapterRecipients(CypressDVAClass dva, string machineName, string dvName)
        {
            Dva = dva;
            MachineName = machineName;
            DVName = dvName;            
        }       

        #region Public methods
        /// <summary>
        /// This gets the recipients from the cypress dv back in an adapter object.
        /// </summary>
        /// <returns></returns>
        public CypressRecipientCollection GetRecipientsFromDV()
        {
            CypressRecipientCollection recips = new CypressRecipientCollection();

            string recipPath = "";
            try
            {
                // The export writes DocuVault_address_book.xml into the export folder; the empty
                // resource name is passed as it is.
                Export(DvaExportTypes.Recipient, "");         
                recipPath = GetFullPathToXmlFileName("DocuVault_address_book.xml");
                XmlDocument doc = new XmlDocument();
                // Turning off the resolver stops the loader from fetching external DTDs or
                // entities.
                doc.XmlResolver = null;
                doc.Load(recipPath);

                // yet another case of the recipient doc being  different.
                recips.FromXml(doc.OuterXml);
            }
            finally
            {
                // The exported file is deleted even if loading or parsing it fails.
                if (!String.IsNullOrEmpty(recipPath) && File.Exists(recipPath))
                    File.Delete(recipPath);
            }
            return recips;
        }
        /// <summary>
        /// This method passes the recipient XML contained in the recipients object to the DV and adds the recicpient.
        /// </summary>
        /// <param name="recipents"></param>
        public void AddRecipientsToDV(CypressRecipientCollection recipients)
        {
            ArgumentValidator.ValidateNonNullReference(recipients, "recipients", "CypressDvaAdapterRecipients.AddRecipientsToDV");

            // An empty collection is rejected here instead of importing a file with no recipients.
            if (recipients.Count == 0)
                throw new ArgumentException(Resources.emptyRecipientList);

            string fullXml = GetFullXml(DVName, recipients);
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(fullXml);            
            string outFilePath = GetFullPathToXmlFileName(ResourceNameRecipient, ResourceActionAdd);
            // Leave import type is used for adding, while the update path uses Replace.
            ImportXml(doc, outFilePath, DvaImportTypes.Leave);
        }
        /// <summary>
        /// Wrapper for AddRecipientsToDV() for safety reasons.
        /// </summary>
        /// <param name="recipents"></param>
        public void AddRecipientToDV(CypressRecipient recipient)
        {
            ArgumentValidator.ValidateNonNullReference(recipient, "recipient", "CypressDvaAdapterRecipients.AddRecipientToDV");

            CypressRecipientCollection items = new CypressRecipientCollection();
            // Keyed by recipient name, the same way the collection's other callers use it.
            items.Add(recipient.Name, recipient);
            AddRecipientsToDV(items);
        }
        /// <summary>
        /// This method updates the recipients in the passed in list to the DV from what they were before.
        /// </summary>
        /// <param name="?"></param>
        public void UpdateRecipientsInDV(CypressRecipientCollection recipientsToUpdate)
        {
            ArgumentValidator.ValidateNonNullReference(recipientsToUpdate, "recipientsToUpdate", "CypressDvaAdapterRecipients.UpdateRecipientsInDV");

            if (recipientsToUpdate.Count == 0)
                throw new ArgumentException(Resources.emptyRecipientList);

            string outFilePath = GetFullPathToXmlFileName(ResourceNameRecipient, ResourceActionUpdate);
            string fullXml = GetFullXml(DVName, recipientsToUpdate);
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(fullXml);
            ImportXml(doc, outFilePath, DvaImportTypes.Replace);
        }
        public void UpdateRecipientInDV(CypressRecipient recipientToUpdate)
        {
            ArgumentValidator.ValidateNonNullReference(recipientToUpdate, "recipientToUpdate", "CypressDvaAdapterRecipients.UpdateRecipientInDV");

            CypressRecipientCollection recips = new CypressRecipientCollection();
            recips.Add(recipientToUpdate.Name, recipientToUpdate);
            UpdateRecipientsInDV(recips);
        }
        /// <summary>
        /// Renames recipients in the DV.
        /// </summary>
        public void RenameRecipientsInDV(Collection<StringPair> recipientsToRename)
        {
            ArgumentValidator.ValidateNonNullReference(recipientsToRename, "recipientsToRename", "CypressDvaAdapterRecipients.RenameRecipientsInDV");
            if (recipientsToRename.Count == 0)
                throw new ArgumentException(Resources.emptyRecipientList);
            string outFilePath = GetFullPathToXmlFileName(ResourceNameRecipient, ResourceActionRename);
            RenameResourcesInDV(recipientsToRename, "recipient", outFilePath);
        }
        public void RenameRecipientInDV(string oldName, string newName)
        {
            ArgumentValidator.ValidateNonEmptyString(oldName, "oldName", "CypressDvaAdapterRecipients.RenameRecipientInDV");
            ArgumentValidator.ValidateNonEmptyString(newName, "newName", "CypressDvaAdapterRecipients.RenameRecipientInDV");
            Collection<StringPair> coll = new Collection<StringPair>();
            coll.Add(new StringPair(oldName, newName));
            RenameRecipientsInDV(coll);
        }
        /// <summary>
        /// This method deletes the requested recipients from the DV.
        /// </summary>
        /// <param name="recipientNames"></param>
        public void RemoveRecipientsFromDV(CypressRecipientCollection recipientsToRemove)
        {
            ArgumentValidator.ValidateNonNullReference(recipientsToRemove, "recipientsToRemove", "CypressDvaAdapterRecipients.RemoveRecipientsFromDV");

            if (recipientsToRemove.Count == 0)
                throw new ArgumentException(Resources.emptyRecipientList);

            // The same rule applies to the single-item wrappers through RemoveResourceFromDV,
            // which builds a one-entry collection.
            RemoveResourcesFromDV("recipient", ResourceNameRecipient, recipientsToRemove);
        }
        /// <summary>
        /// This is a safe wrapper for RemoveRecipientsFromDV() so you don't have to build a recipient collection.
        /// </summary>
        /// <param name="recipientName"></param>
        public void RemoveRecipientFromDV(CypressRecipient recipient)
        {
            ArgumentValidator.ValidateNonNullReference(recipient, "recipient", "CypressDvaAdapterRecipients.RemoveRecipientFromDV");
            RemoveResourceFromDV("recipient", ResourceNameRecipient, recipient.Name);
        }

        public void RemoveRecipientFromDV(string recipientName)
        {
            ArgumentValidator.ValidateNonEmptyString(recipientName, "recipientName", "CypressDvaAdapterRecipients.RemoveRecipientFromDV");
            RemoveResourceFromDV("recipient", ResourceNameRecipient, recipientName);
        }
 
        #endregion Public methods

        #region Private methods
        /// <summary>
        /// This gets the full XML required to call a ResourceAction.Add method - the parameter of the
        /// this method is the recipients collection.
        /// </summary>
        /// <param name="dvName"></param>
        /// <param name="recip"></param>
        /// <returns></returns>
        private static string GetFullXml(string dvName, CypressRecipientCollection recipients)
        {
            string refsXml = GetReferencesXml(recipients);

            // Builds <docuvault_settings docuvault_name="dv">recipients
            // references</docuvault_settings>; dvName is inserted without XML escaping.
            return string.Format(CultureInfo.InvariantCulture, "<{0} {1}=\"{2}\">{3}{4}</{0}>", "docuvault_settings",
                "docuvault_name", dvName, recipients.ToXml(), refsXml);
        }
        /// <summary>
        /// This gets the references XML - which includes the roles that the same recipients are set to.
        /// </summary>
        /// <param name="recipients"></param>
        /// <returns></returns>
        private static string GetReferencesXml(CypressRecipientCollection recipients)
        {
            
            // Collects the roles used by the recipients, one entry per role name, so that the
            // import also carries their definitions.
            CypressReferenceCollection refs = new CypressReferenceCollection();

            foreach (CypressRecipient recip in recipients)
            {
                foreach (CypressRoleItem role in recip.Security.Roles)
                {
                    // When two recipients share a role name, only the first role object seen is
                    // kept.
                    if (!refs.Contains(role.Name))
                        refs.Add(role.Name, role);
                }
            }

            return refs.ToXml();
        }
        #endregion Private methods
    }
}
