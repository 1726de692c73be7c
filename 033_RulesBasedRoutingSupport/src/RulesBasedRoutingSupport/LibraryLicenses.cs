/*
 * Pairs library names with license keys in LibLicense objects and exposes three fixed pairs.
 * RoutingSettingHelper hands the SuiteMgr and DataConnection pairs to SetLibraryKey when it first
 * builds its shared object factory.
 */
namespace RulesBasedRoutingSupport
{
    /// <summary>
    /// Name and key are set only through the constructor and have no setters, so a pair cannot
    /// change after it is created.
    /// </summary>
    class LibLicense
    {
        private string _name;

        private string _license;


        public LibLicense(string libName, string libLicense)
        {
            _name = libName;

            _license = libLicense;

        }

        public string Name
        {
            get { return _name; }
        }

        public string License
        {
            get { return _license; }
        }
    }

    class LibraryLicenses
    {
        //TSGoldSuite
        private static LibLicense _SuiteMgr =
            new LibLicense("TSGoldSuite", "YOUR-SUITE-MANAGER-LICENSE-KEY");

        //tsGoldDataConnection
        private static LibLicense _DataConnection =
            new LibLicense("tsGoldDataConnection", "YOUR-DATA-CONNECTION-LICENSE-KEY");

        //TSGoldCtrl
        private static LibLicense _ControlFile =
            new LibLicense("TSGoldCtrl", "YOUR-CONTROL-FILE-LICENSE-KEY");


        /// <summary>
        /// A change to a name or key here reaches only factories built afterwards, because the
        /// helper applies the keys once, when it creates the shared suite manager.
        /// </summary>
        public static LibLicense SuiteMgr
        {
            get { return _SuiteMgr; }
        }

        public static LibLicense DataConnection
        {
            get { return _DataConnection; }
        }

        public static LibLicense ControlFile
        {
            get { return _ControlFile; }
        }

    }
}
