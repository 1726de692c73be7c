using System;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace VelraZo.DMPresentation.Utils
{
    /// <summary>
    /// Builds names and ids for new settings items.
    /// </summary>
    public static class StringGenerator
    {
        /// <summary>
        /// Returns <paramref name="baseName"/>, or, when the list already holds an item of that text,
        /// the first of format(baseName, 2), format(baseName, 3), ... not yet in the list.
        /// </summary>
        public static string GenerateUniqueListItemName(ListView list, string baseName, string format)
        {
            string name = baseName;
            for (int counter = 2; ContainsText(list, name); counter++)
            {
                name = string.Format(CultureInfo.CurrentCulture, format, baseName, counter);
            }
            return name;
        }

        /// <summary>
        /// Prefix followed by the letters and digits of the description, upper case.
        /// </summary>
        public static string GenerateIdFromDescription(string prefix, string description)
        {
            StringBuilder id = new StringBuilder(prefix);
            foreach (char c in description ?? string.Empty)
            {
                if (char.IsLetterOrDigit(c))
                {
                    id.Append(char.ToUpper(c, CultureInfo.InvariantCulture));
                }
            }
            return id.ToString();
        }

        private static bool ContainsText(ListView list, string text)
        {
            foreach (ListViewItem item in list.Items)
            {
                if (string.Compare(item.Text, text, true, CultureInfo.CurrentCulture) == 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
