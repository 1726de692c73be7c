/*
 * Re-exports a fixed set of string keys under the public Sage.AOF namespace, each property
 * returning the matching value from Internal.Constants. Callers in this namespace use them as
 * working set keys and message type names; TaskSession, for example, reads Session from the
 * working set and passes Validator, Warning and Formatted to MessageTypeDescriptor.
 */
namespace Sage.AOF
{
	/// <summary>
	/// A static class, so the keys are only reached through the type name and no instance holds any
	/// state.
	/// </summary>
	public static class Constants
	{
        public static string ParameterRow
        {
            get
            {
                return Internal.Constants.ParameterRow;
            }
        }

        /// <summary>
        /// TaskSession.MainSession looks this key up in AppDomain scope and returns null when it is
        /// absent.
        /// </summary>
        public static string Session
        {
            get
            {
                return Internal.Constants.Session;
            }
        }

        public static string Suite
        {
            get
            {
                return Internal.Constants.Suite;
            }
        }

        /// <summary>
        /// TaskSession.SendValidation wraps this name in a MessageTypeDescriptor and sends the
        /// exception on the board of its Scope.
        /// </summary>
        public static string Validator
        {
            get
            {
                return Internal.Constants.Validator;
            }
        }

        /// <summary>
        /// TaskSession.SendWarning uses this name the same way as Validator, so the two messages
        /// differ only by type name.
        /// </summary>
        public static string Warning
        {
            get
            {
                return Internal.Constants.Warning;
            }
        }

        public static string Save
        {
            get
            {
                return Internal.Constants.Save;
            }
        }

        /// <summary>
        /// TaskSession.SendFormatted sends DataColumnChangeEventArgs under this message type.
        /// </summary>
        public static string Formatted
        {
            get
            {
                return Internal.Constants.Formatted;
            }
        }

        public static string StringFormatter
        {
            get
            {
                return Internal.Constants.StringFormatter;
            }
        }

        public static string RaiseSaveforSettingsCoordinator
        {
            get
            {
                return Internal.Constants.RaiseSaveforSettingsCoordinator;
            }
        }

        public static string IsDirty
        {
            get
            {
                return Internal.Constants.IsDirty;
            }
        }

        public static string GetCurrentNotes
        {
            get
            {
                return Internal.Constants.GetCurrentNotes;
            }
        }

        public static string GetCurrentAttachments
        {
            get
            {
                return Internal.Constants.GetCurrentAttachments;
            }
        }

        public static string GetCurrentRowAttachments
        {
            get
            {
                return Internal.Constants.GetCurrentRowAttachments;
            }
        }

        public static string GetCurrentRowNotes
        {
            get
            {
                return Internal.Constants.GetCurrentRowNotes;
            }
        }

        public static string DataAccessExceptionHandler
        {
            get
            {
                return Internal.Constants.DataAccessExceptionHandler;
            }
        }
    }
}
