using System;
using System.Data;

using Sage.Messaging;

namespace Sage.AOF
{
    /// <summary>
    /// A WorkingSet that sends validation, warning, formatted and custom messages through the
    /// message board of its Scope.
    /// </summary>
    public class TaskSession : WorkingSet
	{
		WorkingSetScope _scope;

        /// <summary>
        /// The board scope of the sending methods below; agents register their targets on it too.
        /// </summary>
        public WorkingSetScope Scope
        {
            get
            {
                return _scope;
            }

            set
            {
                _scope = value;
            }
        }

        /// <summary>
        /// Reads the value under the Session key in AppDomain scope. Returns null when that key is
        /// absent or the stored value is not an ISession.
        /// </summary>
        public ISession MainSession
        {
            get
            {
                if (Contains(Constants.Session, WorkingSetScope.AppDomain))
                {
                    return GetValue(Constants.Session, WorkingSetScope.AppDomain) as ISession;
                }
                else
                {
                    return null;
                }
            }
        }

		/// <summary>
		/// The message type is the localized Validator name wrapped in a MessageTypeDescriptor.
		/// </summary>
		public string SendValidation(Exception rowColumnException)
		{
            return MessageBoard(_scope).SendMessage(new MessageTypeDescriptor(Constants.Validator).Xml, rowColumnException);
		}

        public string SendWarning(Exception rowColumnException)
		{
			return MessageBoard(_scope).SendMessage(new MessageTypeDescriptor(Constants.Warning).Xml, rowColumnException);
        }

		public string SendMessage(string message, object argument)
		{
			return MessageBoard(_scope).SendMessage(new MessageTypeDescriptor(message).Xml, argument);
		}

		public string SendFormatted(DataColumnChangeEventArgs args)
		{
			return MessageBoard(_scope).SendMessage(new MessageTypeDescriptor(Constants.Formatted).Xml, args);
		}
	}
}
