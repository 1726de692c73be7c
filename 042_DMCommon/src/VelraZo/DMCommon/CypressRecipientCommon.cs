using System;
using Sage.Diagnostics;

namespace VelraZo.DMCommon
{
   /// <summary>
   /// Provides functions common to recipient functionality. The intention is that a non-public
   /// static, and sealed class should be used by other classes via composition to hold
   /// common functions.
   /// </summary>
   public static class CypressRecipientCommon
   {
      /// <summary>
      /// illegal character, greater than, in names
      /// </summary>
      private const char _invalidCharOne = '>';

      /// <summary>
      /// Replacement for greater than, illegal character, in names
      /// </summary>
      private const string _invalidCharOneReplacement = ")";
      
      /// <summary>
      /// illegal character, less than, in names
      /// </summary>
      private const char _invalidCharTwo = '<';

      /// <summary>
      /// Replacement for less than, illegal character, in names
      /// </summary>
      private const string _invalidCharTwoReplacement = "(";

      /// <summary>
      /// A name must be between 1 and 127 characters long.
      /// </summary>
      public const int MaxLengthName = 127;
      public const int MinLengthName = 1;
      /// <summary>
      /// -1 is the value used to mark a length as invalid.
      /// </summary>
      public const int LengthInvalid = -1;    // Invalid length

      public static void ValidateRecipientName(string name)
      {
         // An empty name and an overlong name are both rejected with argument exceptions before
         // the character scan runs.
         ArgumentValidator.ValidateNonEmptyString(name, "name", "CypressRecipientCommon.ValidateRecipientName");
         ArgumentValidator.ValidateMaxStringLength(name, "name", "CypressRecipientCommon.ValidateRecipientName", MaxLengthName);

         foreach (char c in name)
         {
            if (!IsValidRecipientNameChar(c))
            {
               // Any '<' or '>' anywhere in the name makes it invalid.
               throw new ArgumentException(Resources.DMCommon.invalidRecipientName);
            }
         }
      }
      
      public static bool IsRecipientNameValid(string name)
      {
         try
         {
            CypressRecipientCommon.ValidateRecipientName(name);
            return true;
         }
         catch (ArgumentException)
         {
            return false; 
         }
      }

      public static bool IsValidRecipientNameChar(char name)
      {
         return ((name != CypressRecipientCommon._invalidCharOne) &&
               (name != CypressRecipientCommon._invalidCharTwo));
      }

      public static string StripIllegalRecipientNameChars(string name, string replacement)
      {
         ArgumentValidator.ValidateNonEmptyString(name, "name", "CypressRecipientCommon.StripIllegalRecipientNameChars");
         // An empty replacement is allowed; it simply removes the illegal characters.
         ArgumentValidator.ValidateNonNullReference(replacement, "replacement", "CypressRecipientCommon.StripIllegalRecipientNameChars");
         
         // Each bad character replaces every one of its occurrences at once, so later repeats of
         // that character change nothing more. For example, "a<b<c" with "_" gives "a_b_c".
         string cleanName = name;

         foreach (char c in name)
         {
            if (!IsValidRecipientNameChar(c))
            {
               cleanName = cleanName.Replace(c.ToString(), replacement);
            }
         }
         return cleanName;
      }

      /// <summary>
      /// Uses fixed replacements: '&gt;' becomes ')' and '&lt;' becomes '('. For example,
      /// "&lt;x&gt;" gives "(x)".
      /// </summary>
      public static string StripIllegalRecipientNameChars(string name)
      {
         ArgumentValidator.ValidateNonEmptyString(name, "name", "CypressRecipientCommon.StripIllegalRecipientNameChars");
         
         string cleanName = name;

         foreach (char c in name)
         {
            if (c == CypressRecipientCommon._invalidCharOne)
            {
               cleanName = cleanName.Replace(c.ToString(), CypressRecipientCommon._invalidCharOneReplacement);
            }
            else if ( c == CypressRecipientCommon._invalidCharTwo )
            {
               cleanName = cleanName.Replace(c.ToString(), CypressRecipientCommon._invalidCharTwoReplacement);
            }
         }
         return cleanName;
      }
   }
}
