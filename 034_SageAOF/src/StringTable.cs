using System.Resources;
using System.Reflection;

namespace Sage.AOF
{
	/// <summary>
	///  The StringTable provides the localized strings for
	/// this library.  For future maintainability, all strings should
	/// be stored in this table.
	/// </summary>
    internal class StringTable
	{
        /// <summary>
        /// Private constructor since the table
        /// is a static.
        /// </summary>
        private StringTable()
		{
		}

        /// <summary>
        /// This is a static read only instance that
        /// always points at the string resources of
        /// this assembly.  This ResourceManager is a thread
        /// safe object so it can be used in a multi
        /// threaded environment.
        /// </summary>
        ///
        private static readonly ResourceManager _resources =
            new ResourceManager("Sage.AOF.StringTable", Assembly.GetExecutingAssembly());

        /// <summary>
        /// Looks the id up in the current UI culture. Returns null when the id has no entry, and
        /// callers pass the result straight to logging or string.Format.
        /// </summary>
        public static string GetString(string id)
        {
            return _resources.GetString(id);
        }

    }
}
