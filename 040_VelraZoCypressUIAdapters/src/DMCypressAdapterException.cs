/*
 * Defines the exception raised for Cypress adapter failures, which can carry a CypressReturnCodes
 * value alongside the message. GetObjectData writes that code under the "errorCode" key and the
 * deserialization constructor reads it back, so the code survives a serialization round trip.
 */
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;
using Sage.Diagnostics;

namespace VelraZo.CypressUIAdapters
{
    /// Exception class that denotes that an exception occurred in the Cypress Adapter
    [Serializable]
    public class DMCypressAdapterException : Exception
    {
        /// <summary>
        /// Set only by the constructor taking an error code or by deserialization; the other
        /// constructors leave it at the enum's default (zero) value.
        /// </summary>
        CypressAdapter.CypressReturnCodes _errorCode;

        /// Default constructor
        public DMCypressAdapterException() : base() { }

        /// Constructor
        /// mesasge
        public DMCypressAdapterException(string errorMsg) : base(errorMsg) { }

        /// Constructor
        /// mesasge
        /// inner expcetion
        public DMCypressAdapterException(string errorMsg, Exception innerException)
            : base(errorMsg, innerException) { }

        /// Constructor
        /// mesasge
        /// error code
        public DMCypressAdapterException(string errorMsg, CypressAdapter.CypressReturnCodes errorCode)
            : base(errorMsg)
        {
            _errorCode = errorCode;
        }

        /// Deserialization constructor
        /// info
        /// context
        protected DMCypressAdapterException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            ArgumentValidator.ValidateNonNullReference(info, "info", "DMCypressAdapterException.DMCypressAdapterException");
            // The key must match the one written in GetObjectData; if it is absent, GetValue
            // throws a SerializationException.
            _errorCode = (CypressAdapter.CypressReturnCodes)info.GetValue("errorCode", typeof(CypressAdapter.CypressReturnCodes));
        }

        /// Error code
        public CypressAdapter.CypressReturnCodes ErrorCode
        {
            get
            {
                return _errorCode;
            }
        }

        /// Used for serialization
        /// info
        /// context
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            ArgumentValidator.ValidateNonNullReference(info, "info", "DMCypressAdapterException.GetObjectData");

            info.AddValue("errorCode", _errorCode);

            // The base call adds the standard exception state, such as the message and inner
            // exception.
            base.GetObjectData(info, context);
        }
    }
}
