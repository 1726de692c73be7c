using System;
using System.Collections;
using System.Xml;
using System.Runtime.InteropServices;

namespace Sage.Messaging
{
    /// <summary>
    /// An interface for processing multiple success responses to any generic message
    /// or in response to a special targeted message.
    /// </summary>
    [Guid( "4D3CBAAF-1412-3E5B-BD0A-C7C6B2C6F76C")]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown)]
	[ComVisible(true)]
	[AutomationProxy(true)]
    public interface ISuccessResponses
    {

        /// <summary>
        /// Property for the underlying wire format of the ISuccessResponses object.
        /// The wire format is expected to be an XML fragment.
        /// </summary>

        String Xml
        {
            // The getter has no setter, so the successes are exposed read-only; callers add
            // responses through the owning response set.
            get;
        }


        /// <summary>
        /// Method to get an enumerator for this object.
        /// </summary>

        IEnumerator GetEnumerator();

        /// <summary>
        /// Property for the number of success responses.
        /// </summary>
 
        Int32 Count{ get; }

        /// <summary>
        /// Indexed access to elements in the collection.
        /// </summary>
        /// <param name="index">The 0 based index.</param>

        ISuccessResponse Item(Int32 index);

        /// <summary>
        /// Indexed access, the same as Item.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("Items")]
        ISuccessResponse this[Int32 index]{ get; }

        /// <summary>
        /// Locates and returns the target contained in this object.
        /// </summary>
        /// <param name="targId">The target of interest.</param>
        /// <returns>The matching ISuccessResponse or null.</returns>

        ISuccessResponse Find( String targId );

    }

}
