/*
 * Builds note entity data by handing every argument unchanged to
 * PervasiveEntityBuilderHelper.BuildEntityData, with the field name "Notes" added first.
 */
using System.Data;
using System.Collections;

namespace Sage.Business.AOF.Services
{
    public class PervasiveNoteBuilder : IEntityBuilder
    {
        #region Implementation of IEntityBuilder

        public DataSet BuildEntityData(IEntityService entityService, string entityName, string operationSet, Hashtable parameters,
            Sage.AOF.WorkingSet sessionState, bool readOnly, bool useLocks)
        {
            // The only value this builder adds is the leading "Notes" field name.
            return PervasiveEntityBuilderHelper.BuildEntityData("Notes", entityService, entityName, operationSet, parameters,
                                                                sessionState, readOnly, useLocks);
        }

        #endregion
    }
}
