using System.Collections;
using System.Data;

using Sage.AOF;
using Sage.AOF.Client.ListProviderFactory;

namespace Sage.Business.AOF
{
    /// <summary>
    /// Builds an entity's data set in place of a plain read; named in the "Builder" column of the
    /// "Entities" metadata table.
    /// </summary>
    public interface IEntityBuilder
    {
        DataSet BuildEntityData(IEntityService entityService, string entityName, string operationSet, Hashtable parameters,
            WorkingSet sessionState, bool readOnly, bool useLocks);
    }

    /// <summary>
    /// Writes an entity's data set in place of a plain update; named in the "Updater" column of the
    /// "Entities" metadata table.
    /// </summary>
    public interface IEntityUpdater
    {
        void UpdateEntity(IEntityService entityService, DataSet entity, Hashtable parameters);
    }

    /// <summary>
    /// A builder that serves an entity from the metadata tables.
    /// </summary>
    public abstract class XMLMetaDataBuilderBase : IEntityBuilder
    {
        public abstract DataSet BuildEntityData(IEntityService entityService, string entityName, string operationSet, Hashtable parameters,
            WorkingSet sessionState, bool readOnly, bool useLocks);

        /// <summary>
        /// Reads the metadata table of that name.
        /// </summary>
        protected DataTable ReadTable(string tableName)
        {
            return MetaDataTables.Read(tableName);
        }
    }

    /// <summary>
    /// Supplies the list of values for a data field; registered as an entity extension.
    /// </summary>
    public interface IListProvider
    {
    }

    /// <summary>
    /// Creates the list provider for a view and section.
    /// </summary>
    public interface IListProviderFactory
    {
        object Create(IListProviderFactoryParams parameters);
    }
}
