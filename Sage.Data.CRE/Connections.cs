/*
 * Defines the connection kinds, the event arguments that report which kind changed and its new
 * info, and two IConnectionInfo implementations whose ConnectionString is a folder path or a
 * database value.
 */
using System;
using System.IO;

namespace Sage.Data.CRE
{
    public enum ConnectionInfoType
    {
        Accounting,
        System,
        Common,
        TimberlineOffice
    }

    public delegate void CurrentConnectionInfoChangedHandler(object sender, CurrentConnectionInfoChangedEventArgs args);

    public class CurrentConnectionInfoChangedEventArgs : EventArgs
    {
        public CurrentConnectionInfoChangedEventArgs(ConnectionInfoType type, IConnectionInfo info)
        {
            ConnectionInfoType = type;
            ConnectionInfo = info;
        }

        /// <summary>
        /// The setters are private, so handlers see only the values given at construction.
        /// </summary>
        public ConnectionInfoType ConnectionInfoType { get; private set; }

        public IConnectionInfo ConnectionInfo { get; private set; }
    }

    /// <summary>The system database: the folder {data root}/System.</summary>
    public class SystemConnectionInfo : IConnectionInfo
    {
        public string ConnectionString
        {
            // Computed on every read, so it follows any later change to the data root.
            get { return Path.Combine(Sage.Configuration.LibraryManager.DataRoot, "System"); }
        }
    }

    /// <summary>The suite-wide connection serving both accounting and system data.</summary>
    public class TimberlineOfficeConnectionInfo : IConnectionInfo
    {
        public string Database { get; set; }

        public string ConnectionString
        {
            // Returns Database unchanged, so it is null until Database is set.
            get { return Database; }
        }
    }
}
