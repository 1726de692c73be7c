using System;
using System.Runtime.InteropServices;

namespace Sage.Messaging
{
    /// <summary>
    /// This interface provides the single bit of information 
    /// necessary to know where to find a remote server.
    /// </summary>
    [Guid( "9D72F47C-AAB9-3830-936C-9E77550AFE3C")]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown)]
	[AutomationProxy(true)]
	[ComVisible(true)]
    public interface IRemoteServerInfo
    {
        /// <summary>
        /// The server name shared.
        /// </summary>
        String ServerName{ get; set; }
    }
}
