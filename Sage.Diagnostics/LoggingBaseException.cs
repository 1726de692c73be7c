using System;
using System.Runtime.Serialization;

namespace Sage.Diagnostics
{
    /// <summary>
    /// Base of the framework's exceptions: an exception made with a source writes its message to the
    /// error log (<see cref="EventLogger"/>) when it is created.
    /// </summary>
    [Serializable]
    public class LoggingBaseException : ApplicationException
    {
        protected LoggingBaseException(SerializationInfo si, StreamingContext sc) : base(si, sc)
        {
        }

        public LoggingBaseException()
        {
        }

        public LoggingBaseException(string source, string errorMsg) : this(source, errorMsg, null)
        {
        }

        public LoggingBaseException(string source, string errorMsg, Exception inner) : base(errorMsg, inner)
        {
            Source = source;
            LogError(source, errorMsg);
        }

        public static void LogError(string source, string errorMsg)
        {
            EventLogger.WriteMessage(source, errorMsg, MessageType.Error);
        }

        public static void LogWarning(string source, string warningMsg)
        {
            EventLogger.WriteMessage(source, warningMsg, MessageType.Warning);
        }
    }
}
