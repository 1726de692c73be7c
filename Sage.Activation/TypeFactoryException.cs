/*
 * Reports a component that could not be found, loaded or created, optionally wrapping the cause.
 */
using System;
using System.Runtime.Serialization;

namespace Sage.Activation
{
    /// <summary>
    /// A component could not be loaded or created.
    /// </summary>
    [Serializable]
    public class TypeFactoryException : Exception
    {
        public TypeFactoryException(string message) : base(message)
        {
        }

        public TypeFactoryException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// This is the serialization constructor that [Serializable] needs to rebuild the exception
        /// after it is serialized.
        /// </summary>
        protected TypeFactoryException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
