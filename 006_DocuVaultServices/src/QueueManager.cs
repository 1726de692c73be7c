using System;
using System.Xml.XPath;

using VelraZo.DMCommon;
using VelraZo.CypressDVAAdapters;
using Sage.Diagnostics;

namespace DocuVaultServices
{
    /// <summary>
    /// Represents the queue manager that configures all the queues in the Cypress DV
    /// </summary>
    public class QueueManager : IConfigureCypressResource
    {
        private String _dvName;
        /// <summary>
        /// Name of the single queue created when a profile is first configured.
        /// </summary>
        private static String _defaultQName = "Default";

        /// <summary>
        /// Initialize a new queue manager with the specified DV configuration (profile) name
        /// </summary>
        /// <param name="dvName">The name of the DV configuration (profile) name</param>
        public QueueManager(String dvName)
        {
            _dvName = dvName;
        }

        /// <summary>
        /// Configures the Cypress DV queues with the queues defined in the DMXml file using defaults if the profile
        /// has not been configured
        /// </summary>
        public ConfigureResult Configure(CypressDvaAdapterResources dvaAdapter, Boolean isDVConfigured, IXPathNavigable navDMXml)
        {
            // Queues are created only on the first configuration. Otherwise the result is null,
            // meaning nothing is imported.
            ArgumentValidator.ValidateNonNullReference(dvaAdapter, "dvaAdapter", "QueueManager.Configure");
            ArgumentValidator.ValidateNonNullReference(navDMXml, "navDMXml", "QueueManager.Configure");

            ConfigureResult configResult = null;

            // Create the default queue if the profile has not been intially configured
            if (!isDVConfigured)
            {
                CypressQueueCollection coll = GetDefaultQueues(_dvName);
                CypressDvaAdapterQueues dvaQueue = new CypressDvaAdapterQueues(dvaAdapter.Dva,
                    dvaAdapter.MachineName, dvaAdapter.DVName);
                dvaQueue.UpdateQueuesInDV(coll, true);

                configResult = new ConfigureResult();
                // The queues are already written straight to the archive, so this result only
                // marks the step as done and carries no import file.
                configResult.Add(new ResourceImportInfo(true));
            }

            return configResult;
        }

        private static CypressQueueCollection GetDefaultQueues(String dvName)
        {
            // Create the DMUser role item
            CypressRoleItem roleItem = new CypressRoleItem("DMUser", dvName,
                CypressPermissions.Add | CypressPermissions.Read | CypressPermissions.Update);

            CypressSecurity security = new CypressSecurity();
            security.Roles.Add(roleItem.Name, roleItem);

            // Create the default queue
            CypressQueue queue = new CypressQueue(_defaultQName, security);
            
            // Add it to the queue collection
            CypressQueueCollection queueColl = new CypressQueueCollection();
            queueColl.Add(queue.Name, queue);

            // pass it back
            return queueColl;
        }
    }
}
