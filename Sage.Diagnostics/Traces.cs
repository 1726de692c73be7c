/*
 * Sends framework trace messages through one shared TraceSwitch. VerboseTrace, WarningTrace and
 * ErrorTrace each call Write with their own level and category, and Write drops the message unless
 * the switch's level is at least that high. A message that passes is formatted with the invariant
 * culture, prefixed with the source's type name and written to the Trace listeners under its
 * category.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace Sage.Diagnostics
{
    /// <summary>
    /// Trace output filtered by the "Sage" trace switch (app.config system.diagnostics/switches);
    /// the text is only formatted when the level is on.
    /// </summary>
    internal static class SageTrace
    {
        /// <summary>
        /// When configuration sets nothing, the default "Warning" lets warnings and errors through
        /// and drops verbose messages.
        /// </summary>
        internal static readonly TraceSwitch Switch = new TraceSwitch("Sage", "Sage framework tracing", "Warning");

        internal static void Write(TraceLevel level, string category, object source, string format, object[] args)
        {
            // TraceLevel orders Off < Error < Warning < Info < Verbose; with the switch at
            // Warning, a Verbose message fails this test and is dropped before any formatting.
            if (Switch.Level < level)
            {
                return;
            }
            string text = format;
            // With no arguments the format text is written as it is, so braces in a plain message
            // need no escaping.
            if (args != null && args.Length > 0)
            {
                try
                {
                    // If the format text does not fit the arguments, the FormatException is
                    // swallowed and the raw text is written, so tracing never fails the caller.
                    text = string.Format(CultureInfo.InvariantCulture, format, args);
                }
                catch (FormatException)
                {
                }
            }
            // Passing a Type as the source names that type itself rather than System.RuntimeType;
            // any other object gives its runtime type's name followed by ": ".
            string origin = source == null ? "" : (source is Type ? ((Type)source).Name : source.GetType().Name) + ": ";
            Trace.WriteLine(origin + text, category);
        }
    }

    public static class VerboseTrace
    {
        public static void WriteLine(object source, string format, params object[] args)
        {
            SageTrace.Write(TraceLevel.Verbose, "Verbose", source, format, args);
        }
    }

    public static class WarningTrace
    {
        public static void WriteLine(object source, string format, params object[] args)
        {
            SageTrace.Write(TraceLevel.Warning, "Warning", source, format, args);
        }
    }

    public static class ErrorTrace
    {
        public static void WriteLine(object source, string format, params object[] args)
        {
            SageTrace.Write(TraceLevel.Error, "Error", source, format, args);
        }
    }
}
