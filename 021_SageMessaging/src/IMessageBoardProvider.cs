using System;
using System.Runtime.InteropServices;

using Sage.Messaging;

namespace Sage.Messaging
{
    /// <summary>
    /// Summary description for IMessageBoardProvider.
    /// </summary>
	[ComVisible(true)]
	[Guid("617B199A-B846-46eb-A857-EA48E7B3846E")]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown)]
	[AutomationProxy(true)]
    public interface IMessageBoardProvider
    {
        /// <summary>
        /// Method to retrieve a message board whose name and behavior is understood
        /// by the factory.
        /// </summary>
        /// <param name="namedMessageBoard">A registered message board.</param>
        /// <returns>An instance of an IMessageBoard object.</returns>
        IMessageBoard GetMessageBoard( String namedMessageBoard );
    }

}
