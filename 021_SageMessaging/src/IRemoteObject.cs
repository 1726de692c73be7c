using System;
using System.Runtime.InteropServices;

namespace Sage.Messaging
{
    /// <summary>
    /// Gives access to the remotable object behind an implementation.
    /// </summary>
	[ComVisible(false)]
    public interface IRemoteObject
    {
        /// <summary>
        /// The remotable object.
        /// </summary>
        MarshalByRefObject MarshalByRefObject{ get; }
    }
}
