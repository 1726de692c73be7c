/*
 * Reads and changes the vault's index definitions through the base class's export and import. The
 * reader exports the index schema to a file and parses it into a CypressIndexCollection. The
 * writers turn a collection into import XML, or hand names to the base rename and remove routines.
 * Every writer rejects a null argument through ArgumentValidator and an empty one with
 * ArgumentException before touching the vault.
 */
using System;
using System.Collections.ObjectModel;
using Cypress.DVA;
using Sage.Diagnostics;
using VelraZo.DMCommon;

namespace VelraZo.CypressDVAAdapters
{
    /// <summary>Reads and changes the vault's index definitions by export and import of index XML.</summary>
    public class CypressDvaAdapterIndexes : CypressDvaAdapterResources
    {
        public CypressIndexCollection GetIndexesSchemaFromDV()
        {
            // Export must run first, because the file read on the next lines is the one it
            // produces; that file is read through AdapterXml.ReadAndDelete.
            Export(DvaExportTypes.Index, "");
            CypressIndexCollection indexes = new CypressIndexCollection();
            indexes.FromXml(AdapterXml.ReadAndDelete(GetFullPathToXmlFileName(CypressImportXmlHelper.ExportIdxsFileName)));
            return indexes;
        }

        /// <summary>Adds index definitions that the vault lacks; existing ones are left as they are.</summary>
        public void AddIndexesSchemaToDV(CypressIndexCollection indexes)
        {
            ArgumentValidator.ValidateNonNullReference(indexes, "indexes", "CypressDvaAdapterIndexes.AddIndexesSchemaToDV");
            if (indexes.Count == 0)
                throw new ArgumentException(Resources.emptyIndexList);
            ImportXml(AdapterXml.ImportDocument(DVName, indexes.ToXml()), GetFullPathToXmlFileName(ResourceNameIndex, ResourceActionAdd), DvaImportTypes.Leave);
        }

        public void RenameIndexesSchemaInDV(Collection<StringPair> indexesToRename)
        {
            ArgumentValidator.ValidateNonNullReference(indexesToRename, "indexesToRename", "CypressDvaAdapterIndexes.RenameIndexesSchemaInDV");
            if (indexesToRename.Count == 0)
                throw new ArgumentException(Resources.emptyIndexList);
            // The pairs are passed on with the element name index and a rename file path built
            // from ResourceNameIndex and ResourceActionRename.
            RenameResourcesInDV(indexesToRename, "index", GetFullPathToXmlFileName(ResourceNameIndex, ResourceActionRename));
        }

        public void RemoveIndexesSchemaFromDV(CypressIndexCollection indexes)
        {
            ArgumentValidator.ValidateNonNullReference(indexes, "indexes", "CypressDvaAdapterIndexes.RemoveIndexesSchemaFromDV");
            if (indexes.Count == 0)
                throw new ArgumentException(Resources.emptyIndexList);
            RemoveResourcesFromDV("index", ResourceNameIndex, indexes);
        }
    }
}
