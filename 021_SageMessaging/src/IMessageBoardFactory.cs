using System;
using System.Runtime.InteropServices;

using Sage.Messaging;

namespace Sage.Messaging
{
    /// <summary>
    /// Summary description for IMessageBoardFactory.
    /// </summary>
	[ComVisible(true)]
	[Guid( "61AE1137-6E06-3040-923D-D8C31F81B08B")]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown)]
	[AutomationProxy(true)]
    public interface IMessageBoardFactory
    { 

        /// <summary>
        /// Method to create an instance of a message board.
        /// </summary>
        /// <returns>An instance of <see cref="IMessageBoard"/></returns>
        IMessageBoard CreateMessageBoardFromDefaultCatalogFile();

        /// <summary>
        /// Method to create an instance of a message board.
        /// </summary>
        /// <returns>An instance of <see cref="IMessageBoard"/></returns>
        IMessageBoard CreateMessageBoardFromCatalogFile( String routingCatalogfileName );

        /// <summary>
        /// Method to create an instance of a message board.
        /// </summary>
        /// <returns>An instance of <see cref="IMessageBoard"/></returns>
        IMessageBoard CreateMessageBoardFromRoutingCatalogMessages( IRoutingCatalogMessages routingCatTargets );
    }

}
