using System;
using System.Runtime.InteropServices;

using Sage.Xml;
using Sage.Messaging;

namespace Sage.Messaging
{
    /// <summary>
    /// Summary description for IMessageBoard.
    /// A MessagingBoard object is a message dispatcher (in common parlance,
    /// a message sender) that is aware of both an application wide and remote
    /// communication channels / message targets / message receivers. 
    /// Its principal synchronous method SendMessage() sends a method to a message target
    /// at a location as specified in an applications Routing Catalog. The location is 
    /// either local to the application process or an application process accessible
    /// via an inter-process communication mechanism.
    /// </summary>
	[ComVisible(true)]
	[Guid( "F2DDCFA4-5C5B-3EB4-9153-FBB6D455D94C")]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown)]
	[AutomationProxy(true)]
	public interface IMessageBoard
	{
        /// <summary>
        /// Method to send a message from a message sender to a message receiver
        /// synchronously. The message receiver can optionally return a value
        /// to the sender. Such a return value is represented by either the SuccessResponse
        /// or the ErrorResponse value type. The returned information is encapsulated
        /// in an instance of the argument value MessageResponse.
        /// </summary>
        /// <remarks>This method has been widened to accept an argument as a System.Object type. 
        /// It is expected that the underlying
        /// implementation can support marshalling the arbitrary data type however they
        /// choose. It is advised that this argument be an instance of a custom MessageType.</remarks>
        /// 
        /// <param name="xmlMsgTypeDescriptor">An XML recipt refering to a message type.
        ///<br>
        ///Note: The format this fragment follows is:
        ///<msg name = "some message name", data = "a XML payload delcaration here">
        ///   <from>some sender id name goes here</from>
        ///    <param value="">Any value declared to be other than String type
        ///           takes a CDATA section to hold the value.</param>
        ///</msg>
        ///</br><br></br>
        ///<br>
        ///Note: Additional information may be placed into the msg element to overide
        /// system defaults for such items as the priority of the message or directing
        /// the destination of the message (the mailing fields that normally appear
        /// on an envelope such as Sender, Destination, Attention Flags, etc.)</br>
        ///  </param>
        /// <param name="argument">the argument associated with the message.</param>
        /// <returns>The server's response for this message received from the message
        /// server embedded within an XML value with this format (String):
        /// <Response>
        ///      <SuccessResponse Msg_Id="a unique id of which this message is a response to">
        ///           name-value &lt;RETURNPARAMS&gt;pair, if any.
        ///      </SuccessResponse>
        ///      <ErrorResponse Msg_Id="a unique id of which the message is a response to">
        ///        <Code>one of the listed ErrorResponse codes</Code>
        ///        <Text>some text giving a detailed (and human understandable) explanation of the error</Text>
        ///      </ErrorResponse>
        /// </Response>
        /// </returns>
        String SendMessage( String xmlMsgTypeDescriptor, Object argument);

		/// <summary>
        /// Method to send a message to a message receiver.
        /// </summary>
        /// <param name="xmlMsgTypeDescriptor">Same as other method  "xmlMsgTypeDescriptor" argument.</param>
        /// <param name="argument">the argument associated with the message</param>
        /// <param name="msgResponseSink">When the message target has completed
        /// normally its task, the response is passed to this object.
        /// This MessageReturn object is expected to be described by this interface:
        ///     public interface IPostMessageReturn
        ///     {
        ///         String  MessageResponse = {set;}
        ///     }
        /// </param>
		void             PostMessage( String xmlMsgTypeDescriptor,
                                      Object argument,
            IPostMessageReturn msgResponseSink);
		/// <summary>
		/// The catalog of BBs valid targets <see cref="IRoutingCatalog"/>
		/// </summary>
		IRoutingCatalog          RoutingCatalog{get;set;}
		/// <summary>
		/// Perister for this BB <see cref="IRoutingCatalogPersist"/>
		/// </summary>
        IRoutingCatalogPersist	 RoutingCatalogPersist{get;}
        /// <summary>
        /// <see cref="ITargetCache"/>
        /// </summary>
		ITargetCache             TargetCache{get;}
		/// <summary>
		/// Remote server name holder <see cref="IRemoteServerInfo"/>
		/// </summary>
        IRemoteServerInfo        RemoteServerInfo{get;}
	}
}
