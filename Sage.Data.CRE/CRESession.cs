using System.IO;

namespace Sage.Data.CRE
{
    /// <summary>
    /// The session of the common runtime when no task session is open: named values in memory,
    /// including the connections established by ConnectionProvider.
    /// </summary>
    public class CRESession : Sage.AOF.Session
    {
        public string CompanyDataFolder
        {
            get { return GetString("CompanyDataFolder"); }
            set { SetString("CompanyDataFolder", value); }
        }

        public string UserName
        {
            get { return GetString("UserName"); }
            set { SetString("UserName", value); }
        }

        public string Password
        {
            get { return GetSecuredString("Password"); }
            set { SetSecuredString("Password", value); }
        }

        /// <summary>The company's accounting connection, set by ConnectionProvider.EstablishCompanyConnections.</summary>
        public AccountingConnectionInfo CompanyDataFolderConnection
        {
            get { return GetObject("CompanyDataFolderConnection") as AccountingConnectionInfo; }
        }
    }

    /// <summary>Establishes the connections of a CRESession.</summary>
    public static class ConnectionProvider
    {
        /// <summary>Session key of the system database: the folder {data root}/System.</summary>
        public const string SystemConnectionKey = "SystemConnection";

        public static void EstablishSystemConnection(CRESession session)
        {
            session.SetString(SystemConnectionKey, Path.Combine(Sage.Configuration.LibraryManager.DataRoot, "System"));
        }

        /// <summary>Session key of the core data: the data root.</summary>
        public const string CoreConnectionKey = "CoreConnection";

        public static void EstablishCoreConnection(CRESession session)
        {
            session.SetString(CoreConnectionKey, Sage.Configuration.LibraryManager.DataRoot);
        }

        /// <summary>
        /// Opens the company named by session.CompanyDataFolder (a folder, or a tspath:// URL): the
        /// folder must exist. Its data files carry no accounts, so user and password are only recorded.
        /// </summary>
        public static void EstablishCompanyConnections(CRESession session)
        {
            string folder = Sage.Configuration.Paths.ResolveUrl(session.CompanyDataFolder);
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                throw new DirectoryNotFoundException("Company data folder not found: " + session.CompanyDataFolder);
            }
            AccountingConnectionInfo info = new CREPervasiveConnectionInfo();
            info.Database = folder;
            info.UserId = session.UserName;
            session.SetObject("CompanyDataFolderConnection", info);
        }
    }
}
