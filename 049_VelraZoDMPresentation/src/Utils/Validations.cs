using System;
using System.Globalization;
using System.Windows.Forms;
using VelraZo.DMPresentation.Resources;

namespace VelraZo.DMPresentation.Utils
{
    /// <summary>
    /// Checks on values typed into the settings panels.
    /// </summary>
    public static class Validations
    {
        /// <summary>
        /// True when the text is a number in the current culture.
        /// </summary>
        public static bool IsNumeric(string text)
        {
            double value;
            return double.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out value);
        }

        /// <summary>
        /// True when the text is empty or a whole number of zero or more; otherwise shows
        /// <paramref name="message"/>, focuses the control and returns false.
        /// </summary>
        public static bool ValidateNumericEntry(Control control, string text, string fieldName, string message)
        {
            int value;
            if (string.IsNullOrEmpty(text) || (int.TryParse(text, NumberStyles.None, CultureInfo.CurrentCulture, out value)))
            {
                return true;
            }
            CommonUIFunctions.DMMessageBox(control, message, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            control.Focus();
            return false;
        }

        /// <summary>
        /// True when the text is empty or an e-mail address (name@domain.part, no blanks or
        /// separators); otherwise says what is wrong and returns false.
        /// </summary>
        public static bool ValidateEmailString(Control control, string text)
        {
            if (string.IsNullOrEmpty(text))
                return true;
            if (text.IndexOfAny(InvalidEmailChars) >= 0)
            {
                CommonUIFunctions.DMMessageBox(control, DMResources.msgInvalidEmailChars, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            int at = text.IndexOf('@');
            if (at < 1 || at != text.LastIndexOf('@') || text.IndexOf('.', at) < at + 2 || text.EndsWith("."))
            {
                CommonUIFunctions.DMMessageBox(control, DMResources.msgMissingEmailChars, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            return true;
        }

        private static readonly char[] InvalidEmailChars = { ' ', ',', ';', ':', '<', '>', '(', ')', '[', ']', '\\', '"' };

        /// <summary>
        /// True when the text holds more than blanks; otherwise shows message, focuses the control
        /// and returns false.
        /// </summary>
        public static bool ValidateRequiredEntry(Control control, string text, string message)
        {
            if (text != null && text.Trim().Length > 0)
                return true;
            CommonUIFunctions.DMMessageBox(control, message, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            control.Focus();
            return false;
        }

        /// <summary>True while a modal dialog other than the control's own form is open.</summary>
        public static bool IsModalChildShowing(Control control)
        {
            Form owner = control.FindForm();
            foreach (Form form in Application.OpenForms)
            {
                if (form != owner && form.Modal && form.Visible)
                    return true;
            }
            return false;
        }
    }
}
