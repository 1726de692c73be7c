using System;
using System.Data;
using System.IO;
using System.Xml;
using Sage.Data.MetaData;

namespace Sage.Data.CRE
{
    public delegate void RefreshDataHandler(object sender);

    /// <summary>Reads and writes the data of one connection.</summary>
    public class DataAccessor
    {
        private readonly IConnectionInfo _info;
        private readonly DataProvider _provider;

        public DataAccessor(IConnectionInfo info)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            _info = info;
            _provider = new DataProvider(info);
        }

        public DataProvider Provider
        {
            get { return _provider; }
        }

        public IDataBridge DataBridge
        {
            get { return Bridge; }
        }

        /// <summary>The data dictionary's description of a field; null for an unknown table or field.</summary>
        public IDataField GetDataField(string tableName, string fieldName)
        {
            return Bridge.GetDataField(tableName, fieldName);
        }

        /// <summary>Runs a stored procedure of the database with named parameters and returns its value.</summary>
        public object ExecuteScalarCommand(string procedure, string[] paramNames, object[] values)
        {
            return FormatProcedures.Execute(Bridge, procedure, paramNames, values);
        }

        /// <summary>The command group of raw commands: the command text is the command itself.</summary>
        public const string RawCommandsGroup = "RawCommands";

        /// <summary>
        /// Runs a raw "Call &lt;assembly&gt;;&lt;class&gt;;&lt;method&gt; [!Type:@p] ..." command: the stored
        /// procedure method gets the data bridge, the working-set values of its parameters and the
        /// out count of records; returns the first table of its DataSet (null when it has none).
        /// </summary>
        public DataTable GetDataTable(string commandGroup, string commandText, Sage.AOF.WorkingSet ws)
        {
            DataSet result = StoredProcedureCall.Run(Bridge, commandGroup, commandText, ws);
            return result == null || result.Tables.Count == 0 ? null : result.Tables[0];
        }

        /// <summary>The first value of the first row the raw command returns; null when there is none.</summary>
        public object ExecuteScalarCommand(string commandGroup, string commandText, Sage.AOF.WorkingSet ws)
        {
            DataTable table = GetDataTable(commandGroup, commandText, ws);
            return table == null || table.Rows.Count == 0 ? null : table.Rows[0][0];
        }

        /// <summary>
        /// Writes the added, changed and deleted rows of table to the table that the command of the
        /// command group updates: &lt;Command Name Table/&gt; in {shared config}/DbCommands/{group}.xml.
        /// </summary>
        public void UpdateFromDataTable(string commandGroup, string commandName, DataTable table)
        {
            string path = Path.Combine(Path.Combine(Sage.Configuration.LibraryManager.SharedConfigLocation, "DbCommands"), commandGroup + ".xml");
            XmlDocument commands = new XmlDocument();
            commands.XmlResolver = null;
            commands.Load(path);
            XmlElement command = null;
            foreach (XmlElement candidate in commands.SelectNodes("//Command"))
            {
                if (candidate.GetAttribute("Name") == commandName)
                {
                    command = candidate;
                }
            }
            if (command == null)
            {
                throw new StoredProcedureException("Command " + commandName + " not found in " + path);
            }
            Bridge.Update(command.GetAttribute("Table"), table);
        }

        private FileDataBridge Bridge
        {
            get { return new FileDataBridge(_info.ConnectionString); }
        }
    }

    /// <summary>Hands out connections to the data of one connection info.</summary>
    public class DataProvider
    {
        private readonly IConnectionInfo _info;

        internal DataProvider(IConnectionInfo info)
        {
            _info = info;
        }

        /// <summary>Raised when the data behind the connection was reloaded.</summary>
        public event RefreshDataHandler RefreshData;

        public IDbConnection GetConnection()
        {
            FileConnection connection = new FileConnection(_info.ConnectionString);
            connection.Open();
            return connection;
        }

        public void ReleaseConnection(IDbConnection connection)
        {
            connection.Close();
        }
    }

    /// <summary>
    /// Stands in for a database connection: the data of a folder of table files (FileDataBridge);
    /// commands run through the DataAccessor, not through the connection.
    /// </summary>
    internal sealed class FileConnection : IDbConnection
    {
        private ConnectionState _state = ConnectionState.Closed;

        internal FileConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; set; }

        public int ConnectionTimeout
        {
            get { return 0; }
        }

        public string Database
        {
            get { return ConnectionString; }
        }

        public ConnectionState State
        {
            get { return _state; }
        }

        public void Open()
        {
            if (!Directory.Exists(ConnectionString))
            {
                throw new DirectoryNotFoundException("Data folder not found: " + ConnectionString);
            }
            _state = ConnectionState.Open;
        }

        public void Close()
        {
            _state = ConnectionState.Closed;
        }

        public void Dispose()
        {
            Close();
        }

        public IDbTransaction BeginTransaction()
        {
            throw new NotSupportedException();
        }

        public IDbTransaction BeginTransaction(IsolationLevel il)
        {
            throw new NotSupportedException();
        }

        public void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        public IDbCommand CreateCommand()
        {
            throw new NotSupportedException();
        }
    }
}
