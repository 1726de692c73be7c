using System;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;

namespace Sage.Messaging
{

    /// <summary>
    /// Message exception for errors thrown while parsing a Routing Catalog XML document.
    /// </summary>
    [Serializable]
    [ComVisible(false)]
    public class RoutingCatalogParseException : MessagingBaseException
    {
        #region Constructors

        /// <summary>
        /// Protected serialization constructor.
        /// </summary>
        /// <param name="info">SerializationInfo</param>
        /// <param name="context">StreamingContext</param>
        protected RoutingCatalogParseException(System.Runtime.Serialization.SerializationInfo info, 
			System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Creates an RoutingCatalogParseException.
        /// </summary>

        public RoutingCatalogParseException() : base() { }

        /// <summary>
        /// Creates an exception with a specific exception message. In this
        /// version of the constructor, the StackTrace of the current thread
        /// is appended to the message.
        /// </summary>
        /// <param name="errMsg">The error message.</param>

        public RoutingCatalogParseException(String errMsg ) :
            base( errMsg )
        { }

        /// <summary>
        /// Constructor that conforms to .NET guidelines for
        /// custom exceptions.
        /// </summary>
        /// <param name="errMsg">A brief description of the error encountered.</param>
        /// <param name="inner">The Exception tha is the cause of the current Exception.</param>

        public RoutingCatalogParseException(String errMsg, Exception inner) :
            base(errMsg, inner)
        { }
        #endregion
    }

}
