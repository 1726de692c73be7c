using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;

namespace Sage.Data.CRE
{
    /// <summary>Locking asked for by a scan.</summary>
    public enum LockAction
    {
        None
    }

    /// <summary>Thrown by a stored procedure or the data bridge it runs on.</summary>
    [Serializable]
    public class StoredProcedureException : Exception
    {
        public StoredProcedureException(string message) : base(message)
        {
        }
    }

    /// <summary>What a stored procedure reads its data through.</summary>
    public interface IDataBridge
    {
        /// <summary>
        /// Rows of a table matching a filter expression, with the given columns (all when none are
        /// given) renamed through aliases (column name to alias), sorted by orderBy.
        /// </summary>
        DataTable ExecuteScan(string table, string where, Hashtable aggregateFunctions, Hashtable havingParameters,
            StringCollection columns, Hashtable aliases, LockAction lockAction, string orderBy);
    }

    /// <summary>The call that runs a stored procedure: "call &lt;assembly&gt;;&lt;class&gt;;&lt;method&gt;".</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class StoredProcedureCallAttribute : Attribute
    {
        public StoredProcedureCallAttribute(string call)
        {
            Call = call;
        }

        public string Call { get; private set; }
    }

    /// <summary>The SQL the stored procedure was generated from.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class StoredProcedureOriginalQueryAttribute : Attribute
    {
        public StoredProcedureOriginalQueryAttribute(string query)
        {
            Query = query;
        }

        public string Query { get; private set; }
    }

    /// <summary>Result columns and tables with their aliases.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class StoredProcedureAliasInformationAttribute : Attribute
    {
        public StoredProcedureAliasInformationAttribute(string[] columns, string[] columnAliases, string[] tables, string[] tableAliases)
        {
            Columns = columns;
            ColumnAliases = columnAliases;
            Tables = tables;
            TableAliases = tableAliases;
        }

        public string[] Columns { get; private set; }
        public string[] ColumnAliases { get; private set; }
        public string[] Tables { get; private set; }
        public string[] TableAliases { get; private set; }
    }

    /// <summary>The result columns of a stored procedure.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class StoredProcedureColumnsAttribute : Attribute
    {
        public StoredProcedureColumnsAttribute(string[] columns)
        {
            Columns = columns;
        }

        public string[] Columns { get; private set; }
    }

    /// <summary>The table a stored procedure reads.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class StoredProcedureTableNameAttribute : Attribute
    {
        public StoredProcedureTableNameAttribute(string tableName)
        {
            TableName = tableName;
        }

        public string TableName { get; private set; }
    }
}
