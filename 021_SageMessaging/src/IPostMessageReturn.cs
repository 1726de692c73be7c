using System;
using System.Runtime.InteropServices;

namespace Sage.Messaging
{
    /// <summary>
    /// Summary description for IPostMessageReturn.
    /// </summary>
	[ComVisible(true)]
	[Guid( "4B7E5176-682E-3018-A206-67AA5617569F")]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown)]
	[AutomationProxy(true)]
	public interface IPostMessageReturn
    {
        /// <summary>
        /// Property for the response after message has been created.
        /// </summary>

        String MessageResponse
        {
            // The setter has no getter, so the board can push the response into the sink but can
            // never read it back.
            set;
        }
	}
}
