using System;
using System.Collections;
using System.Xml;
using System.Runtime.InteropServices;

namespace Sage.Messaging
{
    /// <summary>
    /// An interface for processing the responses to any
    /// particular message.
    /// </summary>
    [ Guid( "5B2B2DA1-6ACF-3A24-B05C-D24CD504030E" )]
    [InterfaceType( ComInterfaceType.InterfaceIsIUnknown)]
	[ComVisible(true)]
	[AutomationProxy(true)]
    public interface IMessageResponses
    {
        /// <summary>
        /// Property for the underlying wire format of the IMessageResponses object.
        /// The wire format is expected to be an XML fragment.
        /// </summary>

        String Xml
        {
            // The setter replaces the whole set from wire text; Count, ErrorCount and SuccessCount
            // are expected to reflect the new content.
            get; set;
        }


        /// <summary>
        /// Method to get an enumerator for this object.
        /// </summary>

        IEnumerator GetEnumerator();
        /// <summary>
        /// Property to get a count of all the responses.
        /// </summary>

        Int32 Count{ get; }

        /// <summary>
        /// Property to get a count of all the error responses.
        /// </summary>

        Int32 ErrorCount{ get; }
        /// <summary>
        /// Property to get a count of all success responses.
        /// </summary>
        Int32 SuccessCount{ get; }

        /// <summary>
        /// Property to get collection of all the error responses.
        /// </summary>
        IErrorResponses Errors{ get; }

        /// <summary>
        /// Property to get collection of all the success responses.
        /// </summary>

        ISuccessResponses Successes{ get; }
        /// <summary>
        /// Indexed access to elements in the collection.
        /// </summary>
        /// <param name="index">The 0 based index.</param>

        IMessageResponse Item(Int32 index);

        /// <summary>
        /// Locates and returns the target contained in this object.
        /// Note: This method only matches on the first response of the type,
        /// that is, either error or success, not both.
        /// </summary>
        /// <param name="targId">The target of interest.</param>
        /// <returns>The first matching IErrorResponse or ISuccessResponse or null.</returns>

        IMessageResponse Find(String targId );

        /// <summary>
        /// This lets a caller turn any error response in the set into an exception instead of
        /// checking ErrorCount itself.
        /// </summary>
        void ThrowExceptionIfErrorExists();
    }
}
