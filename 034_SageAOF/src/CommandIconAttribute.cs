using System;

namespace Sage.AOF
{
	/// <summary>
	///  Associates the name of a command icon with a method.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandIconAttribute : Attribute
    {
        /// <summary>
        /// The empty default is always overwritten by the constructor, so passing null leaves this
        /// field null.
        /// </summary>
        private string _resourcePath = "";

		/// <summary>
		///  Constructs a new CommandIconAttribute.
		/// </summary>
        /// <param name="iconResourcePath">The resource path of the icon to use.</param>
        public CommandIconAttribute(string iconResourcePath)
		{
            _resourcePath = iconResourcePath;
        }

        /// <summary>
        ///  Gets the icon resource path associated with the command.
        /// </summary>
        public string IconResourcePath
		{
			get
			{
                return _resourcePath;
			}
		}
	}
}
