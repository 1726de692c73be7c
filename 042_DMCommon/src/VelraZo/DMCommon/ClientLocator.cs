using System;
using System.Globalization;
using System.IO;
using System.Xml.XPath;
using System.Security.Permissions;

// For Messaging and Routing
using Sage.Messaging;

using Sage.Configuration;
using Sage.Diagnostics;
using Sage.Xml;
using CommonResources = VelraZo.DMCommon.Resources.DMCommon;

namespace VelraZo.DMCommon
{
    /// <summary>
    /// The static constructor reads DMServerName.xml and rewrites the routing catalog. An exception
    /// from either, such as a missing client folder, surfaces as a TypeInitializationException on
    /// first use of this class.
    /// </summary>
    public static class ClientLocator
    {
        // Connection info found in DMServerName.xml
        private static string _serverName;
        private static string _docuvaultName;
        private static string _domainName;
        private static string _demoMode;
        private static int _leaseIntervalInMillisecs;

        // Messaging and Routing
        private static IMessageBoard _clientMessageBoard;
        private static IMessageBoard _extendedServiceMessageBoard;
        private static IMessageChannel _serviceHostMessageBoard;

        private static VersionLocator _locator;

        // query provider
        private static readonly string _qryProviderXmlFileName = "{0}QueryProvider.xml";
        private static string _qryProviderFilesPath = @"\QueryProvider\Timberline\";

        static ClientLocator()
        {
            _serverName = "";
            _docuvaultName = "";
            _domainName = "";
            _demoMode = "false";
            // ReadDmInfo must run first, because UpdateClientRoutingCatalog writes _serverName
            // into the catalog.
            ReadDmInfo();
            UpdateClientRoutingCatalog();
        }

        /// <summary>
        /// Used to connect the client to the Cypress/Host command stream.
        /// </summary>
        public static string CypressConnectionString
        {
            get
            {
                // Example: the vault "DocuVault" on the server "SRV1" gives "DocuVault@SRV1".
                return String.Format(CultureInfo.InvariantCulture, "{0}@{1}", _docuvaultName, _serverName);
            }
        }

        public static string ServerName
        {
            get { return _serverName; }
            set { _serverName = value; }
        }

        public static bool IsDemoMode
        {
            // The comparison is exact and case-sensitive, so only "true" turns on demo mode.
            // "True" leaves it off.
            get { return _demoMode == "true"; }
        }

        public static string DocuVaultName
        {
            get { return _docuvaultName; }
            set { _docuvaultName = value; }
        }

        /// <summary>
        /// Get current domain name.
        /// </summary>
        public static string DomainName
        {
            get
            {
                // The domain is looked up once and cached. After that, later calls return the
                // cached value.
                if (_domainName == null || _domainName.Length == 0)
                {
                    _domainName = DMSecurityHelper.GetCurrentDomain();
                }

                return _domainName;
            }
        }

        /// <summary>
        /// Retrieve the lease interval
        /// </summary>
        public static int LeaseInterval
        {
            // This stays 0 when DMServerName.xml gives no LeaseInterval.
            get { return _leaseIntervalInMillisecs; }
        }

        /// <summary>
        /// Message Queue path used by client and server
        /// </summary>
        public static string MessageQueuePath
        {
            get
            {
                // FolderPath throws DMBaseException if the client folder is missing, so the folder
                // is never created under a missing install.
                string path = string.Format(CultureInfo.InvariantCulture, @"{0}\{1}\",
                                            FolderPath, "MessageQueue");

                // The directory is only created if it does not already exists
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                return path;
            }
        }

