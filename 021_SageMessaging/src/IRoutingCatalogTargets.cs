using System;
using System.Runtime.InteropServices;
using System.Collections;

namespace Sage.Messaging
{
    /// <summary>
    /// This contract defines a method to obtain a valid target to send a message
    /// to.
    /// </summary>
    [Guid( "DB6FF900-BC39-35D5-8883-AE0A92237E1F")]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown)]
	[AutomationProxy(true)]
	[ComVisible(true)]
    public interface IRoutingCatalogTargets
    {
        /// <summary>
        /// Method to get an enumerator for the collection.
        /// </summary>
        /// <returns>IEnumerator</returns>

        IEnumerator GetEnumerator();

        /// <summary>
        /// Property to obtain the number of items in this collection.
        /// </summary>
        /// <returns>An Int32 quantity.</returns>

        Int32  Count{ get; }

        /// <summary>
        /// Method to add a routing catalog target.
        /// </summary>
        /// <param name="routingCatTarget">The target to add.</param>

        void Add( IRoutingCatalogTarget routingCatTarget );

        /// <summary>
        /// Method to remove a routing catalog target.
        /// </summary>
        /// <param name="targId">The target to remove.</param>

        void Remove( String targId );

        /// <summary>
        /// Indexed access to elements in the collection.
        /// </summary>
        /// <param name="index">The 0 based index of interest.</param>
        /// <returns>The IRoutingCatalogTarget if found, or the empty object</returns>

        IRoutingCatalogTarget Item( Int32 index );

        /// <summary>
        /// Locates and returns the target contained in this object.
        /// </summary>
        /// <param name="targId">The target of interest.</param>
        /// <returns>The IRoutingCatalogTarget if found, or the empty object</returns>

        IRoutingCatalogTarget Find( String targId );

        /// <summary>
        /// Method to get the xml representation of these targets.
        /// </summary>
        /// <returns>The xml.</returns>

        String Xml
        {
            // Xml is read-only and is built from the current targets.
            get;
        }
    }
}
