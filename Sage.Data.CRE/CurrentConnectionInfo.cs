using System;

namespace Sage.Data.CRE
{
    /// <summary>Information that opens one connection.</summary>
    public interface IConnectionInfo
    {
        /// <summary>Names the data: here the folder holding the data files.</summary>
        string ConnectionString { get; }
    }

    /// <summary>The connection to a company's accounting data: its database (data folder).</summary>
    public class AccountingConnectionInfo : IConnectionInfo
    {
        public string Database { get; set; }

        /// <summary>The accounting user and the password encrypted by the caller's Crypto.</summary>
        public string UserId { get; set; }

        public string EncryptedPassword { get; set; }

        public string ConnectionString
        {
            get { return Database; }
        }
    }

    /// <summary>
    /// The connections the process currently works with; the accounting one is null until set.
    /// </summary>
    public static class CurrentConnectionInfo
    {
        private static IConnectionInfo s_accounting;

        public static IConnectionInfo GetAccountingInfo()
        {
            return s_accounting;
        }

        public static void SetAccountingInfo(IConnectionInfo info)
        {
            s_accounting = info;
            CurrentConnectionInfoChangedHandler changed = CurrentConnectionInfoChanged;
            if (info != null && changed != null)
            {
                changed(null, new CurrentConnectionInfoChangedEventArgs(ConnectionInfoType.Accounting, info));
            }
        }

        /// <summary>The system database: the folder {data root}/System.</summary>
        public static IConnectionInfo GetSystemInfo()
        {
            return new SystemConnectionInfo();
        }

        /// <summary>No suite-wide connection is set in this process.</summary>
        public static IConnectionInfo GetTimberlineOfficeInfo()
        {
            return null;
        }

        /// <summary>Raised when a current connection is set.</summary>
        public static event CurrentConnectionInfoChangedHandler CurrentConnectionInfoChanged;
    }
}
