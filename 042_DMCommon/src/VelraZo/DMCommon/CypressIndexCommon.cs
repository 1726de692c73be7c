using Sage.Diagnostics;
using CommonResources = VelraZo.DMCommon.Resources.DMCommon;

namespace VelraZo.DMCommon
{
    /// <summary>
    /// Common class that contains constants and methods about Cypress indexes that are shared
    /// by both the DocuVault client and our back-office code. Should really be scoped to 
    /// VelraZo.LTS.Common, but is not because phase 5.4 does not do anything with the model.
    /// </summary>
    public static class CypressIndexCommon
    {
        /// <summary>
        /// Maximum length of an (C) Index text
        /// </summary>
        public const int MaxTextLength = 239;
        /// <summary>
        /// Minimum length of a (C) Index text
        /// </summary>
        public const int MinTextLength = 1;
        /// <summary>
        /// Maximum length of an (C) Index name
        /// </summary>
        public const int MaxNameLength = 127;
        /// <summary>
        /// Maximum length of an (C) Index description
        /// </summary>
        public const int MaxDescLength = 199;

        // Values given to the *_type tags in the import/export
        public const string CypIndexTypeText = "text";
        public const string CypIndexTypeNumeric = "numeric";

        // These are the values that the UI uses to determine the template type
        public const string TemplateTypeNone = "<none>";
        public const string TemplateTypeBuiltIn = "<Built-in>";
        /// <summary>
        /// This marks a length that is not set. It is negative so it can never be taken for a real
        /// length.
        /// </summary>
        public const int LengthInvalid = -1;

        /// <summary>
        /// Check to see if a cypress index name meets the criteria. The length must
        /// be at lest one, but less than MaxNameLength.
        /// </summary>
        /// <param name="name">an index name</param>
        public static void ValidateIndexName(string name)
        {
            // The empty check and the length check come first, so the character loop only ever
            // sees 1 to 127 characters.
            ArgumentValidator.ValidateNonEmptyString(name, "name", "CypressIndex.ValidateIndexName");
            ArgumentValidator.ValidateMaxStringLength(name, "name", "CypressIndex.ValidateIndexName", MaxNameLength);

            // Must only contain letters (including foreign characters), digits, whitespace, dash, or underscore
            foreach (char charInName in name)
            {
                // char.IsWhiteSpace lets tabs and other whitespace through here. Only the rules
                // below limit where whitespace may appear.
                if (!IsValidIndexNameChar(charInName))
                {
                    throw new System.ArgumentException(CommonResources.invalidIndexName);
                }
            }

            /* The index name can not have the following:
             *  - a leading or trailing blank
             *  - a leading or trailing tab character
             *  - two blanks next to each other (embedding blanks in an index is fine as long
             *      as there is no more than one next to each other */
            if (name.StartsWith(" ") || name.EndsWith(" ")
                || name.StartsWith("\t") || name.EndsWith("\t"))
            {
                throw new System.ArgumentException(CommonResources.invalidIndexNameLeadingOrTrailingWhitespace);
            }

            // Only two adjacent spaces are rejected. A tab next to a space, or two tabs, is not
            // caught here.
            if (name.IndexOf("  ") != -1)
            {
                throw new System.ArgumentException(CommonResources.invalidIndexNameConsecWhitespace);
            }
        }

        /// <summary>
        /// Used for determining valid characters in a (C) Index name
        /// </summary>
        /// <param name="name">a single char to check</param>
        /// <returns>true if char is ok, flase otherwise</returns>

        public static bool IsValidIndexNameChar(char name)
        {
            // char.IsLetterOrDigit accepts any Unicode letter or digit, so accented and non-Latin
            // names pass.
            return char.IsLetterOrDigit(name)
                    || char.IsWhiteSpace(name)
                    || name == '-' || name == '_';
        }

        /// <summary>
        /// Used to find and replace illegal char in a (C) Index name
        /// </summary>
        /// <param name="name">an index name to scrub</param>
        /// <param name="replacement">the string to remove the illegal char</param>
        /// <returns>the name with every illegal char replaced</returns>
        public static string StripIllegalIndexNameChars(string name, string replacement)
        {
            // The name must be non-empty, but the replacement may be empty. An empty replacement
            // deletes the illegal characters.
            ArgumentValidator.ValidateNonEmptyString(name,
                "name", "CypressIndex.StripIllegalIndexNameChars");
            ArgumentValidator.ValidateNonNullReference(replacement,
                "replacement", "CypressIndex.StripIllegalIndexNameChars");

            // Look for illegal characters doing a string replace
            string cleanupedName = name;
            foreach (char c in name)
            {
                if (!CypressIndexCommon.IsValidIndexNameChar(c))
                {
                    // Each Replace removes every copy of that character at once, so a repeated
                    // illegal character is simply not found again. Example: "a/b/c" with "_" gives
                    // "a_b_c".
                    cleanupedName = cleanupedName.Replace(System.Convert.ToString(c), replacement);
                }
            }

            return cleanupedName;
        }


        /// <summary>
        /// Used for translating the (C) Index type into a string. This can be used for
        /// reading and writing dv_params.inp or export script.
        /// </summary>
        /// <param name="type">an index type</param>
        /// <returns>either CypIndexTypeText, CypIndexTypeNumeric or an empty string</returns>
        public static string GetIndexTypeStringForEnum(DVIndexType type)
        {
            // DVIndexType.None and any other value give an empty string rather than an exception.
            switch (type)
            {
                case DVIndexType.Text:
                    return CypIndexTypeText;
                case DVIndexType.Numeric:
                    return CypIndexTypeNumeric;
                default:
                    return "";
            }
        }

        /// <summary>
        /// Used for translating the (C) Index type string into an enumeration.
        /// </summary>
        /// <param name="type">either CypIndexTypeText or CypIndexTypeNumeric</param>
        /// <returns>an DVIndexType enum</returns>
        public static DVIndexType GetEnumForIndexTypeString(string type)
        {
            ArgumentValidator.ValidateNonEmptyString(type, "type", "CypressIndex.GetEnumForIndexTypeString");
            // The comparison ignores case, so "TEXT" or "Numeric" are accepted. Any other
            // non-empty string returns DVIndexType.None instead of throwing.
            if (string.Compare(type, CypIndexTypeText, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
            {
                return DVIndexType.Text;
            }

            if (string.Compare(type, CypIndexTypeNumeric, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
            {
                return DVIndexType.Numeric;
            }
            else
            {
                return DVIndexType.None;
            }
        }
    }
}
