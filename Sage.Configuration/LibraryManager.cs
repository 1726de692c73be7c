using System;
using System.IO;

namespace Sage.Configuration
{
    /// <summary>
    /// Locates the shared configuration, shared libraries and per-user configuration folders.
    /// All of them lie under one data root: the environment variable DM_DATA_ROOT, else the
    /// folder ".dmdata" in the user's home.
    /// </summary>
    public static class LibraryManager
    {
        public const string DataRootVariable = "DM_DATA_ROOT";

        public static string DataRoot
        {
            get
            {
                string root = Environment.GetEnvironmentVariable(DataRootVariable);
                if (string.IsNullOrEmpty(root))
                {
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".dmdata");
                }
                return root;
            }
        }

        public static string SharedConfigLocation
        {
            get { return Path.Combine(DataRoot, "SharedConfig"); }
        }

        public static string SharedLibrariesLocation
        {
            get { return Path.Combine(DataRoot, "SharedLibraries"); }
        }

        public static string UserConfigLocation
        {
            get { return Path.Combine(DataRoot, "UserConfig"); }
        }
    }
}
