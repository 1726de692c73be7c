using System;
using System.Runtime.InteropServices;

namespace Sage.Messaging
{
    /// <summary>
    /// An interface for merging the responses to any
    /// particular message.
    /// </summary>
    [ Guid( "EA303B20-5B5C-44de-BA94-7F10848367BB")]
    [InterfaceType( ComInterfaceType.InterfaceIsIUnknown)]
	[ComVisible(true)]
	[AutomationProxy(true)]
    public interface IMessageResponses2
    {
        /// <summary>
        /// Merge the failure messages into this reponse set.
        /// </summary>
        /// <param name="responseColl">This collection's responses will
        /// be appended to 'this'.</param>

        void Merge( IMessageResponses responseColl );
    }
}
