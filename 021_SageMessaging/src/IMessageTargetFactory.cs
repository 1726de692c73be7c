using System;
using System.Runtime.InteropServices;

namespace Sage.Messaging
{
    /// <summary>
    /// Summary description for IMessageTargetFactory.
    /// </summary>
    [Guid( "E7726C1F-4A17-378B-90C6-6F7871A13213")]
    [InterfaceType( ComInterfaceType.InterfaceIsIUnknown)]
	[ComVisible(true)]
	[AutomationProxy(true)]
    public interface IMessageTargetFactory
    {
        /// <summary>
        /// Method to create an instance of a message target.
        /// </summary>
        /// <returns>An instance of <see cref="IMessageTarget"/></returns>
        [return:MarshalAs(UnmanagedType.IUnknown)]
        Object Create( IRoutingCatalogTarget catTarget, String msgTypeDescriptor,
            Object argument);
    }
}
