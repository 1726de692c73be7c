using System;
using System.Diagnostics;

using Sage.Configuration;
using Sage.Messaging;
using Sage.Diagnostics;

namespace RulesBasedRoutingSupport
{
    /// <summary>
    /// Class Logger provides logging services.
    /// </summary>
    public class Logger
    {
        #region members
        /// <summary>
        /// Created lazily on first log and then reused for every later message.
        /// </summary>
        private static IMessageBoard _msgBoard = null;
        #endregion

        #region properties
        private static string LogTargetPath
        {
            get
            {
                return "specialpath://librarymanager.SharedConfigLocation/Timberline Office/9.5/Shared/Config/RoutingCatalogs/Common/CommonMessageTargets.xml";
            }
        }

        private static IMessageBoard MessageBoard
        {
            get
            {
                if (_msgBoard == null)
                {
                    // If loading the catalog throws, _msgBoard stays assigned but only partly
                    // loaded, and later calls will not reload it.
                    _msgBoard = MessageBoardFactory.CreateMessageBoardFromDefaultCatalogFile();
                    _msgBoard.RoutingCatalogPersist.LoadFrom(PathRegistrar.ResolveUrl(LogTargetPath));
                }

                return _msgBoard;
            }
        }
        #endregion

        #region Con/destructor

        /// <summary>
        /// Ctor for Logger
        /// </summary>
        private Logger()
        {
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Make xml string for extended logtarget with big td log message information.
        /// </summary>
        /// <returns>The extended log XML fragment.</returns>
        private static string ExtendedLogXMLContents(string message, string type, string severity, string task, string details)
        {
            // The values are inserted without escaping. Callers pass them through MakeCDataString
            // so that markup characters in message or details do not break the XML.
            string extendedLogMessage = "<LogMessage>{0}</LogMessage><LogType>{1}</LogType><LogSeverity>{2}</LogSeverity><LogTask>{3}</LogTask><LogDetails>{4}</LogDetails>";

            return string.Format(extendedLogMessage, message, type, severity, task, details);
        }

        /// <summary>
        /// Log a message.
        /// </summary>
        /// <param name="message">The text message to log</param>
        /// <param name="severity">The severity level to associate with the message(Debug,Info,Warn,Error)</param>
        /// <param name="details">Details for the big td log, or something to write to the EventLog as a recovery file. </param>
        private static void LogMessage(string severity, string message, string details)
        {
            // All failures are swallowed so that logging can never throw into routing or mail
            // code.
            try
            {
                // A null message throws here and is then discarded by the catch below, so nothing
                // is logged.
                ArgumentValidator.ValidateNonNullReference(message, "Message", typeof(Logger).Name);

                message = MakeCDataString(message);
                details = MakeCDataString(details);

                MessageTypeDescriptor logDescriptor = new MessageTypeDescriptor("CreateCoreDataLogEntry");
                // Empty user and password, with company "QLM" and no cache refresh, are prepended
                // to the log contents in the library information fragment.
                logDescriptor.ExtendedXml = LibraryInformation.GetLibraryInformation("", "", "QLM", "false") +
                    ExtendedLogXMLContents(message, "Application", severity, "RulesBasedRouting", details);

                // Zero window handle.
                MessageBoard.SendMessage(logDescriptor.Xml, new IntPtr(0));
            }
            catch (Exception)
            {
                // ignore exceptions from logging system.
            }
        }

        /// <summary>
        /// Turns message string into a CDATA string, which allows invalid XML characters
        /// in the string.
        /// </summary>
        /// <param name="message">Console message.</param>
        /// <returns>CDATA string.</returns>
        private static string MakeCDataString(string message)
        {
            // Create CDATA section if there is a message.
            if (!string.IsNullOrEmpty(message))
            {
                // A null or empty message is returned unchanged, so no empty CDATA section is
                // emitted.
                message = message.Insert(0, Resources.CDataBegin);
                // A message that itself contains the CDATA terminator would end the section early.
                message = message.Insert(message.Length, Resources.CDataEnd);
            }

            return message;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Log a debug message at Message Category.
        /// NOT SUPPORTED YET - DOES NOT LOG
        /// </summary>
        /// <param name="message">The text message to log</param>
        public static void Debug(string message)
        {
        }

        /// <summary>
        /// Log a debug message at Message Category.
        /// NOT SUPPORTED YET - DOES NOT LOG
        /// </summary>
        /// <param name="message">The text message to log.</param>
        /// <param name="exception">The exception to include in the details.</param>
        public static void Debug(string message, Exception exception)
        {
        }

        /// <summary>
        /// Log an Error message at Message Category.
        /// </summary>
        /// <param name="message">The text message to log</param>
        public static void Error(string message)
        {
            LogMessage("Error", message, null);
        }

        /// <summary>
        /// Log an Error message at Message Category
        /// </summary>
        /// <param name="message">The text message to log</param>
        /// <param name="exception">The exception to include in the details.</param>
        public static void Error(string message, Exception exception)
        {
            // exception must not be null, because ToString() is called here, outside LogMessage's
            // try block.
            LogMessage("Error", message, exception.ToString());
        }

        /// <summary>
        /// Log a warning message at Message Category.
        /// </summary>
        /// <param name="message">The text message to log</param>
        public static void Warn(string message)
        {
            LogMessage("Warning", message, null);
        }

        /// <summary>
        /// Log a warning message at Message Category.
        /// </summary>
        /// <param name="message">The text message to log</param>
        /// <param name="exception">The exception to include in the details.</param>
        public static void Warn(string message, Exception exception)
        {
            // As with Error, a null exception throws to the caller.
            LogMessage("Warning", message, exception.ToString());
        }
        #endregion
    }
}
