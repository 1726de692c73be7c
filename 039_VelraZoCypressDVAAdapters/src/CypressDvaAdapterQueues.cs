/*
 * Writes imaging queues into the vault by building queue XML and importing it in Replace mode.
 * When creation is not wanted, it first exports the vault's current queues and narrows the request
 * to names already there, so the import only changes those. The single-queue method wraps its
 * queue in a one-item collection and goes through the same path.
 */
using System;
using Cypress.DVA;
using Sage.Diagnostics;
using VelraZo.DMCommon;

namespace VelraZo.CypressDVAAdapters
{
    /// <summary>Writes the vault's imaging queues (name and security) by import of queue XML.</summary>
    public class CypressDvaAdapterQueues : CypressDvaAdapterResources
    {
        public CypressDvaAdapterQueues()
        {
        }

        public CypressDvaAdapterQueues(CypressDVAClass dva, string machineName, string dvName)
        {
            Dva = dva;
            MachineName = machineName;
            DVName = dvName;
        }

        /// <summary>
        /// Writes the queues as given. With createQueues false only queues the vault already has
        /// are written (their security changes); the others are left out.
        /// </summary>
        public void UpdateQueuesInDV(CypressQueueCollection queues, bool createQueues)
        {
            ArgumentValidator.ValidateNonNullReference(queues, "queues", "CypressDvaAdapterQueues.UpdateQueuesInDV");
            if (queues.Count == 0)
                throw new ArgumentException(Resources.emptyQueueList);
            CypressQueueCollection toWrite = queues;
            if (!createQueues)
            {
                // Example: queues A and B are passed and the export lists only B, so only B is
                // written. If neither were listed, nothing is imported and the method simply
                // returns.
                Export(DvaExportTypes.Imaging, "");
                CypressQueueCollection inDv = new CypressQueueCollection();
                inDv.FromXml(AdapterXml.ReadAndDelete(GetFullPathToXmlFileName(CypressImportXmlHelper.ExportImagingFileName)));
                toWrite = new CypressQueueCollection();
                foreach (CypressQueue queue in queues)
                    if (inDv.Contains(queue.Name))
                        toWrite.Add(queue.Name, queue);
                if (toWrite.Count == 0)
                    return;
            }
            ImportXml(AdapterXml.ImportDocument(DVName, toWrite.ToXml()), GetFullPathToXmlFileName(ResourceNameQueue, ResourceActionUpdate), DvaImportTypes.Replace);
        }

        public void UpdateQueueInDV(CypressQueue queue, bool createQueue)
        {
            ArgumentValidator.ValidateNonNullReference(queue, "queue", "CypressDvaAdapterQueues.UpdateQueueInDV");
            CypressQueueCollection queues = new CypressQueueCollection();
            // The queue is keyed by its own name, as the filtering loop above expects when it
            // looks names up.
            queues.Add(queue.Name, queue);
            UpdateQueuesInDV(queues, createQueue);
        }
    }
}
