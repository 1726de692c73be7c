using System;

namespace Sage.AOF
{
	/// <summary>
	///  Associates the command text of a command with a method.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandTextAttribute : Attribute
    {
        /// <summary>
        /// The empty default is always overwritten by the constructor, so passing null leaves this
        /// field null.
        /// </summary>
        private string _commandText = "";

		/// <summary>
		///  Constructs a new CommandTextAttribute.
		/// </summary>
        /// <param name="commandText">The text to use.</param>
        public CommandTextAttribute(string commandText)
		{
            _commandText = commandText;
        }

		/// <summary>
		///  Gets the text associated with the command.
		/// </summary>
		public string CommandText
		{
			get
			{
                return _commandText;
			}
		}
	}
}