        /// <summary>
        /// Client temp folder, created if it does not exist
        /// </summary>
        public static string ClientTempFolderPath
        {
            get
            {
                string path = FolderPath + @"\Temp" + @"\";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        /// <summary>
        /// Create a client message board to allow communication to the Service Host for query execution
        /// </summary>
        public static IMessageBoard CreateExtendedServiceMessageBoard()
        {
            // The board is created once and the same instance is returned after that. This lazy
            // check has no lock, so two threads calling at the same time can each create one.
            if (_extendedServiceMessageBoard == null)
            {
                _extendedServiceMessageBoard = MessageBoardFactory.CreateMessageBoardFromCatalogFile(ServiceRoutingCatalog);
            }

            return _extendedServiceMessageBoard;
        }

        /// <summary>
        /// Create a client message board for Messaging and Routing
        /// </summary>
        public static IMessageBoard CreateClientMessageBoard()
        {
            if (_clientMessageBoard == null)
            {
                _clientMessageBoard = MessageBoardFactory.CreateMessageBoardFromCatalogFile(RoutingCatalog);
            }

            return _clientMessageBoard;
        }

        /// <summary>
        /// Used to call a query on the server
        /// </summary>
        public static IMessageChannel CreateServiceHostMessageBoard()
        {
            if (_serviceHostMessageBoard == null)
            {
                // This returns whatever the factory provides on first call and caches it. Later
                // factory changes are not seen.
                _serviceHostMessageBoard = SystemMessageBoardFactory.ServerMessageBoardChannel;
            }

            return _serviceHostMessageBoard;
        }

        /// <summary>
        /// get the path of the query input file
        /// </summary>
        /// <param name="fileAbbrv">prefix of the query provider file name</param>
        /// <returns>the full path if the file exists, an empty string otherwise</returns>
        public static string GetQueryProviderFullPath(string fileAbbrv)
        {
            string qryProviderPath = string.Empty;
            string qryProviderXmlFileName = String.Format(CultureInfo.InvariantCulture,
                                                          _qryProviderXmlFileName, fileAbbrv);
            // FolderPath throws when the folder is missing, so the empty check below only matters
            // if it returns an empty value.
            string folderPath = FolderPath;

            if (!string.IsNullOrEmpty(folderPath))
            {
                // Example: the prefix "AP" gives
                // "<client>\QueryProvider\Timberline\APQueryProvider.xml".
                string qryProviderXmlFilePath = folderPath
                                                + _qryProviderFilesPath
                                                + qryProviderXmlFileName;
                if (File.Exists(qryProviderXmlFilePath))
                {
                    qryProviderPath = qryProviderXmlFilePath;
                }
            }

            return qryProviderPath;
        }

        /// <summary>
        /// Full path to the Service Host routing catalog, reports error if file does not exist
        /// </summary>
        private static string ServiceRoutingCatalog
        {
            get
            {
                string fileSpec = FolderPath + @"\ServiceCatalog.xml";
                if (!File.Exists(fileSpec))
                {
                    string strMsg = String.Format(CultureInfo.CurrentCulture,
                                                  CommonResources.msgServiceCatalogDoesNotExist,
                                                  fileSpec);

                    throw new DMBaseException(strMsg);
                }

                return fileSpec;
            }
        }


        /// <summary>
        /// Full path to the client routing catalog, reports error if file does not exist
        /// </summary>
        private static string RoutingCatalog
        {
            get
            {
                string fileSpec = null;
                // Demo mode skips the client catalog and its existence check and uses the catalog
                // from LocatorCommon instead.
                if (!IsDemoMode)
                {
                    fileSpec = FolderPath + @"\DMClientCatalog.xml";
                    if (!File.Exists(fileSpec))
                    {
                        string strMsg = String.Format(CultureInfo.CurrentCulture,
                                                        CommonResources.msgClientRoutingClientDoesNotExist,
                                                        fileSpec);

                        throw new DMBaseException(strMsg);
                    }

                    return fileSpec;
                }
                else
                {
                    // If in demo mode then use sample file
                    return LocatorCommon.GetFullPathToRTSCatalog();
                }
            }
        }

        /// <summary>
        /// Returns the current version file
        /// </summary>
        private static VersionLocator Version
        {
            get
            {
                // VersionLocator is created lazily, because the static constructor reaches
                // FolderPath through ReadDmInfo before any other setup.
                if (_locator == null)
                {
                    _locator = new VersionLocator();
                }

                return _locator;
            }
        }

        /// <summary>
        /// Currently installed folder
        /// </summary>
        private static string FolderPath
        {
            get
            {
                string path = Version.FolderPath + @"\DMClient";

                if (!Directory.Exists(path))
                {
                    string strMsg = String.Format(CultureInfo.CurrentCulture,
                                                  CommonResources.msgClientDirDoesNotExist,
                                                  path);

                    throw new DMBaseException(strMsg);
                }

                return path;
            }
        }

        /// <summary>
        /// set the routing catalog's server name to the server name read in the DMServerName file
        /// </summary>
        private static void UpdateClientRoutingCatalog()
        {
            // The read-only flag is cleared first so that Save below can overwrite the catalog
            // file.
            TurnOffReadOnly(RoutingCatalog);

            // In demo mode this rewrites the server name in the catalog returned by LocatorCommon,
            // too.
            IRemoteServerInfo catalogFile = new MessageRoutingCatalog(RoutingCatalog);
            catalogFile.ServerName = _serverName;
            IRoutingCatalogPersist persistableCatalogFile = (IRoutingCatalogPersist)catalogFile;
            persistableCatalogFile.Save();
        }

        /// <summary>
        /// Remove Read-Only flag on the specified file
        /// </summary>
        /// <param name="filespec">Full fully-specified filename</param>
        private static void TurnOffReadOnly(string filespec)
        {
            if (System.IO.File.Exists(filespec))
            {
                if ((System.IO.File.GetAttributes(filespec) &
                     System.IO.FileAttributes.ReadOnly) != 0)
                {
                    // Only the ReadOnly bit is cleared. The file's other attributes are kept.
                    System.IO.File.SetAttributes(filespec, System.IO.File.GetAttributes(filespec) &
                                ~System.IO.FileAttributes.ReadOnly);
                }
            }
        }

        /// <summary>
        /// read server name and docuvault name in DMServerName.xml
        /// </summary>
        private static void ReadDmInfo()
        {
            string filename = FolderPath + @"\DMServerName.xml";
            // If the file is missing, the fields keep their constructor defaults: empty names,
            // demo mode "false", and a lease of 0.
            if (System.IO.File.Exists(filename))
            {
                XPathDocument doc = new XPathDocument(filename);
                XPathNavigator xpathNav = doc.CreateNavigator();
                XPathNodeIterator xpathIt = xpathNav.Select("//DMServer");
                if (xpathIt.MoveNext())
                {
                    _serverName = xpathIt.Current.GetAttribute("ServerName", "");

                    // An empty or "localhost" server name becomes this machine's name, so the
                    // routing catalog gets a real host name.
                    if (_serverName.Length == 0 || String.Compare(_serverName, "localhost", true,
                        System.Globalization.CultureInfo.InvariantCulture) == 0)
                    {
                        _serverName = System.Environment.MachineName;
                    }

                    _docuvaultName = xpathIt.Current.GetAttribute("Docuvault", "");

                    string demoMode = xpathIt.Current.GetAttribute("DemoMode", "");
                    // The default "false" is kept when the attribute is missing or empty.
                    if (demoMode != null && demoMode.Length > 0)
                    {
                        _demoMode = demoMode;
                    }

                    string interval = xpathIt.Current.GetAttribute("LeaseInterval", "");
                    if (interval != null && interval.Length > 0)
                    {
                        // The file gives the lease in seconds, and it is stored in milliseconds:
                        // "30" becomes 30000. A non-numeric value throws FormatException.
                        _leaseIntervalInMillisecs = Convert.ToInt32(interval,
                                                System.Globalization.CultureInfo.InvariantCulture) * 1000;
                    }
                }
            }
        }
    }
}
