using System;

namespace Sage.AOF
{
	/// <summary>
	///  Associates the name of a state command with a method.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandStateAttribute : Attribute
    {
        /// <summary>
        /// Stored as given. No check is made for null or empty text.
        /// </summary>
        private string _commandState;

		/// <summary>
		///  Constructs a new CommandStateAttribute.
		/// </summary>
        /// <param name="commandState">The name to use.</param>
        public CommandStateAttribute(string commandState)
		{
            _commandState = commandState;
        }

		/// <summary>
		///  Gets the state text associated with the command.
		/// </summary>
		public string CommandState
		{
			get
			{
                return _commandState;
			}
		}
	}
}
