// Stands in for the accounting and system database engines behind the data accessors: a database is
// a folder, each table one DataSet XML file with its schema, <folder>/<TABLE>.xml. The schema holds
// the key and, as column properties, what the data dictionary says of a field (FieldCode,
// AlphaChoice, Formatted, FieldType, DefaultWidth; the column's MaxLength is its size).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using Sage.Data.MetaData;

namespace Sage.Data.CRE
{
    public class FileDataBridge : IDataBridge
    {
        /// <summary>
        /// The folder is not checked here; a wrong folder shows up later as a table-not-found
        /// error.
        /// </summary>
        private readonly string _folder;

        public FileDataBridge(string folder)
        {
            _folder = folder;
        }

        /// <summary>
        /// Emulates a scan over one table. It filters and sorts the rows with DataTable.Select,
        /// copies the chosen columns under their aliases into a new table named after the source,
        /// and returns that table.
        /// </summary>
        public DataTable ExecuteScan(string table, string where, Hashtable aggregateFunctions, Hashtable havingParameters,
            StringCollection columns, Hashtable aliases, LockAction lockAction, string orderBy)
        {
            // Grouping and having are refused outright; an empty Hashtable counts as none.
            if ((aggregateFunctions != null && aggregateFunctions.Count > 0) || (havingParameters != null && havingParameters.Count > 0))
            {
                throw new StoredProcedureException("Aggregate functions are not supported on " + table);
            }
            DataTable source = ReadTable(table);
            List<string> names = new List<string>();
            // Null or empty columns means every column, in stored order.
            if (columns == null || columns.Count == 0)
            {
                foreach (DataColumn column in source.Columns)
                {
                    names.Add(column.ColumnName);
                }
            }
            else
            {
                foreach (string name in columns)
                {
                    names.Add(name);
                }
            }
            DataTable result = new DataTable(table);
            foreach (string name in names)
            {
                DataColumn column = source.Columns[name];
                if (column == null)
                {
                    throw new StoredProcedureException("Column " + name + " not found in " + table);
                }
                // Aliases are keyed by source column name. For example, an entry "Vendor" to
                // "VendorId" puts Vendor's values in a result column named VendorId.
                string alias = aliases != null && aliases.Contains(name) ? (string)aliases[name] : name;
                result.Columns.Add(alias, column.DataType);
            }
            // where and orderBy are DataTable expressions; a null or empty where returns every
            // row.
            foreach (DataRow row in source.Select(where, orderBy))
            {
                object[] values = new object[names.Count];
                for (int i = 0; i < names.Count; i++)
                {
                    values[i] = row[names[i]];
                }
                result.Rows.Add(values);
            }
            // The copied rows are marked Unchanged, so a caller that edits the result and passes
            // it to Update sends only its own edits.
            result.AcceptChanges();
            return result;
        }

        /// <summary>The field as the table's schema describes it; null for an unknown table or column.</summary>
        public IDataField GetDataField(string table, string field)
        {
            // Checking for the file first makes an unknown table give null instead of ReadTable's
            // exception.
            if (!File.Exists(TablePath(table)))
            {
                return null;
            }
            DataColumn column = ReadTable(table).Columns[field];
            if (column == null)
            {
                return null;
            }
            DataField result = new DataField();
            // Missing properties fall back to code 0, no alpha choice, not formatted and type
            // Text. A FieldType value that is not a FieldTypes name makes Enum.Parse throw.
            result.CorrespondenceCode = Convert.ToInt32(Property(column, "FieldCode", "0"));
            result.AlphaChoice = Convert.ToBoolean(Property(column, "AlphaChoice", "false"));
            result.Formatted = Convert.ToBoolean(Property(column, "Formatted", "false"));
            result.FieldType = (FieldTypes)Enum.Parse(typeof(FieldTypes), Property(column, "FieldType", "Text"));
            result.ColumnSize = column.MaxLength;
            // DefaultWidth falls back to the column size. MaxLength is -1 for a column with no
            // length set, so both then read -1.
            result.DefaultWidth = Convert.ToInt32(Property(column, "DefaultWidth", column.MaxLength.ToString()));
            return result;
        }

        /// <summary>
        /// Applies the added, changed and deleted rows of changes to the table, matching rows on the
        /// table's key.
        /// </summary>
        public void Update(string table, DataTable changes)
        {
            // The table is reread and its whole file rewritten on every Update. Rows in changes
            // are matched to stored rows by key, not by position.
            DataTable stored = ReadTable(table);
            if (stored.PrimaryKey.Length == 0)
            {
                throw new StoredProcedureException("Table " + table + " has no key");
            }
            foreach (DataRow row in changes.Rows)
            {
                // A deleted row's current values cannot be read, so its key is taken from the
                // Original version.
                DataRowVersion version = row.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current;
                object[] key = new object[stored.PrimaryKey.Length];
                for (int i = 0; i < key.Length; i++)
                {
                    // changes must carry every key column under its stored name, or this indexer
                    // throws.
                    key[i] = row[stored.PrimaryKey[i].ColumnName, version];
                }
                DataRow target = stored.Rows.Find(key);
                if (row.RowState == DataRowState.Deleted)
                {
                    // Deleting a row that is no longer stored is ignored.
                    if (target != null)
                    {
                        target.Delete();
                    }
                }
                else if (row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified)
                {
                    // An added row whose key already exists overwrites the stored row. A modified
                    // row with no stored match is inserted. Both states therefore act as
                    // insert-or-update.
                    bool added = target == null;
                    if (added)
                    {
                        target = stored.NewRow();
                    }
                    foreach (DataColumn column in stored.Columns)
                    {
                        // Columns absent from changes keep their stored value, or the column
                        // default for a new row.
                        if (changes.Columns.Contains(column.ColumnName))
                        {
                            target[column] = row[column.ColumnName];
                        }
                    }
                    if (added)
                    {
                        stored.Rows.Add(target);
                    }
                }
            }
            // Accepting the changes removes deleted rows for good before the file is written.
            stored.AcceptChanges();
            // Writes the table's whole DataSet with its schema, so the key and the column
            // properties survive the next ReadTable.
            stored.DataSet.WriteXml(TablePath(table), XmlWriteMode.WriteSchema);
        }

        /// <summary>The whole table with its schema.</summary>
        public DataTable ReadTable(string table)
        {
            string path = TablePath(table);
            if (!File.Exists(path))
            {
                throw new StoredProcedureException("Table " + table + " not found in " + _folder);
            }
            DataSet set = new DataSet();
            // Reading the inline schema restores the key, column types, MaxLength and extended
            // properties.
            set.ReadXml(path, XmlReadMode.ReadSchema);
            // The file must hold a table of the requested name; for example, VENDOR.xml must
            // contain a table VENDOR.
            DataTable result = set.Tables[table];
            if (result == null)
            {
                throw new StoredProcedureException("Table " + table + " not found in " + path);
            }
            return result;
        }

        private string TablePath(string table)
        {
            return Path.Combine(_folder, table + ".xml");
        }

        /// <summary>
        /// Returns the column's extended property as text, or the given fallback when it is absent.
        /// </summary>
        private static string Property(DataColumn column, string name, string otherwise)
        {
            object value = column.ExtendedProperties[name];
            return value == null ? otherwise : value.ToString();
        }
    }
}
