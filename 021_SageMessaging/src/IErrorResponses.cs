using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Sage.Messaging
{
    /// <summary>
    /// An interface for processing multiple error responses to a message.
    /// </summary>
    [Guid( "323B10B5-C0D0-32E4-B985-256E910A2A75")]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown)]
	[ComVisible(true)]
	[AutomationProxy(true)]
    public interface IErrorResponses
    {
        /// <summary>
        /// Property for the underlying wire format of the IErrorResponses object.
        /// The wire format is expected to be an XML fragment.
        /// </summary>

        String Xml
        {
            // The getter has no setter, so this collection is read-only through this interface and
            // is built by its owner.
            get;
        }

        /// <summary>
        /// Method to get an enumerator for this object.
        /// </summary>

        IEnumerator GetEnumerator();

        /// <summary>
        /// Property for the number of error responses.
        /// </summary>

        Int32 Count{ get; }

        /// <summary>
        /// Indexed access to elements in the collection.
        /// </summary>
        /// <param name="index">The 0 based index.</param>

        IErrorResponse Item(Int32 index);

        /// <summary>
        /// Locates and returns the target contained in this object.
        /// </summary>
        /// <param name="targId">The target of interest.</param>
        /// <returns>The matching IErrorResponse or null.</returns>

        IErrorResponse Find( String targId );

        /// <summary>
        /// Property for the errors formatted as a single string.
        /// </summary>

        String FormattedErrorString{ get; }
    }

}
