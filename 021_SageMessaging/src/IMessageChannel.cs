using System;
using System.Runtime.InteropServices;

using Sage.Messaging;

namespace Sage.Messaging
{
    /// <summary>
    /// Summary description for IMessageChannel.
    /// A MessageChannel object is a message dispatcher (in common parlance,
    /// a message sender) that is aware of both an application wide and remote
    /// communication channels / message targets / message receivers. 
    /// Its principal synchronous method SendMessage() sends a method to a message target
    /// at a location as specified in an applications Routing Catalog. The location is 
    /// either local to the application process or an application process accessible
    /// via an inter-process communication mechanism.
    /// </summary>
	[ComVisible(true)]
	[Guid( "F3179520-FB39-4f2b-9806-B61976F53766")]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown)]
	[AutomationProxy(true)]
	public interface IMessageChannel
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
        ///<msg name = "some message name" data = "none" &lt;-- container element
        ///     xmlns="Sage.Messaging" <-- default namespace that all elements inherit if absent
        ///             <from>some sender id name goes here</from> <-- free form string
        ///             <to></to> <-- in lieu of <port name="someport">
        ///             <port name="someport" value="someValue
        ///                         mustPrecedeAndMayRepeatAnyNumberOfTimes</port> 
        ///             <param name="some parameter name" value="xml data">A value declared to be other than String type
        ///                    takes a CDATA section to hold the value.</param>
        ///             <param name="CDATA value">a more understandable place to hold String values 
        ///                                or <see cref="Sage.Messaging.FunctionalTypes.UserFunctionType">.</param>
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
        ///           optional name-value &lt;RETURNPARAMS&gt;pair
        ///           the name corresponds to a FunctionalTypes.ReturnParamsType.ReturnParam.Name property
        ///           the value corresponds to a FunctionalTypes.ReturnParamsType.ReturnParam.Value property
        ///              name-value pairs are returned when the IMessageTarget["the target id"].HasReturnParams
        ///              equals "true" which is found in the IMessageBoard["your name of this messagboard"].RoutingCatalog.
        ///              You would also need to change the IMessageBoard["your name of this messagboard"].TargetCache["the target id.</param>
        ///              to not be a universal target. If you were to make it != "universal" and yet you did not return
        ///              RETURNPARAMS then the default values specified for HasReturnParams parameter are used instead.
        ///      </SuccessResponse>
        ///      <ErrorResponse Msg_Id="a unique id of which the message is a response to">
        ///        <Code>one of the listed ErrorResponse codes</Code>
        ///        <Text>some text giving a detailed (and human understandable) explanation of the error</Text>
        ///      </ErrorResponse>
        /// </Response>
        /// </returns>
        String SendMessage( String xmlMsgTypeDescriptor,
                            Object argument);

		/// <summary>
        /// Method to send a message to a message receiver.
        /// </summary>
        /// <param name="xmlMsgTypeDescriptor">Same as other method  "xmlMsgTypeDescriptor" argument.
        ///<br></br>
        ///<br>
        ///Note: The format this fragment follows is:
        ///<msg name = "some message name" data = "a XML payload delcaration here">
        ///             <from>some sender id name goes here</from>
        ///             <to></to>
        ///             <port name="someport" value="someValue
        ///                         mustPrecedeAndMayRepeatAnyNumberOfTimes</port> 
        ///             <param name="some parameter name" value="xml data">A value declared to be other than String type
        ///                    takes a CDATA section to hold the value.</param>
        ///             <param name="CDATA value">a more understandable place to hold String values 
        ///                                or <see cref="Sage.Messaging.FunctionalTypes.UserFunctionType">.</param>
        ///</msg>
        ///</br><br></br>
        ///<br>
        ///Note: Additional information may be placed into the msg element to overide
        /// system defaults for such items as the priority of the message or directing
        /// the destination of the message (the mailing fields that normally appear
        /// on an envelope such as Sender, Destination, Attention Flags, etc.)</br>
        ///  </param>
        /// 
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
	}
}
