using System;
using System.Runtime.InteropServices;

namespace Sage.Messaging
{
	using Sage.Messaging;

	/// <summary>
	/// Summary description for IMessageTarget.
	/// </summary>
	[ComVisible(true)]
	[Guid( "08263AD8-0A6F-3A0E-B8AC-4D29E26552FD")]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown)]
	[AutomationProxy(true)]
	public interface IMessageTarget
	{
        ///<summary>
        /// Method to receive and unpack (and act upon) the message. The message
        /// is known here as xmlTypeDescriptor. The parameters that come with the
        /// message are obtained by parsing the message type descriptor.
		/// This parsing process is what unpacks the message parameters.
        ///</summary>

        void ReceiveMessage( String xmlTypeDescriptor, Object argument );
	}
}
