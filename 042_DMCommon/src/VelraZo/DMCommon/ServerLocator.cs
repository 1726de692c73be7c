using System;
using System.IO;

using Sage.Configuration;
using Sage.Diagnostics;
using Sage.Messaging;
using VelraZo.DMCommon.Resources;

namespace VelraZo.DMCommon
{
    /// <summary>
    /// Locates the DocuVault server based on the registry value of the docuVault root directory.
    /// </summary>
    public static class ServerLocator
    {
        /// <summary>
        /// The default name of the DocuVault server.
		/// </summary>
        public const string DefaultDocuVaultName = "DocuVault";

        /// <summary>
        /// The default location of the DocuVault server.
        /// </summary>
        public const string DefaultDocuVaultLocation = "127.0.0.1";

        // Storage for the DM Server message board
        private static IMessageBoard _serverMessageBoard;

        /// <summary>
        /// Every path below is built from this locator's folder path.
        /// </summary>
        private static VersionLocator _version = new VersionLocator();

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsValid
        {
			// This is the same check as FolderPath, but it returns false where FolderPath would
			// throw.
			get
			{
				string location = _version.FolderPath+@"\DMServer";
				return Directory.Exists(location);
			}
        }

        /// <summary>
        /// Gets the system query folder path.
        /// </summary>
        /// <value>The system query folder path.</value>
        public static string SystemQueryFolderPath
        {
            get
            {
                // Every subfolder property first reads FolderPath, so a missing DMServer folder
                // throws before the subfolder is checked.
                string queryPath = FolderPath + @"\Queries\System";
                if (!Directory.Exists(queryPath))
                {
                    string errMsg = String.Format(System.Threading.Thread.CurrentThread.CurrentCulture,
                        Resources.DMCommon.msgServerQueryDirDoesNotExist,
                        queryPath);
                    throw new DMBaseException(errMsg);
                }

                return queryPath;
            }
        }

        /// <summary>
        /// Gets the user query folder path.
        /// </summary>
        /// <value>The user query folder path.</value>
        public static string UserQueryFolderPath
        {
            get
            {
                string queryPath = FolderPath + @"\Queries\User";
                if (!Directory.Exists(queryPath))
                {
                    string errMsg = String.Format(System.Threading.Thread.CurrentThread.CurrentCulture,
                        Resources.DMCommon.msgUserQueryDirDoesNotExist,
                        queryPath);
                    throw new DMBaseException(errMsg);
                }

                return queryPath;
            }
        }

        /// <summary>
        /// Gets the DocuVault server settings folder path.  When a
		/// new client system first connects to the server, it will
		/// download its settings from here.
        /// </summary>
        /// <value>The server settings folder path.</value>
        public static string ServerSettingsFolderPath
        {
            get
            {
                string settingsPath = FolderPath + @"\Settings";
                if (!Directory.Exists(settingsPath))
                {
                    string errMsg = String.Format(System.Threading.Thread.CurrentThread.CurrentCulture,
                        Resources.DMCommon.msgServerSettingsDirDoesNotExist,
                        settingsPath);
                    throw new DMBaseException(errMsg);
                }

                return settingsPath;
            }
        }

        /// <summary>
        /// Gets the server settings default folder path.  When creating a new
		/// Sage company, this folder will be copied to the DocuVault server
		/// folder to initialize the settings for the particular company.
        /// </summary>
        /// <value>The server settings default folder path.</value>
        public static string ServerSettingsDefaultFolderPath
        {
            get
            {
                string settingsPath = FolderPath + @"\Settings\Default";
                if (!Directory.Exists(settingsPath))
                {
                    string errMsg = String.Format(System.Threading.Thread.CurrentThread.CurrentCulture,
                        Resources.DMCommon.msgServerDefSettingsDirDoesNotExist,
                        settingsPath);
                    throw new DMBaseException(errMsg);
                }

                return settingsPath;
            }
        }

