using System;
using System.Collections;
using System.Runtime.InteropServices;
using Sage.Messaging;

namespace Sage.Messaging
{
    /// <summary>
    /// Summary description for IMessageTargetDispatchers.
    /// </summary>
	[ComVisible(false)]
	public interface IMessageTargetDispatchers
    { 

        /// <summary>
        /// Method to get an enumerator for this object.
        /// </summary>

        IEnumerator GetEnumerator();

        /// <summary>
        /// Property to get a count of the message target dispatchers.
        /// </summary>
        /// <returns>Count of elements.</returns>

        Int32 Count{get;}
        /// <summary>
        /// Method to add a named IMessageTargetDispatcher
        /// to the dispatchers listing to the object.
        /// </summary>
        /// <param name="name">The name</param>
        /// <param name="msgTargetDispatcher">the target dispather to add.</param>

        void Add( String name, IMessageTargetDispatcher  msgTargetDispatcher );

        /// <summary>
		/// Method to see if this class contains an IMessageTargetDispatcher.
        /// </summary>
		/// <param name="name">The name of a registered IMessageTargetDispatcher.</param>
		/// <returns>True if a IMessageTargetDispatcher is contained in this object.</returns>

		Boolean Contains( String name );

        /// <summary>
        /// Indexed access to elements in the collection.
        /// </summary>
        /// <param name="name">The target of interest.</param>
        /// <returns>The named IMessageTargets.</returns>

        IMessageTargetDispatcher 	this[ String name ]{ get;}

        /// <summary>
        /// Method to remove a specific message dispatcher.
        /// </summary>
        /// <param name="name">The name of the message dispatcher to remove.</param>

        void					Remove( String name);

        /// <summary>
        /// Method to remove all message targets.
        /// </summary>

        void					RemoveAll();
    }
}
