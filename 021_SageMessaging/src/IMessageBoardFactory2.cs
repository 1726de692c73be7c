using System;
using System.Runtime.InteropServices;

namespace Sage.Messaging
{
    /// <summary>
    /// Additional factory methods for message boards.
    /// </summary>
	[ComVisible(true)]
	[Guid( "EA0FFF24-1475-4e35-A7B8-3B83E64E1AA2")]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown)]
	[AutomationProxy(true)]
    public interface IMessageBoardFactory2
    {
        /// <summary>
        /// Method to create an instance of a message board.
        /// </summary>
        /// <returns>An instance of <see cref="IMessageBoard"/></returns>
        IMessageBoard Make();

        /// <summary>
        /// Method to create an instance of a message board from the catalogs in a folder.
        /// </summary>
        /// <param name="catalogFolderPath">The folder holding the routing catalogs.</param>
        /// <returns>An instance of <see cref="IMessageBoard"/></returns>
        IMessageBoard CreateMessageBoardFromCatalogFolder( String catalogFolderPath );
    }

}
