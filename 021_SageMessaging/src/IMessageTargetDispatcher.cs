using System;
using System.Runtime.InteropServices;

namespace Sage.Messaging
{
	/// <summary>
	/// Summary description for IMessageTargetDispatcher.
	/// </summary>
	[ComVisible(false)]
	public interface IMessageTargetDispatcher
	{
        /// <summary>
        /// Property for the message board to use to send messages to any message
        /// target (message receiver) known to the MessageBoard.
        /// </summary>
        /// <remarks>
        /// This more or less is a polymorphic impl that allows the application
        /// to access localized methods (implemented via delegates) and
        /// remote methods via the IMessageBoard.
        /// </remarks>
        IMessageBoard MessageChannel{ set; }
        /// <summary>
        /// Registers a delegate with return value as target of a message.
        /// </summary>

        void RegisterMessageTargetWithReturnDelegate( String msgId, Object delegateImplementor, String methodName);

        /// <summary>
        /// Unregisters a delegate with return value as target of a message.
        /// </summary>

        void UnRegisterMessageTargetWithReturnDelegate( String msgId, Object delegateImplementor, String methodName);

        /// <summary>
        /// Registers a delegate as target of a message.
        /// </summary>

        void RegisterMessageTargetDelegate( String msgId, Object delegateImplementor, String methodName);

        /// <summary>
        /// Unregisters a delegate as target of a message.
        /// </summary>

        void UnRegisterMessageTargetDelegate( String msgId, Object delegateImplementor, String methodName );

        /// <summary>
        /// Unregisters all delegates.
        /// </summary>

        void UnRegisterAll();
    }
}
