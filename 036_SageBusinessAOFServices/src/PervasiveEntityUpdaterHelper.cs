using System;
using System.Data;
using System.Collections;

namespace Sage.Business.AOF.Services
{
    /// <summary>
    /// This class is used to convert a canonical "Entity" into a pervasive DataSet, update
    /// it through the entity service, and copy the updated values back into the canonical DataSet.
    /// </summary>
    public static class PervasiveEntityUpdaterHelper
    {
        /// <summary>
        /// This method converts the canonical entity into a pervasive DataSet, updates it, and
        /// copies the results back into the canonical entity.
        /// </summary>
        /// <param name="fieldName">The name of the field being converted.</param>
        /// <param name="entityService">The service to use to update the entity.</param>
        /// <param name="entity">The canonical entity to update.</param>
        /// <param name="parameters">The parameters passed to the update.</param>
        /// <exception cref="System.ArgumentNullException">One of the parameters is null.</exception>
        public static void UpdateEntity(string fieldName, IEntityService entityService, DataSet entity, Hashtable parameters)
        {
            // fieldName and parameters are not checked here, and both are passed through as given.
            Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(entityService, "entityService", "PervasiveEntityUpdaterHelper.UpdateEntity");
            Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(entity, "entity", "PervasiveEntityUpdaterHelper.UpdateEntity");
            // The update runs on the converted DataSet, not on the caller's canonical entity.
            DataSet dsPervasive = NotesAndAttachmentsDataSetAdapter.GetPervasiveDataSetFromCanonicalDataSet(entity, fieldName);
            // The last argument is true, where AttachmentsService passes false for its own update.
            entityService.UpdateEntity(dsPervasive, parameters, (Sage.AOF.WorkingSet)null, true);
            // Copying back is the only way values set during the update reach the canonical
            // entity. If UpdateEntity throws, this step is skipped.
            NotesAndAttachmentsDataSetAdapter.UpdateCanonicalDataSetFromPervasiveDataSet(dsPervasive, entity, fieldName);
        }
    }
}
