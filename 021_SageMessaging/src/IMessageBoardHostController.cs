/*
 * Declares a dual COM interface, callable through IDispatch by script clients, for starting a
 * message board host and reading its identity and running state.
 */
using System;
using System.Runtime.InteropServices;

namespace Sage.Messaging
{
    /// <summary>
    /// Controls a message board host.
    /// </summary>
    [ Guid( "69CDA410-339E-4fec-A383-1AA41F1D1CAC")]
    [ InterfaceType( ComInterfaceType.InterfaceIsDual)]
	[ ComVisible(true) ]
	[ AutomationProxy(true) ]
    public interface IMessageBoardHostController
    {
        void Start();
        String HostId{ get; }
        String HostName{ get;}
        Boolean IsRunning{ get; }
    }

}
