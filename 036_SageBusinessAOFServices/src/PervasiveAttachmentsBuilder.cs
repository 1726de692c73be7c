/*
 * Builds attachment data from a pervasive source. The helper splits the delimited Location list
 * into one row per attachment. FileModifiedTime and Name columns are then added and filled from
 * the file on disk for each row.
 */
using System.Collections;
using System.Data;
using Sage.AOF;
using Sage.Diagnostics;

namespace Sage.Business.AOF.Services
{
    public class PervasiveAttachmentsBuilder : IEntityBuilder
    {
        public DataSet BuildEntityData(IEntityService entityService, string entityName, string operationSet, Hashtable parameters, WorkingSet sessionState, bool readOnly, bool useLocks)
        {
            DataSet dsAttachments = PervasiveEntityBuilderHelper.BuildEntityData("Location",
                                                           entityService, entityName, operationSet, parameters, sessionState, readOnly, useLocks);

            NotesAndAttachmentsDataSetAdapter.AddExtraAttachmentColumnAndData(dsAttachments);
            return dsAttachments;
        }

    }
}
