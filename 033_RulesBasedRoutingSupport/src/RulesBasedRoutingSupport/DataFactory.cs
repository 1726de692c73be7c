using System.Linq;

namespace RulesBasedRoutingSupport
{
    using Interop.tsGoldSuiteManager;
    using Interop.tsObjectFactory;
    using Interop.tsDataConnection;
    using Interop.tsAuthInterfaces;
    using Interop.tsFactoryManager;

    /// <summary>
    /// This class supports obtaining access to a Gold IObjectFactory implementation
    /// </summary>
    internal static class DataFactory
    {
        /// <summary>
        /// Developer ID assigned to the object factory; it is set on every path that creates the
        /// factory.
        /// </summary>
        private const string TIMBERLINE_DEV_ID = "807568A0-5E88-4bfe-B856-C0240513767A";

        private static SuiteManagerClass suiteManager;
        private static IObjectFactory objectFactory;

        /// <summary>
        /// Returns the current user's ISecurity object.
        /// </summary>
        private static ISecurity SecurityManager
        {
            get { return SuiteManager.SecurityManager; }
        }

        /// <summary>
        /// Returns the current user's IFactoryManager interface.
        /// </summary>
        private static IFactoryManager FactoryManager
        {
            get { return SuiteManager.FactoryManager; }
        }

        /// <summary>
        /// Gets an object factory from which Gold objects can be created.
        /// </summary>
        public static IObjectFactory ObjectFactory
        {
            get
            {
                // Built once and cached. If SuiteManager is read first, it has already filled
                // objectFactory with the same instance and keys, so this branch is skipped.
                if (objectFactory == null)
                {
                    objectFactory = SuiteManager;
                    objectFactory.SetLibraryKey
                        (LibraryLicenses.SuiteMgr.Name, LibraryLicenses.SuiteMgr.License);
                    objectFactory.SetLibraryKey
                        (LibraryLicenses.DataConnection.Name, LibraryLicenses.DataConnection.License);
                    objectFactory.DeveloperID = TIMBERLINE_DEV_ID;
                }
                return objectFactory;
            }
        }

        /// <summary>
        /// Returns the current user's IDataConnection object.
        /// </summary>
        private static IDataConnection DataConnection
        {
            get { return SuiteManager.DataConnection; }
        }

        /// <summary>
        /// Ties together many common objects: security, factory mgr, data con, object factory.
        /// </summary>
        private static SuiteManagerClass SuiteManager
        {
            get
            {
                // First access creates the suite manager, registers the library keys, connects,
                // and then initializes security. Security setup runs after the data connection is
                // assigned.
                if (suiteManager == null)
                {
                    suiteManager = new SuiteManagerClass();

                    // objectFactory must be set before InitializeConnection. That method reads
                    // ObjectFactory, and while suiteManager is still null, this is what stops it
                    // from re-entering this getter.
                    objectFactory = suiteManager;
                    objectFactory.SetLibraryKey
                        (LibraryLicenses.SuiteMgr.Name, LibraryLicenses.SuiteMgr.License);
                    objectFactory.SetLibraryKey
                        (LibraryLicenses.DataConnection.Name, LibraryLicenses.DataConnection.License);
                    objectFactory.DeveloperID = TIMBERLINE_DEV_ID;

                    InitializeConnection();
                    suiteManager.InitializeSecurity();
                }
                return suiteManager;
            }
        }

        /// <summary>
        /// Initializes the connection for the suite manager
        /// </summary>
        private static void InitializeConnection()
        {
            //  Create and connect to the data connection.
            IDataConnection dataConnection = (IDataConnection)ObjectFactory.CreateObjectEx(
				COMGuids.GoldCoreDataConnection_clsid, COMGuids.IUnknown_riid);
            // Connects with the fixed "SDM" name. A failure here leaves suiteManager set but
            // without a data connection, and later accesses will not try again.
            dataConnection.Connect("SDM");

            // Reads SuiteManager while it is being initialized. This works only because
            // suiteManager was assigned before InitializeConnection was called.
            SuiteManager.DataConnection = dataConnection;
        }
    }
}
