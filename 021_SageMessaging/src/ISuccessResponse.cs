using System;
using System.Runtime.InteropServices;
using Sage.Xml;
using Sage.Messaging;

namespace Sage.Messaging
{
	/// <summary>
	/// Interface for messaging targets to use to return a successful
    /// response to message senders.
	/// </summary>
	[ComVisible(true)]
	[Guid( "A22E7EA6-0F62-3566-84F7-EBEBCE4E390B")]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown)]
	[AutomationProxy(true)]
	public interface ISuccessResponse : IMessageResponse
	{
        /// <summary>
        /// The return parameter object.
        /// </summary>
        IReturnParams ReturnParams{ get; set;}
    }
}
