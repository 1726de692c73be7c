using System;
using System.Runtime.InteropServices;

namespace Sage.Messaging
{
	/// <summary>
	/// Summary description for IMessageTargetWithReturn.
	/// </summary>
	[Guid( "D3131408-453F-30A9-941C-88DAF9DCDE90")]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown)]
	[ComVisible(true)]
	[AutomationProxy(true)]
	public interface IMessageTargetWithReturn
	{        
        /// <summary>
        /// Method to receive and unpack (and act upon) the message. The message
        /// is known here as xmlTypeDescriptor. The parameters that come with the
        /// message are obtained by parsing the message type descriptor.
        /// This parsing process is what unpacks the message parameters.
        /// This method assumes the targeted entity will return a value
        /// after having received and proessed the message.
        /// </summary>
        String ReceiveMessage( String xmlTypeDescriptor, Object argument );
	}
}
