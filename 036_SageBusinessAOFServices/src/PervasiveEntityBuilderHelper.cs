/*
 * Reads an entity whose named column holds a pipe-delimited list and marks the result as
 * pervasive. It then converts the result to a canonical data set with one row per list item, each
 * row carrying the remaining column values.
 */
using System.Collections;
using System.Data;
using Sage.AOF;
using Sage.Diagnostics;

namespace Sage.Business.AOF.Services
{
    public static class PervasiveEntityBuilderHelper
    {		
        public static DataSet BuildEntityData(string fieldName, IEntityService entityService, string entityName, 
            string operationSet, Hashtable parameters, WorkingSet sessionState, bool readOnly, bool useLocks)
        {
            ArgumentValidator.ValidateNonNullReference(entityService, "entityService", "PervasiveEntityBuilderHelper.BuildEntityData");
            ArgumentValidator.ValidateNonEmptyString(entityName, "entityName", "PervasiveEntityBuilderHelper.BuildEntityData");
            ArgumentValidator.ValidateNonEmptyString(operationSet, "operationSet", "PervasiveEntityBuilderHelper.BuildEntityData");

            DataSet pervasiveDataSet  = entityService.GetEntity(entityName, operationSet, parameters, null, readOnly, useLocks);
            // This marker is what GetNumberOfNotes and CheckForPervasiveConcurrencyError test for
            // when they decide whether a data set is pervasive.
            pervasiveDataSet.ExtendedProperties.Add(NotesAndAttachmentsBase.ExtPropNameIsPervasiveData, true);
            DataSet canonicalDs = NotesAndAttachmentsDataSetAdapter.GetCanonicalDataSetFromPervasiveDataSet(pervasiveDataSet, fieldName);
            // Accepting changes leaves every row Unchanged and removes rows in the Deleted state,
            // so later edits are the only changes an update will see.
            canonicalDs.AcceptChanges();
            return canonicalDs;
        }
    }
}
