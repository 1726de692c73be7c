using System;
using System.Runtime.InteropServices;

namespace Sage.Messaging
{
	/// <summary>
    /// Identifies a message board.
	/// </summary>
    [Guid( "A262FD6F-1F25-4181-AFEF-347D7D3B12F0" )]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown)]
	[ComVisible(true)]
	[AutomationProxy(true)]
	public interface IMessageBoardIdentifier
	{
        /// <summary>
        /// The name of the message board.
        /// </summary>
        String Id{ get; }
	}
}
