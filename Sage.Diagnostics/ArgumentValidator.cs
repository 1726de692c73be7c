/*
 * Checks arguments: each method returns quietly when the value passes and otherwise throws.
 * ValidateNonEmptyString and ValidateNonEmptyList call ValidateNonNullReference first, so null
 * gives ArgumentNullException and only a present but empty value gives ArgumentException. Every
 * message goes through Format, which fills {0} with the argument name and {1} with the source.
 */
using System;
using System.Collections;
using System.Globalization;

namespace Sage.Diagnostics
{
    /// <summary>
    /// Argument checks shared by the framework; each throws the matching ArgumentException naming
    /// the argument and the calling source.
    /// </summary>
    public static class ArgumentValidator
    {
        public static void ValidateNonNullReference(object value, string name, string source)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name, Format("The argument '{0}' passed to {1} must not be null.", name, source));
            }
        }

        public static void ValidateNonEmptyString(string value, string name, string source)
        {
            ValidateNonNullReference(value, name, source);
            if (value.Length == 0)
            {
                throw new ArgumentException(Format("The argument '{0}' passed to {1} must not be an empty string.", name, source), name);
            }
        }

        /// <summary>
        /// A null string passes. Only a length above the limit throws: with a maximum of 10, 10
        /// characters pass and 11 throw.
        /// </summary>
        public static void ValidateMaxStringLength(string value, string name, string source, int maxLength)
        {
            if (value != null && value.Length > maxLength)
            {
                // The limit is concatenated into the format text before Format fills the {0} and
                // {1} slots.
                throw new ArgumentOutOfRangeException(name, Format("The argument '{0}' passed to {1} is longer than " + maxLength + " characters.", name, source));
            }
        }

        /// <summary>
        /// Both bounds are inclusive: for 1 to 12, the values 1 and 12 pass while 0 and 13 throw,
        /// and the offending value is carried on the exception.
        /// </summary>
        public static void ValidateIntegerRange(int value, string name, string source, int minimum, int maximum)
        {
            if (value < minimum || value > maximum)
            {
                throw new ArgumentOutOfRangeException(name, value, Format("The argument '{0}' passed to {1} must lie between " + minimum + " and " + maximum + ".", name, source));
            }
        }

        public static void ValidateNonEmptyList(ICollection value, string name, string source)
        {
            ValidateNonNullReference(value, name, source);
            if (value.Count == 0)
            {
                throw new ArgumentException(Format("The list '{0}' passed to {1} must not be empty.", name, source), name);
            }
        }

        /// <summary>
        /// Uses the current culture and fills only the two slots, name and source.
        /// </summary>
        private static string Format(string format, string name, string source)
        {
            return string.Format(CultureInfo.CurrentCulture, format, name, source);
        }
    }
}
