using System;
using System.Threading;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;

using Sage.Diagnostics;

namespace Sage.Messaging
{

    /// <summary>
    /// Base message exception.
    /// </summary>
    [Serializable]
    [ComVisible(false)]
    public class MessagingBaseException : Sage.Diagnostics.LoggingBaseException
    {
        #region Constructors

        /// <summary>
        /// Protected constructor that conforms to .NET guidelines for
        /// custom exceptions.
        /// </summary>
        /// <param name="si">The serialization information.</param>
        /// <param name="sc">A StreamingContext containing the source and 
        /// destination of the serialized exception.</param>

        protected MessagingBaseException( SerializationInfo si, StreamingContext sc ) : base(si,sc) {}

        /// <summary>
        /// Creates an MessagingBaseException.
        /// </summary>

        public MessagingBaseException() {}

        /// <summary>
        /// Creates an exception with a specific exception message. In this
        /// version of the constructor, the StackTrace of the current thread
        /// is appended to the message.
        /// </summary>
        /// <param name="errorMsg">The error message.</param>

        public MessagingBaseException(string errorMsg ) :
                base( SOURCE, BuildStackTrace(errorMsg))
        {}

        /// <summary>
        /// Constructor that conforms to .NET guidelines for
        /// custom exceptions.
        /// </summary>
        /// <param name="errorMsg">A brief description of the error encountered.</param>
        /// <param name="inner">The Exception tha is the cause of the current Exception.</param>

        public MessagingBaseException(string errorMsg, Exception inner) :
            base(SOURCE, BuildStackTrace(errorMsg), inner)
        {}

		#endregion

        #region Public Methods
        /// <summary>
		/// Writes descriptive information about the exception to the event log
		/// (<see cref="ErrorTrace"/>) and to the error log(s)
		/// (<see cref="LoggingBaseException"/>). This method is used when no
		/// object of <see cref="MessagingBaseException"/> is available, only the error
		/// message. For example, to log the status of a failed XML parse operation,
		/// locate the parser and examine it for any error code and then pass the error
		/// code to this method.
		/// </summary>
		/// <param name="errorMsg">A text description of the error message.</param>
		/// <remarks>Clients are not obliged to call this method to log an 
		/// error message to the logs for an error message. Clients should create
		/// their own exception class derived from this class and it is recommended
		/// that all clients do so. "Recommended" means probably not required. The
		/// log indicates when and where the error occurred and is a good thing
		/// to have. The exception created need not call back into this code.
		/// </remarks>
		public static void LogError(String errorMsg)
		{
            // The event-log entry receives the bare message, while the error log receives the
            // message with the current thread's stack trace appended.
            Sage.Diagnostics.ErrorTrace. WriteLine(null,errorMsg);
            Sage.Diagnostics.LoggingBaseException.LogError( SOURCE,
                BuildStackTrace(errorMsg));
		}
        #endregion

        #region Internal Methods
        /// <summary>
        /// Appends the calling thread's stack trace, with file and line information where symbols
        /// allow, to the message using the StackTraceFormat resource. A null message is
        /// concatenated as an empty string.
        /// </summary>
        private static String BuildStackTrace(String errorMsg)
        {
            // TRACE_FORMAT takes the message as argument {0} and the trace as argument {1}.
            return String.Format(TRACE_FORMAT, errorMsg,
                new System.Diagnostics.StackTrace(Thread.CurrentThread, true ).ToString() );
        }

        #endregion

        #region Private Data Members

		/// <summary>
		/// Both values are read from the resources once, when the type is initialised, so a change
		/// to Strings.Culture made later does not alter them.
		/// </summary>
		private static readonly String    SOURCE = Strings.Messaging;
        private static readonly String    TRACE_FORMAT = Strings.StackTraceFormat;
		
        #endregion

	}

}
