using System;
using System.Xml;
using System.Text;

namespace Sage.Formatting
{
    /// <summary>
    /// Stateless text helpers; none of them check for a null input, so callers must pass a string.
    /// </summary>
    public static class StringFormatHelper
    {
        /// <summary>
        /// With a null formatter the text comes back unchanged, so callers may pass null to skip
        /// token replacement.
        /// </summary>
        public static string ReplaceCustomTokens(string sRawText, IStringFormatter oStringFormatter)
        {
            // Don't bother to verify that sRawText is valid. Expect that validation happen before getting here...

            // Only replace tokens if there's a formatter to be used!
            if (null != oStringFormatter)
            {
                try
                {
                    sRawText = oStringFormatter.ReplaceTokens(sRawText);
                }
                catch (Exception exc)
                {
                    // Rethrowing with "throw exc" resets the stack trace to this method, so the
                    // formatter's own frames are lost.
                    throw exc;
                }
            }

            return sRawText;
        }

        /// <summary>
        /// Converts a string to its plural by adding s, changing last to ies, or adding es. 
        /// As far as we know, all British and American English nouns that become plural using a 
        /// rule are covered by this method.
        /// </summary>
        public static string Pluralize(string input)
        {
            // Establish init %#! to make compiler happy
            char char1 = '?', char2 = '?', char3 = '?';

            // Set the number of characters in the word
            int numCharacters = input.Length;

            // Set final letter
            if (numCharacters > 0)
            {
                // Unset positions keep '?', so short words fall through the tests below instead of
                // indexing out of range.
                char1 = input[numCharacters - 1];
                if (numCharacters > 1)
                {
                    char2 = input[numCharacters - 2];
                    if (numCharacters > 2)
                        char3 = input[numCharacters - 3];
                }
            }


            // All nouns that already end in "s" and the second-to-last letter is not an "e" or "c"
            //           (defend against "canvas" and "buses"), just tack on an "es".
            //  All nouns ending in "x" or "z", get an "es".
            //	All nouns ending with "ch" or "sh".
            // Any other word ends in "y", unless the letter before the "y" is a vowel, 
            // then replace the "y" with "i" and add "es".
            StringBuilder output = new StringBuilder(input);

            // Only lowercase endings match: "bus" becomes "buses", but "BUS" falls through to the
            // plain "s" rule and becomes "BUSs".
            if ((char1 == 's') && (char2 != 'e') && (char2 != 'c'))
                output.Append("es");
            else if ((char1 == 'x') || (char1 == 'z') ||
                ((char1 == 'h') && ((char2 == 'c') || (char2 == 's'))))
                output.Append("es");
            else if ((char1 == 'y') && (char2 != 'a') && (char2 != 'e') &&
                (char2 != 'i') && (char2 != 'o') && (char2 != 'u') && (char3 != ' '))
            {
                // Overwrites the final "y", e.g. "city" becomes "citi" and then "cities"; a vowel
                // before it, as in "day", takes the plain "s" instead.
                output[numCharacters - 1] = 'i';
                output.Append("es");
            }
            else if ((numCharacters > 2) && (input.Substring(numCharacters - 3, 3).ToLower() == "man"))
                output[numCharacters - 2] = 'e';
                
            // Otherwise, just add an "s".
            else if (char1 != '?') // if input is done right, this statement is never false... ;-)
                output.Append("s");

            return output.ToString();
        }

        /// <summary>
        /// Capitalizes the first character and every letter that directly follows a separator such
        /// as a space; other letters keep their case, so "new york" becomes "New York".
        /// </summary>
        public static string InitialCaps(string input)
        {
            // set the output string length to the incoming string's length to avoid having to resize
            if (input.Length == 0)
                return input;

            // Sized to the input so the buffer never grows; the result always has the same length
            // as the input.
            StringBuilder buffer = new StringBuilder(input.Length);

            buffer.Append(Char.ToUpper(input[0]));
            for (int i = 1; i < input.Length; i++)
                if (Char.IsSeparator(input, i - 1) && Char.IsLetter(input, i))
                    buffer.Append(Char.ToUpper(input[i]));
                else
                    buffer.Append(input[i]);

            return buffer.ToString();
        }

        /// <summary>
        /// Uppercases only the first letter, skipping leading digits, spaces or punctuation; "  3rd
        /// item" becomes "  3Rd item".
        /// </summary>
        public static string FirstCaps(string input)
        {
            StringBuilder buffer = new StringBuilder(input);

            // search for the first letter and capitalize it after the initial separator
            for (int i = 0; i < input.Length; i++)
                if (Char.IsLetter(input, i))
                {
                    buffer[i] = Char.ToUpper(input[i]);
                    break;
                }

            return buffer.ToString();
        }
    }

    #region ICustomListInformation Interface
    /// <summary>
    /// Describes one custom lookup list: its id and description, plus the names of the columns
    /// holding each entry's id and description.
    /// </summary>
    public interface ICustomListInformation
    {
        int Id { get; }
        string Description { get; }
        string IdFieldName { get; }
        string DescriptionFieldName { get; }
    }
    #endregion
}
