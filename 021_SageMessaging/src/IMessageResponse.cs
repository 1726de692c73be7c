using System;
using System.Xml;
using System.Runtime.InteropServices;
using Sage.Messaging;

namespace Sage.Messaging
{
    /// <summary>
    /// Interface for a response returned by a messaging target
    /// to message originators.
    /// </summary>
    [Guid( "9EE3CDC2-A893-3E58-B2EA-002C7F50EFE4" )]
    [InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
	[ComVisible(true)]
	[AutomationProxy(true)]
	public interface IMessageResponse
    {
        /// <summary>
        /// Property for underlying source of this response.
        /// </summary>
        Boolean IsError{ get; }
        /// <summary>
        /// Property for the unique id of the target.
        /// </summary>

        String TargetId
        {
            // TargetId is the key used by the Find methods of the response collections.
            get; set;
        }

        /// <summary>
        /// Property for the underlying wire format of the IMessageResponse object.
        /// The wire format is expected to be an XML fragment.
        /// </summary>

        String Xml
        {
            // Xml is the wire form of the response and is settable, so a response can be rebuilt
            // from received text.
            get; set;
        }
    }
}
