using System;
using System.Collections;
using System.Xml;
using System.Runtime.InteropServices;

namespace Sage.Messaging
{
    /// <summary>
    /// An interface for storing a collection of Returned Paramaters from
    /// a message being sent between message senders (BBs) and 
    /// message receivers (clients, aka responders).
    /// </summary>
    [Guid( "3EB299D8-3F80-316D-A2C3-482547C514D8")]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown)]
	[AutomationProxy(true)]
	[ComVisible(true)]
    public interface IReturnParams
    {
        /// <summary>
        /// This enumerates the IReturnParam items in index order, the same order that Item uses.
        /// </summary>
        IEnumerator GetEnumerator();

        /// <summary>
        /// Count bounds the valid indexes for Item, which run from 0 to Count - 1.
        /// </summary>
        Int32 Count{ get; }

        /// <summary>
        /// Adds a return parameter.
        /// </summary>
        /// <param name="returnParameter">The parameter to add.</param>

        void Add( IReturnParam returnParameter);

        /// <summary>
        /// Indexed access to elements in the collection.
        /// </summary>
        /// <param name="index">The 0 based index of interest.</param>
        /// <returns>The IReturnParam if found, or the empty object</returns>

        IReturnParam Item( Int32 index);

        /// <summary>
        /// Indexed access, the same as Item.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("Items")]
        IReturnParam this[ Int32 index ]{ get; }

        /// <summary>
        /// Locates and returns the parameter contained in this object.
        /// </summary>
        /// <param name="parameterName">The parameter name of interest.</param>
        /// <returns>The IReturnParam if name of interest is found or empty object.</returns>

        IReturnParam Find( String parameterName );

        /// <summary>
        /// Property for the xml representation of these parameters.
        /// </summary>
        /// <returns>The xml.</returns>

        String Xml
        {
            // Setting Xml repopulates the collection from wire text, while getting it serialises
            // the current parameters.
            get; set;
        }
    }

}