        /// <summary>
        /// Gets the server temporary folder path.
        /// </summary>
        /// <value>The server temporary folder path.</value>
        public static string ServerTempFolderPath
        {
            get
            {
                // Unlike the query and settings folders, the temp and log folders are created on
                // demand instead of throwing. They end in a backslash, so BuildLocalFilePath
                // yields a double separator for them.
                string tempPath = FolderPath + @"\Temp\";
                if (!Directory.Exists(tempPath))
                {
                    Directory.CreateDirectory(tempPath);
                }

                return tempPath;
            }
        }

        /// <summary>
        /// Gets the server log files folder path.
        /// </summary>
        /// <value>The server log files folder path.</value>
        public static string ServerLogFilesFolderPath
        {
            get
            {
                string logPath = FolderPath + @"\LogFiles\";
                if (!Directory.Exists(logPath))
                {
                    Directory.CreateDirectory(logPath);
                }

                return logPath;
            }
        }

        /// <summary>
        /// Gets the root folder path of the sage application. Needed for things like accessing reports and exe's
        /// </summary>
        /// <value>The root folder path.</value>
        public static string RootFolderPath
        {
            get
            {
                return _version.RootFolderPath;
            }
        }

        /// <summary>
        /// Builds the local folder path.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <returns>Returns folder path</returns>
        /// <exception cref="ArgumentException">Thrown when an invalid local folder type is specified.</exception>
        public static string BuildLocalFolderPath(string category)
        {
            string path = null;
            // Category names are exact and case-sensitive. Getting the path can still throw
            // DMBaseException when the folder does not exist.
            switch (category)
            {
                case "SystemQuery" :
                    path = SystemQueryFolderPath;
                    break;
                case "UserQuery" :
                    path = UserQueryFolderPath;
                    break;
                case "Settings" :
                    path = ServerSettingsFolderPath;
                    break;
                case "DefaultSettings" :
                    path = ServerSettingsDefaultFolderPath;
                    break;
                case "Temp" :
                    path = ServerTempFolderPath; 
                    break;
                case "LogFiles" :
                    path = ServerLogFilesFolderPath;
                    break;
                default :
                    throw new ArgumentException(Resources.DMCommon.invalidCategoryField);
            }

            return path;
        }

        /// <summary>
        /// Builds the local file path.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <param name="filename">The filename.</param>
        /// <returns>Returns full path of file + search location</returns>
        public static string BuildLocalFilePath(string category, string filename)
        {
            // With no category, the filename is returned unchanged, whether it is a relative or a
            // full path.
            if (category == null || category.Length == 0)
            {
                return filename;
            }

            return (BuildLocalFolderPath(category) + @"\" + filename);
        }

        /// <summary>
        /// Creates the message board to communicate with the docuVault server.
        /// </summary>
        /// <returns>Returns message board object</returns>
        public static IMessageBoard CreateServerMessageBoard()
        {
            // The board is created lazily and cached for the process. This check-then-set has no
            // lock, so two threads racing here can each create a board.
            if (null == _serverMessageBoard)
            {
                _serverMessageBoard = MessageBoardFactory.CreateMessageBoardFromCatalogFile(RoutingCatalog);
            }

            return _serverMessageBoard;
        }

        /// <summary>
        /// Gets the folder path.
        /// </summary>
        /// <value>The folder path.</value>
        private static string FolderPath
        {
            get
            {
                string folderPath = _version.FolderPath+@"\DMServer";
                if (!Directory.Exists(folderPath))
                {
                    string errMsg = String.Format(System.Threading.Thread.CurrentThread.CurrentCulture,
                        Resources.DMCommon.msgServerDirDoesNotExist,
                        folderPath);
                    throw new DMBaseException(errMsg);
                }

                return folderPath;
            }
        }

        /// <summary>
        /// Selects the full path to the routing service catalog.
        /// </summary>
        /// <value>The routing catalog.</value>
        private static string RoutingCatalog
        {
            get
            {
                return LocatorCommon.GetFullPathToRTSCatalog();
            }
        }
    }
}
