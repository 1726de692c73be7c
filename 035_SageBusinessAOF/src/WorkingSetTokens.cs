/*
 * Concrete data tokens that emit C# expressions for working-set data. TableToken reads a DataTable
 * held in the working set, DataSetToken reads a DataSet and optionally one of its tables, and
 * EntityToken uses a variable named dataTable. All three follow one pattern: a query adds a Select
 * call, taking the first row when a column follows. A column read as an r-value from a filtered
 * result is cast to the type named by GetColumnType, which looks the column up through the
 * environment and falls back to System.String.
 */
using System;
using System.Data;
using Sage.AOF;

namespace Sage.Business.AOF
{
    /// <summary>
    /// Represents a data table of the working set, optionally filtered by a query
    /// and narrowed down to a column.
    /// </summary>
    public class TableToken : DataToken
    {
        public override string Name
        {
            get { return "TableToken"; }
        }

        /// <summary>
        /// For example, wsT(Orders).Total emits ((DataTable)workingSet.GetValue("Orders")).Total.
        /// With a query, read as an r-value, it becomes
        /// (T)((DataTable)workingSet.GetValue("Orders")).Select(q)[0].Total, with T from
        /// GetColumnType.
        /// </summary>
        public override string Emit(IEnvironment env)
        {
            string output = "";

            output = string.Format("((DataTable)workingSet.GetValue(\"{0}\"))", tableName);

            bool bFiltered = false;
            if (queryTokens != null && queryTokens.Count > 0)
            {
                string query = EmitQuery(env);
                // With a column, only the first selected row is used; if the generated Select
                // finds no row, indexing [0] fails at run time.
                if (HasColumn)
                    output = output + string.Format(".Select({0})[0]", query);
                else
                    output = output + string.Format(".Select({0})", query);
                bFiltered = true;
            }

            // The cast applies only to a filtered r-value. Before an assignment, or without a
            // query, the member access is left uncast.
            if (HasColumn && bFiltered && RValue(env))
                output = string.Format("({2}){1}.{0}", columnName, output, GetColumnType(env, columnName));
            else if (HasColumn)
                output = output + string.Format(".{0}", columnName);

            return output;
        }

        /// <summary>
        /// Falls back to System.String when the environment has no WorkingSet under "workingSet" or
        /// the table is not found. An unknown column name makes Columns[...] return null, and the
        /// DataType access then throws.
        /// </summary>
        public override string GetColumnType(IEnvironment env, string columnName)
        {
            string type = "System.String";
            var ws = env.GetValue("workingSet") as WorkingSet;
            if (ws != null)
            {
                var dataTable = ws.GetValue(tableName) as DataTable;
                if (dataTable != null)
                    type = dataTable.Columns[columnName].DataType.ToString();
            }
            return type;
        }
    }

    public class DataSetToken : DataToken
    {
        string _dataSetName;

        #region Properties
        public string dataSetName
        {
            get { return _dataSetName; }
            set { _dataSetName = value; }
        }
        #endregion

        public override string Name
        {
            get { return "DataSetToken"; }
        }

        public override string Emit(IEnvironment env)
        {
            string output = "";

            output = string.Format("((DataSet)workingSet.GetValue(\"{0}\"))", _dataSetName);
            // tableName is empty for wsD(name) alone, so the expression stops at the data set.
            if (tableName.Length > 0)
                output += string.Format(".{0}", tableName);
            bool bFiltered = false;
            if (queryTokens != null && queryTokens.Count > 0)
            {
                string query = EmitQuery(env);
                if (HasColumn)
                    output = output + string.Format(".Select({0})[0]", query);
                else
                    output = output + string.Format(".Select({0})", query);
                bFiltered = true;
            }
            if (HasColumn && bFiltered && RValue(env))
                output = string.Format("({2}){1}.{0}", columnName, output, GetColumnType(env, columnName));
            else if (HasColumn)
                output = output + string.Format(".{0}", columnName);

            return output;
        }
        /// <summary>
        /// An unknown table name makes ds.Tables[...] return null, and the column lookup then
        /// throws.
        /// </summary>
        public override string GetColumnType(IEnvironment env, string columnName)
        {
            string type = "System.String";
            var ws = env.GetValue("workingSet") as WorkingSet;
            if (ws != null)
            {
                var ds = ws.GetValue(_dataSetName) as DataSet;
                if (ds != null)
                    type = ds.Tables[tableName].Columns[columnName].DataType.ToString();
            }
            return type;
        }
    }

    public class EntityToken : DataToken
    {
        public override string Name
        {
            get { return "EntityToken"; }
        }

        public override string Emit(IEnvironment env)
        {
            string output = "";
            // The emitted code refers to a variable named dataTable, which must be in scope
            // wherever the generated code runs.
            output = "dataTable";

            bool bFiltered = false;
            if (queryTokens != null && queryTokens.Count > 0)
            {
                string query = EmitQuery(env);
                if (HasColumn)
                    output = output + string.Format(".Select({0})[0]", query);
                else
                    output = output + string.Format(".Select({0})", query);
                bFiltered = true;
            }

            if (HasColumn && bFiltered && RValue(env))
                output = string.Format("({2}){1}.{0}", columnName, output, GetColumnType(env, columnName));
            else if (HasColumn)
                output = output + string.Format(".{0}", columnName);

            return output;
        }

        /// <summary>
        /// Reads the table from the environment's "dataTable" value; without it, the type falls
        /// back to System.String.
        /// </summary>
        public override string GetColumnType(IEnvironment env, string columnName)
        {
            string type = "System.String";
            var table = env.GetValue("dataTable") as DataTable;
            if (table != null)
                type = table.Columns[columnName].DataType.ToString();
            return type;
        }
    }
}
