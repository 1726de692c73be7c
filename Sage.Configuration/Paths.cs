using System;
using System.IO;

namespace Sage.Configuration
{
    /// <summary>
    /// Well-known folders of the installation, all under the data root (<see cref="LibraryManager.DataRoot"/>).
    /// The accounting server and install folder are read from the data registry set
    /// LocalMachine "Accounting"/"Paths", section "Accounting", keys "ServerName" and "InstallFolder".
    /// </summary>
    public static class Paths
    {
        /// <summary>Resolves a tspath:// or specialpath:// URL (see <see cref="PathRegistrar.ResolveUrl"/>).</summary>
        public static string ResolveUrl(string url)
        {
            return PathRegistrar.ResolveUrl(url);
        }

        /// <summary>
        /// Full path of a product assembly given by file name: the copy beside the running program
        /// if there is one, else the one in the shared libraries folder.
        /// </summary>
        public static string AssemblyFullPath(string assemblyFileName)
        {
            string local = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assemblyFileName);
            return File.Exists(local) ? local : Path.Combine(LibraryManager.SharedLibrariesLocation, assemblyFileName);
        }

        public static string HelpFolder
        {
            get { return Path.Combine(LibraryManager.DataRoot, "Help"); }
        }

        public static class Accounting
        {
            /// <summary>The accounting server's name, or null when none is set.</summary>
            public static string AccountingServerName
            {
                get { return Read("ServerName"); }
            }

            public static string InstallFolder
            {
                get { return Read("InstallFolder") ?? Path.Combine(LibraryManager.DataRoot, "Accounting"); }
            }

            private static string Read(string key)
            {
                string value = DataRegistry.OpenKeyedValueSet(DataScope.LocalMachine, "Accounting", "Paths").GetValue("Accounting", key);
                return string.IsNullOrEmpty(value) ? null : value;
            }
        }
    }
}
