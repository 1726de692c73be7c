using System.IO;

namespace Sage.Data.CRE
{
    /// <summary>
    /// The session of the common runtime when no task session is open: named values in memory,
    /// including the connections established by ConnectionProvider.
    /// </summary>
    public class CRESession : Sage.AOF.Session
    {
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
    }
}
