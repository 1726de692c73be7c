using System.IO;

namespace Sage.Configuration
{
    /// <summary>
    /// Locates the installed Document Management version folder (which holds DMClient and DMServer)
    /// under the shared configuration folder of the data root:
    /// {LibraryManager.SharedConfigLocation}/DocumentManagement/Version 3.0.
    /// </summary>
    public class VersionLocator
    {
        public const string VersionFolderName = "Version 3.0";

        /// <summary>
        /// The folder above the version folders: {SharedConfigLocation}/DocumentManagement.
        /// </summary>
        public string RootFolderPath
        {
            get { return Path.Combine(LibraryManager.SharedConfigLocation, "DocumentManagement"); }
        }

        /// <summary>
        /// The installed version folder.
        /// </summary>
        public string FolderPath
        {
            get { return Path.Combine(RootFolderPath, VersionFolderName); }
        }
    }
}
