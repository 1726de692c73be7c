/*
 * Keeps fixed COM class and interface identifiers as static Guid values behind read-only
 * properties, so callers pass them to the object factory instead of repeating the strings.
 * RoutingSettingHelper.Initialize passes GoldDataConnection_clsid together with IUnknown_riid to
 * CreateObjectEx to build its data connection.
 */
using System;

namespace RulesBasedRoutingSupport
{            
    internal class COMGuids
    {            
        /// <summary>
        /// Passed as the interface id alongside a class id in RoutingSettingHelper.Initialize, and
        /// the object that comes back is then cast to IDataConnection.
        /// </summary>
        private static Guid _IUnk_riid = new Guid("00000000-0000-0000-C000-000000000046"); 

        private static Guid _GoldSec_clsid = new Guid("883992CB-8859-424C-BC1A-77509B400687");

        private static Guid _GoldDataConection_clsid = new Guid("6AD7CA27-5555-4902-B530-E9C920AE6EF8");

        private static Guid _GoldCoreDataConection_clsid = new Guid("8D793357-23BF-4ab1-8326-810E83861A47");

        private static Guid _GoldControlFile_clsid = new Guid("D9B18ACF-5B8C-496B-9130-6FC69CC7E42D");

        public static Guid IUnknown_riid
        {
            get { return _IUnk_riid; }
        }

        public static Guid GoldSecurity_clsid
        {
            get { return _GoldSec_clsid; }
        }

        public static Guid GoldDataConnection_clsid
        {
            get { return _GoldDataConection_clsid; }
        }

        public static Guid GoldCoreDataConnection_clsid
        {
            get { return _GoldCoreDataConection_clsid; }
        }

        public static Guid GoldControlFile_clsid
        {
            get { return _GoldControlFile_clsid; }
        }
    }
}
