using System;
using System.Runtime.InteropServices;

namespace Sage.Messaging
{
    /// <summary>
    /// Interface for messaging targets to use to return a non-fatal
    /// error to message originators.
    /// </summary>
    [Guid( "981CA0B7-C09C-3B86-A6D2-B21EFE05E8B8")]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown)]
	[ComVisible(true)]
	[AutomationProxy(true)]
    public interface IErrorResponse : IMessageResponse
    {

        /// <summary>
        /// Property for an error code.
        /// </summary>
        Int32 Code
        {
            // The code is read and written through the same property, so the same value is seen by
            // COM and managed callers.
            get;
            set;
        }

        /// <summary>
        /// Property for an error message.
        /// </summary>

        String Message
        {
            // The message is the human-readable text that accompanies Code.
            get;
            set;
        }

        /// <summary>
        /// Add a single IErrorResponse to the collection. For convenience
        /// the impl will also allow you to add a single child error.
        /// </summary>

        /// <param name="err">An error to be added to the collection of IErrorResponses</param>

        void Add(IErrorResponse err);
        /// <summary>
        /// The collection of child errors.
        /// </summary>
        IErrorResponses Errors{ get; }
    }

}
