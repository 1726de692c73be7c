using System.Runtime.InteropServices;
using Sage.Messaging;

namespace Sage.Messaging
{
	/// <summary>
	/// Summary description for IMessageTargetDispatcherProvider.
	/// </summary>
	[ComVisible(false)]
	public interface IMessageTargetDispatcherProvider
	{ 
        /// <summary>
        /// Property to get an instance of the registrated message target dispatcher.
        /// </summary>
        IMessageTargetDispatcher MessageTargetDispatcher{ get; }
    }
}
