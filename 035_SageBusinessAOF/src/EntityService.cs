using System;
using System.Collections;
using System.Data;
using System.IO;

using Sage.Activation;
using Sage.AOF;
using Sage.Configuration;

namespace Sage.Business.AOF
{
    /// <summary>
    /// Reads and writes entities (data sets named after the entity).
    /// </summary>
    public interface IEntityService
    {
        DataSet GetEntity(string entityName, string operationName, Hashtable parameters);

        /// <summary>
        /// Reads the entity's stored data, without its builder.
        /// </summary>
        DataSet GetEntity(string entityName, string operationName, Hashtable parameters, WorkingSet sessionState, bool readOnly, bool useLocks);

        /// <summary>
        /// Writes the changes of the data set; direct = true writes them as they are, false lets the
        /// entity's updater write them when metadata names one.
        /// </summary>
        void UpdateEntity(DataSet entity, Hashtable parameters, WorkingSet sessionState, bool direct);
    }

    /// <summary>
    /// Creates the entity service of a session.
    /// </summary>
    public static class EntityServiceFactory
    {
        public static IEntityService Create(ISession session)
        {
            return new SageEntityService(session);
        }
    }

    /// <summary>
    /// The data store behind the entity service could not take an update.
    /// </summary>
    public class DataUpdateException : Exception
    {
        public DataUpdateException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Entity service over files under the data root. Metadata tables (tspath://MetaData):
    /// "Components" (Name, Assembly, Type[, Codebase, ComponentId]), "Operations" (Name, Entity),
    /// "Entities" (Name, Builder, Updater: component names, may be empty). Each entity's data is the
    /// DataSet XML file tspath://EntityData/&lt;entity&gt;.xml, written with its schema; a table that is
    /// updated needs a primary key.
    /// </summary>
    public class SageEntityService : IEntityService
    {
        private readonly ISession _session;

        public SageEntityService(ISession session)
        {
            _session = session;
        }

        /// <summary>
        /// Creates the component of that name in the "Components" table; null when none is registered.
        /// </summary>
        public static object CreateComponentFromName(string componentName)
        {
            DataRow component = MetaDataTables.Find("Components", "Name", componentName);
            if (component == null)
            {
                return null;
            }
            string codebase = component.Table.Columns.Contains("Codebase") ? component["Codebase"] as string : null;
            return TypeFactory.CreateDotNetComponent((string)component["Assembly"], (string)component["Type"], codebase);
        }

        public string GetEntityNameForOperationName(string operationName)
        {
            DataRow operation = MetaDataTables.Find("Operations", "Name", operationName);
            if (operation == null)
            {
                throw new ArgumentException(string.Format("The operation '{0}' is not defined.", operationName), "operationName");
            }
            return (string)operation["Entity"];
        }

        public DataSet GetEntity(string entityName, string operationName, Hashtable parameters)
        {
            return GetEntity(entityName, operationName, parameters, true);
        }

        /// <summary>
        /// Reads the entity through its builder, or its stored data when it has none.
        /// </summary>
        public DataSet GetEntity(string entityName, string operationName, Hashtable parameters, bool readOnly)
        {
            IEntityBuilder builder = PlugIn(entityName, "Builder") as IEntityBuilder;
            if (builder != null)
            {
                return builder.BuildEntityData(this, entityName, operationName, parameters, null, readOnly, false);
            }
            return GetEntity(entityName, operationName, parameters, null, readOnly, false);
        }

        /// <summary>
        /// Rows of each stored table that match the parameter row (Constants.ParameterRow) on its
        /// primary key (on every column both have when it has none), and each "@Column" parameter on
        /// that column. The tables come back without
        /// constraints.
        /// </summary>
        public DataSet GetEntity(string entityName, string operationName, Hashtable parameters, WorkingSet sessionState, bool readOnly, bool useLocks)
        {
            DataSet result = new DataSet(entityName);
            DataRow parameterRow = parameters == null ? null : parameters[Constants.ParameterRow] as DataRow;
            foreach (DataTable table in ReadStore(entityName).Tables)
            {
                DataTable selected = table.Clone();
                selected.PrimaryKey = null;
                selected.Constraints.Clear();
                foreach (DataRow row in table.Rows)
                {
                    if (Matches(row, parameterRow, parameters))
                    {
                        selected.ImportRow(row);
                    }
                }
                result.Tables.Add(selected);
            }
            return result;
        }

        public void UpdateEntity(DataSet entity, Hashtable parameters)
        {
            UpdateEntity(entity, parameters, null, false);
        }

        /// <summary>
        /// Added rows are appended (an empty Guid gets a new one, which goes back into the row);
        /// Modified and Deleted rows are found by the stored table's primary key, else a
        /// DataUpdateException over a DBConcurrencyException is thrown and nothing is written.
        /// </summary>
        public void UpdateEntity(DataSet entity, Hashtable parameters, WorkingSet sessionState, bool direct)
        {
            IEntityUpdater updater = direct ? null : PlugIn(entity.DataSetName, "Updater") as IEntityUpdater;
            if (updater != null)
            {
                updater.UpdateEntity(this, entity, parameters);
                return;
            }
            DataSet store = ReadStore(entity.DataSetName);
            foreach (DataTable table in entity.Tables)
            {
                foreach (DataRow row in table.Rows)
                {
                    Apply(store.Tables[table.TableName], row);
                }
            }
            store.AcceptChanges();
            store.WriteXml(StorePath(entity.DataSetName), XmlWriteMode.WriteSchema);
            entity.AcceptChanges();
        }

        private static object PlugIn(string entityName, string column)
        {
            DataRow entity = MetaDataTables.Find("Entities", "Name", entityName);
            if (entity == null || !entity.Table.Columns.Contains(column) || entity[column].ToString().Length == 0)
            {
                return null;
            }
            return CreateComponentFromName(entity[column].ToString());
        }

        private static string StorePath(string entityName)
        {
            return Path.Combine(PathRegistrar.ResolveUrl("tspath://EntityData"), entityName + ".xml");
        }

        private static DataSet ReadStore(string entityName)
        {
            DataSet store = new DataSet(entityName);
            store.ReadXml(StorePath(entityName), XmlReadMode.ReadSchema);
            return store;
        }

        private static bool Matches(DataRow row, DataRow parameterRow, Hashtable parameters)
        {
            if (parameterRow != null)
            {
                DataColumn[] key = parameterRow.Table.PrimaryKey;
                foreach (DataColumn column in key.Length > 0 ? key : ColumnArray(parameterRow.Table))
                {
                    if (row.Table.Columns.Contains(column.ColumnName) && !row[column.ColumnName].Equals(parameterRow[column]))
                    {
                        return false;
                    }
                }
            }
            if (parameters != null)
            {
                foreach (DictionaryEntry parameter in parameters)
                {
                    string column = parameter.Key.ToString().TrimStart('@');
                    if (parameter.Key.ToString().StartsWith("@") && row.Table.Columns.Contains(column) && !row[column].Equals(parameter.Value))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private static DataColumn[] ColumnArray(DataTable table)
        {
            DataColumn[] columns = new DataColumn[table.Columns.Count];
            table.Columns.CopyTo(columns, 0);
            return columns;
        }

        private static void Apply(DataTable store, DataRow row)
        {
            switch (row.RowState)
            {
                case DataRowState.Added:
                    DataRow added = store.NewRow();
                    foreach (DataColumn column in row.Table.Columns)
                    {
                        if (store.Columns.Contains(column.ColumnName) && !store.Columns[column.ColumnName].AutoIncrement)
                        {
                            added[column.ColumnName] = Guid.Empty.Equals(row[column]) ? Guid.NewGuid() : row[column];
                        }
                    }
                    store.Rows.Add(added);
                    foreach (DataColumn column in row.Table.Columns)
                    {
                        if (store.Columns.Contains(column.ColumnName))
                        {
                            row[column] = added[column.ColumnName];
                        }
                    }
                    break;
                case DataRowState.Modified:
                    DataRow stored = Find(store, row);
                    foreach (DataColumn column in row.Table.Columns)
                    {
                        if (store.Columns.Contains(column.ColumnName))
                        {
                            stored[column.ColumnName] = row[column];
                        }
                    }
                    break;
                case DataRowState.Deleted:
                    Find(store, row).Delete();
                    break;
            }
        }

        private static DataRow Find(DataTable store, DataRow row)
        {
            DataRowVersion version = row.HasVersion(DataRowVersion.Original) ? DataRowVersion.Original : DataRowVersion.Current;
            object[] key = new object[store.PrimaryKey.Length];
            for (int i = 0; i < key.Length; i++)
            {
                key[i] = row[store.PrimaryKey[i].ColumnName, version];
            }
            DataRow stored = key.Length == 0 ? null : store.Rows.Find(key);
            if (stored == null)
            {
                string message = string.Format("No stored row of '{0}' has the key of the row to update.", store.TableName);
                throw new DataUpdateException(message, new DBConcurrencyException(message));
            }
            return stored;
        }
    }
}
