/*
 * Keeps one server name and one vault name for the whole process. The static constructor seeds
 * them with defaults, then replaces them with values from DMServerName.xml in the client folder
 * when that file exists. The client folder is the VersionLocator folder plus \DMClient. The class
 * also compares the accounting server name with the server name.
 */
using System;

using Sage.Configuration;

namespace VelraZo.DMCommon
{
    public static class Locator
    {
        private static string _serverName; 
        private static string _docuvaultName;

        private static VersionLocator _version;

        /// <summary>
        /// _version has to be set before ReadDmInfo, because ClientFolderPath reads it. The
        /// defaults are set before the file is read, so values from the file win.
        /// </summary>
        static Locator()
        {
            _serverName = "";
            _docuvaultName = "";

            _version = new VersionLocator();

            // Defaults used when no DMServerName.xml settings are found
            _serverName = "127.0.0.1";
            _docuvaultName = "DocuVault";
            ReadDmInfo();
        }

        /// <summary>
        /// Docuvault name
        /// </summary>
        public static string DocuVaultName
        {
            get { return _docuvaultName; }
            set { _docuvaultName = value;}
        }

        /// <summary>
        /// Server Name
        /// </summary>
        public static string ServerName
        {
            get { return _serverName; }
            set { _serverName = value; }
        }

        /// <summary>
        /// return the Client folder
        /// </summary>
        public static string ClientFolderPath
        {
            get { return _version.FolderPath + @"\DMClient"; }
        }

        /// <summary>
        /// true if the installation folder is found
        /// </summary>
        public static bool IsClientValid()
        {
            return System.IO.Directory.Exists(ClientFolderPath);
        }

        public static string GetAccountingServerName()
        {
            // A null accounting server name becomes an empty string, so the comparison below never
            // receives null.
            return Paths.Accounting.AccountingServerName ?? "";
        }

        /// <summary>
        /// Returns true when the accounting server set on the client matches the DV' server
        /// </summary>
        public static bool IsDVAndAccountingServerSame()
        {
            if (string.Compare(GetAccountingServerName(), ServerName, true,
                System.Threading.Thread.CurrentThread.CurrentCulture) != 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// read info in DMServerName.xml file
        /// </summary>
        private static void ReadDmInfo()
        {
            string filename = "";
            // If the client folder is missing, the defaults stay in place and no error is raised.
            if (IsClientValid())
            {
                filename = ClientFolderPath + @"\DMServerName.xml";
                if (System.IO.File.Exists(filename))
                {
                    System.Xml.XPath.XPathDocument doc = new
                        System.Xml.XPath.XPathDocument(filename);
                    System.Xml.XPath.XPathNavigator xpathNav = doc.CreateNavigator();
                    System.Xml.XPath.XPathNodeIterator xpathIt = xpathNav.Select("//DMServer");
                    // Only the first DMServer element in the document is read.
                    if (xpathIt.MoveNext())
                    {
                        _serverName = xpathIt.Current.GetAttribute("ServerName", "");

                        if (_serverName.Length == 0 || String.Compare(_serverName, "localhost", true,
                            System.Globalization.CultureInfo.InvariantCulture) == 0)
                        {
                            _serverName = System.Environment.MachineName;
                        }

                        // A missing Docuvault attribute gives an empty string, which replaces the
                        // "DocuVault" default.
                        _docuvaultName = xpathIt.Current.GetAttribute("Docuvault", "");
                    }
                }
            }
        }
    }
}
