using System.IO;

namespace Sage.Configuration
{
    /// <summary>
    /// Locations shared by the Document Management locators.
    /// </summary>
    public static class LocatorCommon
    {
        /// <summary>
        /// The routing catalog of the remote target service (RTS):
        /// {SharedConfigLocation}/Messaging/Version 3.0/RoutingCatalogs/RemoteTargetService/RemoteTargetService.xml,
        /// the folder the RTS builds its board from.
        /// </summary>
        public static string GetFullPathToRTSCatalog()
        {
            string folder = Path.Combine(Path.Combine(LibraryManager.SharedConfigLocation, "Messaging"), "Version 3.0");
            folder = Path.Combine(Path.Combine(folder, "RoutingCatalogs"), "RemoteTargetService");
            return Path.Combine(folder, "RemoteTargetService.xml");
        }
    }
}
