// Stand-in for the accounting suite's COM libraries tsGoldSuiteManager, tsObjectFactory,
// tsDataConnection, tsAuthInterfaces and tsFactoryManager (interop namespaces Interop.*), as far as
// RulesBasedRoutingSupport calls them. The suite's object factory creates its business objects only
// for callers whose library keys it accepts; the native key check is absent here, so this factory
// accepts none: CreateObjectEx always refuses with CLASS_E_NOTLICENSED, as the suite does for a key
// it does not accept.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Interop.tsAuthInterfaces
{
    /// <summary>The signed-on user's security object of the suite.</summary>
    public interface ISecurity
    {
        string UserName { get; }
    }
}

namespace Interop.tsFactoryManager
{
    /// <summary>The suite's factory manager (no member is called).</summary>
    public interface IFactoryManager
    {
    }
}

namespace Interop.tsDataConnection
{
    /// <summary>A connection of the suite to a data folder or database.</summary>
    public interface IDataConnection
    {
        void Connect(string connectionString);
        string ConnectionString { get; }
    }
}

namespace Interop.tsObjectFactory
{
    /// <summary>Creates the suite's COM business objects for a licensed caller.</summary>
    public interface IObjectFactory
    {
        void SetLibraryKey(string libraryName, string libraryKey);
        string DeveloperID { get; set; }
        object CreateObjectEx(Guid clsid, Guid riid);
    }
}

namespace Interop.tsGoldSuiteManager
{
    using Interop.tsAuthInterfaces;
    using Interop.tsDataConnection;
    using Interop.tsFactoryManager;
    using Interop.tsObjectFactory;

    /// <summary>
    /// The suite manager: object factory, current data connection, security and factory manager.
    /// </summary>
    public class SuiteManagerClass : IObjectFactory, IFactoryManager
    {
        /// <summary>CLASS_E_NOTLICENSED.</summary>
        public const int ClassNotLicensed = unchecked((int)0x80040112);

        private readonly Dictionary<string, string> _libraryKeys = new Dictionary<string, string>();
        private ISecurity _security;

        public string DeveloperID { get; set; }

        public IDataConnection DataConnection { get; set; }

        public ISecurity SecurityManager
        {
            get { return _security; }
        }

        public IFactoryManager FactoryManager
        {
            get { return this; }
        }

        public void SetLibraryKey(string libraryName, string libraryKey)
        {
            _libraryKeys[libraryName] = libraryKey;
        }

        /// <summary>Signs the current Windows user on to the suite.</summary>
        public void InitializeSecurity()
        {
            _security = new UserSecurity(Environment.UserName);
        }

        /// <summary>
        /// Refuses every object: no library key can be validated without the suite's key check.
        /// </summary>
        public object CreateObjectEx(Guid clsid, Guid riid)
        {
            throw new COMException(string.Format(
                "The suite refused to create {{{0}}}: library keys [{1}] not accepted.",
                clsid, string.Join(", ", _libraryKeys.Keys)), ClassNotLicensed);
        }

        private sealed class UserSecurity : ISecurity
        {
            private readonly string _userName;

            internal UserSecurity(string userName)
            {
                _userName = userName;
            }

            public string UserName
            {
                get { return _userName; }
            }
        }
    }
}
