using System;

namespace Sage.AOF
{
	/// <summary>
	///  Associates the name of a command tooltip with a method.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandToolTipAttribute : Attribute
    {
        /// <summary>
        /// The empty default is always overwritten by the constructor, so passing null leaves this
        /// field null.
        /// </summary>
        private string _tooltip = "";

		/// <summary>
		///  Constructs a new CommandToolTipAttribute.
		/// </summary>
        /// <param name="tooltip">The tooltip to use.</param>
        public CommandToolTipAttribute(string tooltip)
		{
            _tooltip = tooltip;
        }

		/// <summary>
		///  Gets the tooltip associated with the command.
		/// </summary>
		public string ToolTip
		{
			get
			{
                return _tooltip;
			}
		}
	}
}
