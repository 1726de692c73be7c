/*
 * Saves notes by passing the data set to the pervasive updater helper, with Notes as the column
 * that holds the delimited list.
 */
using System.Collections;
using System.Data;
using Sage.AOF;
using Sage.Diagnostics;

namespace Sage.Business.AOF.Services
{
    public class PervasiveNoteUpdater : IEntityUpdater
    {
        public void UpdateEntity(IEntityService entityService, DataSet entity, Hashtable parameters)
        {
            PervasiveEntityUpdaterHelper.UpdateEntity("Notes", entityService, entity, parameters);
        }
    }
}
