using System;

namespace Sage.Data.CRE
{
    /// <summary>Information that opens one connection.</summary>
    public interface IConnectionInfo
    {
    }

    /// <summary>The connection to a company's accounting data: its database (data folder).</summary>
    public class AccountingConnectionInfo : IConnectionInfo
    {
        public string Database { get; set; }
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
        }
    }
}
