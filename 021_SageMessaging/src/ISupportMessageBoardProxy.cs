using System;
using System.Runtime.InteropServices;

namespace Sage.Messaging
{
    /// <summary>
    /// Implemented by providers that can resolve a named message board into a proxy.
    /// </summary>
	[ComVisible(false)]
    public interface ISupportMessageBoardProxy
    {
        /// <summary>
        /// Determines whether the given message board name can be parsed.
        /// </summary>
        /// <param name="namedMsgBoard">The message board name.</param>
        /// <param name="mbProxy">The proxy for the named message board.</param>
        /// <returns>True if the name could be parsed.</returns>
        Boolean CanParseName( String namedMsgBoard, out IMessageBoardProxy mbProxy );
    }
}
