using System;
using System.Diagnostics;

namespace Sage.Diagnostics
{
    /// <summary>
    /// Kinds of entries written by <see cref="EventLogger"/>.
    /// </summary>
    public enum MessageType
    {
        Error,
        Warning,
        Information
    }

    /// <summary>
    /// Writes entries to the Application event log and to the trace listeners. Where no event log
    /// exists (Mono on Linux without one configured) only the trace receives the entry; logging never
    /// throws.
    /// </summary>
    public static class EventLogger
    {
        private const string DefaultSource = "Sage";

        public static void WriteMessage(string source, string message, MessageType type)
        {
            if (string.IsNullOrEmpty(source))
            {
                source = DefaultSource;
            }
            Trace.WriteLine(string.Format("{0} {1}: {2}", type, source, message));
            try
            {
                EventLog.WriteEntry(source, message, ToEntryType(type));
            }
            catch (Exception)
            {
                // no event log here: the trace above holds the entry
            }
        }

        public static void LogException(Exception ex)
        {
            if (ex != null)
            {
                WriteMessage(ex.Source, ex.ToString(), MessageType.Error);
            }
        }

        private static EventLogEntryType ToEntryType(MessageType type)
        {
            switch (type)
            {
                case MessageType.Error: return EventLogEntryType.Error;
                case MessageType.Warning: return EventLogEntryType.Warning;
                default: return EventLogEntryType.Information;
            }
        }
    }
}
