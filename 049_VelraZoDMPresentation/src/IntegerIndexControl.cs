using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

using Sage.Diagnostics;
using VelraZo.DMBusiness;
using VelraZo.DMIndex;
using VelraZo.DMPresentation.Resources;

namespace VelraZo.DMPresentation
{
    /// <summary>
    /// Class to represent an index control for a integer DM index
    /// </summary>
    public class IntegerIndexControl : IndexControlBase
    {
        /// <summary>
        /// Wraps an integer index in a text box that accepts only signed whole numbers no longer
        /// than the index length.
        /// </summary>
        public IntegerIndexControl(Index index, DocumentManager dm) : base(index, dm)
        {
            // Throws when dm is null, which happens only after the base constructor has already
            // received it.
            ArgumentValidator.ValidateNonNullReference(dm, "dm", "IntegerIndexControl.IntegerIndexControl");
            // create our inner control
            TextBox stringInnerControl = new TextBox();
            stringInnerControl.KeyPress += OnKeyPress;
            stringInnerControl.KeyDown += OnKeyDown;
            SetInnerControl(stringInnerControl);
            stringInnerControl.Name = index.Id;
            stringInnerControl.TextChanged += OnTextChanged;
            stringInnerControl.Validating += OnValidating;
        }
        #region IDisposable Members

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                TextBox stringInnerControl = InnerControl as TextBox;
                if (stringInnerControl != null)
                {
                    stringInnerControl.KeyPress -= OnKeyPress;
                    stringInnerControl.KeyDown -= OnKeyDown;
                    // Unhooked through InnerControl, which is the same text box as
                    // stringInnerControl.
                    InnerControl.TextChanged -= OnTextChanged;
                    stringInnerControl.Validating -= OnValidating;
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Overridden Methods



        protected override void OnFocusChangeEvent()
        {
            TextBox tb = InnerControl as TextBox;

            // Read-only fields skip the base focus handling, but the null check below still runs
            // for them.
            if (!tb.ReadOnly)
            {
                base.OnFocusChangeEvent();
            }

            // An empty or non-numeric field still raises a change with null so listeners see it
            // was cleared.
            if (CypressValue == null)
            {
                // we need to indicate a changed event, even if this control has 
                // no value.
                RaiseOnIndexChangeEvent(null);
            }
        }

        /// <summary>
        /// Gets and sets the text of the control; a set value is rounded to a whole number.
        /// </summary>
        public override string Value
        {
            get
            {
                return InnerControl.Text;
            }
            set
            {
                TextBox textBox = (TextBox)InnerControl;
                try
                {
                    // Parsed as double first so text such as "12.6" is accepted and rounded;
                    // Convert.ToInt64 rounds halves to even, so "2.5" becomes "2". Empty text or
                    // text that does not parse clears the box.
                    double number = Convert.ToDouble(value, CultureInfo.CurrentCulture);
                    long wholeNumber = Convert.ToInt64(number);
                    textBox.Text = wholeNumber.ToString(CultureInfo.CurrentCulture);
                }
                catch (Exception)
                {
                    textBox.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Gets the value of the control as a double, or null when it is empty or not a number.
        /// </summary>
        public override object CypressValue
        {
            get
            {
                if (Value == null || Value.Length == 0)
                {
                    return null;
                }

                TextBox textBox = (TextBox)InnerControl;
                try
                {
                    // Returns a double, not a long, even though the text only holds whole numbers.
                    double number = Convert.ToDouble(textBox.Text, CultureInfo.CurrentCulture);
                    return number;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        #endregion

        private void OnTextChanged(object sender, EventArgs args)
        {
            try
            {
                string str = InnerControl.Text.Trim();
                // A lone minus sign is left alone so the user can go on typing a negative number.
                if (!string.IsNullOrEmpty(str) && str != "-")
                {
                    long len = long.Parse(InnerControl.Text);
                    string numberString = len.ToString();
                    // The index length counts digits only, so a negative number gets one extra
                    // place for its sign; with length 3, "-1234" is cut to "-12".
                    int maxLength = len >= 0
                                    ? Math.Min(numberString.Length, IndexRef.Length)
                                    : Math.Min(numberString.Length, IndexRef.Length + 1);

                    if (maxLength < numberString.Length)
                    {
                        // Truncation keeps the leading characters, so "12345" with length 3
                        // becomes "123".
                        InnerControl.Text = numberString.Substring(0, maxLength);
                        TextBox tb = InnerControl as TextBox;
                        tb.SelectionStart = tb.Text.Length;
                    }
                    else
                        InnerControl.Text = numberString;
                }
            }
            catch (Exception)
            {
                TextBox textBox = (TextBox)InnerControl;

                // Drops the last character on the assumption that the latest keystroke made the
                // text unparseable, such as one that overflows a long. An empty text here would
                // throw from Substring.
                textBox.Text = textBox.Text.Substring(0,textBox.Text.Length - 1);
                textBox.SelectionStart = textBox.Text.Length;
                textBox.Focus();
            }
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
                TextBox txt = sender as TextBox;
                if (txt != null)
                {
                    if ((txt.ReadOnly == false) && (e.KeyCode == Keys.Delete))
                    {
                        // Delete does not raise KeyPress, so it is caught here to mark the
                        // document dirty.
                        this.SetActiveDocumentDirty();
                    }
                }
        }

        /// <summary>
        /// Method detects which key was pressed and allows only positive and negative integers
        /// to be assigned a value for this index
        /// </summary>
        private void OnKeyPress(object sender, KeyPressEventArgs args)
        {
            TextBox textBox = sender as TextBox;
            if (textBox.ReadOnly == false)
                this.SetActiveDocumentDirty();

            // validates that the value assigned to the update control is a valid long.
            char pressedKey = args.KeyChar;
            bool isTextSelected = false;
            int minusIndex = textBox.Text.IndexOf("-");
            if (minusIndex >= 0)
            {
                // determine if the minus sign is selected
                if (textBox.SelectionStart <= minusIndex)
                {
                    // True only when the selection covers the minus sign, so typing replaces it.
                    if (textBox.SelectionStart + textBox.SelectionLength > minusIndex)
                    {
                        isTextSelected = true;
                    }
                }
            }

            if (Char.IsDigit(pressedKey) || Char.IsControl(pressedKey) ||
                ((pressedKey == '-') && ((minusIndex == -1) || isTextSelected)))
            {
                // A minus typed into existing text is put in front rather than at the caret. The
                // key is swallowed, and the resulting text is checked by OnTextChanged.
                if (pressedKey == '-' && textBox.Text.Length > 0)
                {
                    // move to beginging
                    textBox.Text = DMResources.charNegativeSign + textBox.Text;
                    args.Handled = true;
                }
            }
            else
            {
                args.Handled = true;
            }
        }

        ///<summary>
        /// Validate the text as a long integer.
        ///</summary>
        private void OnValidating(object sender, CancelEventArgs args)
        {
            TextBox textBox = sender as TextBox;
            
            try
            {
                string str = InnerControl.Text.Trim();
                if (!string.IsNullOrEmpty(str))
                {
                    // Only checks that the text parses; the value is discarded.
                    long.Parse(InnerControl.Text);
                }
            }
            catch (Exception)
            {
                textBox.SelectionStart = 0;
                textBox.SelectionLength = textBox.Text.Length;
                // Cancelling keeps focus in the box with all text selected until it holds a valid
                // long or is empty.
                args.Cancel = true;
            }
        }
    }
}
