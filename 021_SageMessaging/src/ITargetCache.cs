using System;
using System.Runtime.InteropServices;

namespace Sage.Messaging
{
    /// <summary>
    /// Summary description for ITargetCache.
    /// </summary>
    [Guid( "1785C347-24E9-36AD-806C-E3A276F66D3F" )]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown)]
	[AutomationProxy(true)]
	[ComVisible(true)]
    public interface ITargetCache
    {

        /// <summary>
        /// Method to add an entry to the target cache.
        /// </summary>
        /// <param name="msgId">The id of the message to which the target will be added.</param>
        /// <param name="target">The target that will be added.</param>
        void AddRunningTarget( String msgId, [MarshalAs(UnmanagedType.IUnknown)] Object target );

        /// <summary>
        /// Method to remove an entry from the target cache.
        /// </summary>
        /// <param name="msgId">The id of the message from which the target will be removed.</param>
        /// <param name="target">The target that will be removed.</param>
        void RemoveRunningTarget( String msgId, [MarshalAs(UnmanagedType.IUnknown)] Object target );

        /// <summary>
        /// Method to remove multiple targets mapped to a message id.
        /// </summary>
        /// <param name="msgId">The id of the message of interest.</param>

        void RemoveRunningTargets( String msgId );

        /// <summary>
        /// Method to add a universal target.
        /// </summary>
        /// <param name="target">the universal target to add.</param>
        void AddUniversalTarget( [MarshalAs(UnmanagedType.IUnknown)] Object target );

        /// <summary>
        /// Method to remove a universal target.
        /// </summary>
        /// <param name="target">the universal target to remove.</param>
        void RemoveUniversalTarget( [MarshalAs(UnmanagedType.IUnknown)] Object target );

        /// <summary>
        /// Method to remove all universal targets.
        /// </summary>
        void RemoveUniversalTargets();
    }
}
