using System;
using System.Runtime.InteropServices;

namespace Sage.Messaging
{
    /// <summary>
    /// Proxy for a named message board.
    /// </summary>
	[ ComVisible(false) ]
	public interface IMessageBoardProxy
	{
        /// <summary>
        /// Name is settable, so a proxy can be retargeted after CanParseName produces it.
        /// </summary>
        String Name{ get; set; }

        /// <summary>
        /// This reports whether a real board has been resolved behind the proxy.
        /// </summary>
        Boolean HasInnerMessageBoard{ get; }

        Boolean MustExist{ get; set; }
	}
}
