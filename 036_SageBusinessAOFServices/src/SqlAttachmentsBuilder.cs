/*
 * Builds attachment data from a SQL source. The entity is read as is, with one row per attachment.
 * FileModifiedTime and Name columns are then added and filled from each row's Location file.
 * Unlike the pervasive path, no IsPervasiveData marker is set.
 */
using System.Collections;
using System.Data;
using Sage.AOF;
using Sage.Diagnostics;

namespace Sage.Business.AOF.Services
{
    public class SqlAttachmentsBuilder : IEntityBuilder
    {
        public DataSet BuildEntityData(IEntityService entityService, string entityName, string operationSet, Hashtable parameters, WorkingSet sessionState, bool readOnly, bool useLocks)
        {
            ArgumentValidator.ValidateNonNullReference(entityService, "entityService", "SqlAttachmentsBuilder.BuildEntityData");
            ArgumentValidator.ValidateNonEmptyString(entityName, "entityName", "SqlAttachmentsBuilder.BuildEntityData");
            ArgumentValidator.ValidateNonEmptyString(operationSet, "operationSet", "SqlAttachmentsBuilder.BuildEntityData");

            DataSet ds = entityService.GetEntity(entityName, operationSet, parameters, null, readOnly, useLocks);
            // A Location that points to a missing file yields an empty name and DateTime.MinValue,
            // which IsAttachmentValid reports as not valid.
            NotesAndAttachmentsDataSetAdapter.AddExtraAttachmentColumnAndData(ds);
            return ds;
        }
    }
}
