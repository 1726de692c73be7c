/*
 * Saves attachments through the pervasive helper, keyed on the Location column. It then refreshes
 * the file name and modified-time columns on the same data set.
 */
using System.Collections;
using System.Data;
using Sage.AOF;
using Sage.Diagnostics;

namespace Sage.Business.AOF.Services
{
    public class PervasiveAttachmentsUpdater : IEntityUpdater
    {
        public void UpdateEntity(IEntityService entityService, DataSet entity, Hashtable parameters)
        {
            PervasiveEntityUpdaterHelper.UpdateEntity("Location", entityService, entity, parameters);
            NotesAndAttachmentsDataSetAdapter.AddExtraAttachmentColumnAndData(entity);
        }
    }
}
