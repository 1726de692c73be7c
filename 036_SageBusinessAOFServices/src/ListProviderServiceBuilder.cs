/*
 * Serves the extension lookup that ListProviderService makes. It reads the EntityExtension table
 * from XML metadata and keeps only the rows whose EntityId and EntityExtensionCategoryId match the
 * two Guid parameters. The kept rows are returned as a copied table inside a data set named after
 * the entity.
 */
using System;
using System.Collections;
using System.Data;
using Sage.AOF;
using Sage.Diagnostics;

namespace Sage.Business.AOF.Services
{
    /// <summary>
    /// Builds the list provider entity extensions for an entity and extension category.
    /// </summary>
    public class ListProviderServiceBuilder : XMLMetaDataBuilderBase
    {
        #region Methods..

        public override DataSet BuildEntityData(IEntityService entityService, string entityName, string operationSet, Hashtable parameters, WorkingSet sessionState, bool readOnly, bool useLocks)
        {
            DataSet ds = new DataSet(entityName);

            DataTable dtEntityExtensions = ReadTable("EntityExtension");

            // Both keys must be present and hold boxed Guids; a missing key or another type throws
            // on the cast.
            Guid entityId = (Guid) parameters["@EntityId"];
            string sEntityId = entityId.ToString();
            string sEntityExtensionCategoryId = ((Guid) parameters["@EntityExtensionCategoryId"]).ToString();

            // Guid strings hold only hex digits and hyphens, so quoting them into the filter needs
            // no escaping.
            string filterExpression = string.Format("[EntityId] = '{0}' AND [EntityExtensionCategoryId] = '{1}'", sEntityId, sEntityExtensionCategoryId);
            using (DataView dvEntityExtensions = new DataView(dtEntityExtensions, filterExpression, null, DataViewRowState.CurrentRows))
            {
                ds.Tables.Add(dvEntityExtensions.ToTable("EntityExtension"));
            }

            return ds; 
        }

        #endregion
    }
}
