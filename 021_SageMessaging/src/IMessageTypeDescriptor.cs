using System;
using System.Xml;
using System.Runtime.InteropServices;
using Sage.Messaging;

namespace Sage.Messaging
{
    /// <summary>
    /// Message type descriptor definition.
    /// </summary>
    [Guid( "C3D0C0CD-82D8-346B-B405-9F7B480A5277")]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown)]
	[AutomationProxy(true)]
    [ComVisible(true)]
    public interface IMessageTypeDescriptor
    {

        // <Property Members>

        /// <summary>
        /// Property for the message id.
        /// </summary>
        /// <returns>The id.</returns>

        String MessageId{ get; set; }

        /// <summary>
        /// Property for the last sender.
        /// </summary>
        /// <returns>The sender id.</returns>

        String LastSender{ get; set;}

        /// <summary>
        /// Property for the orginator of the message.
        /// </summary>
        /// <returns>The sender id.</returns>

        String Originator{ get; set;}

        /// <summary>
        /// Property to determine whether the message must have a target in
        /// the local routing catalog.
        /// </summary>

        Boolean MustHaveTarget{ get; set;}

        /// <summary>
        /// Property to indicate when the message was sent to the message board.
        /// </summary>

        String OriginationTime{ get; set; }

        /// <summary>
        /// Property to indicate when the message is being posted.
        /// </summary>

        String SentTime{ get; set; }
        /// <summary>
        /// Property for the message.
        /// </summary>

        String Xml{ get; set; }
        /// <summary>
        /// Property for the message data csection.
        /// </summary>

        String ExtendedXml{ get; set; }
    }
}
