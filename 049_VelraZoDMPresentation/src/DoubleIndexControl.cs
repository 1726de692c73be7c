using System;
using System.ComponentModel;
using Forms = System.Windows.Forms;
using VelraZo.DMIndex;
using VelraZo.DMBusiness;
using System.Windows.Forms;
using Sage.Diagnostics;
using VelraZo.DMPresentation.Resources;


namespace VelraZo.DMPresentation
{
    /// <summary>
    /// Double index control.
    /// This control allows a user to enter a valid double value.
    /// It will have two decimal points.
    /// </summary>
    public class DoubleIndexControl : IndexControlBase
    {
        /// <summary>
        /// Maximum number of digits kept after the decimal point. Both typing and pasting are
        /// trimmed to this.
        /// </summary>
        private const int DecimalDigits = 2;
        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="index">Index that this control is associated to.</param>
        public DoubleIndexControl(Index index, DocumentManager dm) :
            base(index, dm)
        {
            // This runs only after the base constructor has already used index. It still guards
            // everything below, which dereferences index.
            ArgumentValidator.ValidateNonNullReference(index, "index", "DoubleIndexControl.DoubleIndexControl");
            TextBox ctl = new TextBox();
            // The key handlers are attached before SetInnerControl loads defaults, but key events
            // only come from user input, so loading is unaffected.
            ctl.KeyPress += OnKeyPress;
            ctl.KeyDown += OnKeyDown;
            SetInnerControl(ctl);
            ctl.Name = index.Id;

            // TextChanged is attached after SetInnerControl on purpose. This way the default value
            // loaded there is not re-trimmed or re-parsed.
            ctl.TextChanged += new EventHandler(OnTextChanged);
            ctl.Validating +=new System.ComponentModel.CancelEventHandler(OnValidating);
      
           
        }
     

        #region IDisposable Members

        /// <summary>
        /// Handles the disposing of the internal objects.
        /// </summary>
        /// <param name="disposing">Indicates if the internal object's resources should be released (true) or not (false) </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                TextBox ctl = InnerControl as TextBox;
                if (ctl != null)
                {
                    ctl.KeyPress -= OnKeyPress;
                    ctl.KeyDown -= OnKeyDown;
                    ctl.TextChanged -= OnTextChanged;
                    ctl.Validating -= OnValidating;
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #endregion

        #region Overrides

        /// <summary>
        /// Overrides the OnFocusChangeEvent so that focus goes away and no index value set on the doc mgr
        /// before any value is filled in.
        /// </summary>
        protected override void OnFocusChangeEvent()
        {
            // If the control is read only, no need to set index value
            if (!((TextBox)InnerControl).ReadOnly)
            {
                // A read-only field never writes to the document.
                base.OnFocusChangeEvent();
            }

            // An empty or unparsable field still notifies listeners, with a null value, because
            // the base class raises nothing when CypressValue is null.
            if (CypressValue == null)
            {
                RaiseOnIndexChangeEvent(null);
            }
        }

        #endregion

        #region IIndexControl Members

        /// <summary>
        /// Property to set/get the value of the index control.
        /// This should only take in or return back a valid value.
        /// </summary>
        public override string Value
        {
            get
            {
                return InnerControl.Text;
            }
            set
            {
                TextBox ctl = (TextBox)this.InnerControl;
                try
                {
                    // Incoming text is read in the current culture and shown with two decimals
                    // after a point, as the field is typed and parsed, so "5" becomes "5.00".
                    // Unparsable input leaves the current text unchanged, with no error raised.
                    double d = Convert.ToDouble(value, System.Threading.Thread.CurrentThread.CurrentCulture);
                    ctl.Text = d.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Property to get value of index control,
        /// returns a Cypress value (native type).
        /// </summary>
        public override object CypressValue
        {
            get
            {
                if (Value == null || Value.Length == 0)
                    return null;

                TextBox ctl = (TextBox)this.InnerControl;
                try
                {
                    // Returns a boxed double. Empty or unparsable text yields null, which callers
                    // treat as "no value". The field's decimal sign is always a point.
                    double cypressValue = Convert.ToDouble(ctl.Text, System.Globalization.CultureInfo.InvariantCulture);
                    return cypressValue;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Event handler of index control value changes.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="args">Event arguments.</param>
        private void OnTextChanged(object sender, EventArgs args)
        {
            try
            {
                string rs = this.InnerControl.Text.Trim();
                
                //last character is valid (not point or dash)
                if (!string.IsNullOrEmpty(rs) && rs != "-" && rs != "." )
                {
                    // Any parse failure falls into the catch below, which drops the last
                    // character. For example, "12a" becomes "12".
                    double d = (double)double.Parse(this.InnerControl.Text, System.Globalization.CultureInfo.InvariantCulture);

                    int pos = this.InnerControl.Text.LastIndexOf('.');
                    //decimal point not provided yet
                    if (pos == -1)
                    {
                        string dInt;

                        // Rewriting from the parsed double normalises the text, for example
                        // dropping leading zeros: "007" becomes "7".
                        dInt = d.ToString(System.Globalization.CultureInfo.InvariantCulture);

                        // IndexRef.Length caps the count of integer digits. Negative numbers get
                        // one extra character for the sign. For example, with Length 3, "12345"
                        // becomes "123" and "-12345" becomes "-123".
                        int len = d >= 0 ? Math.Min(dInt.Length, this.IndexRef.Length) : Math.Min(dInt.Length, this.IndexRef.Length + 1);
                        if (len < dInt.Length)
                        {
                            this.InnerControl.Text = dInt.Substring(0, len);
                            TextBox tb = this.InnerControl as TextBox;
                            // Assigning Text resets the caret, so it is moved back to the end to
                            // keep typing flowing.
                            tb.SelectionStart = tb.Text.Length;
                        }
                        else
                        {
                            this.InnerControl.Text = dInt;
                        }
                    }
                    //decimal point provided
                    else
                    {
                        // The same cap applies, counted on the characters before the point. The
                        // fractional part is cut off when the integer part is too long, for
                        // example "12345.6" with Length 3 becomes "123".
                        int len = d >= 0 ? Math.Min(this.IndexRef.Length, pos) : Math.Min(this.IndexRef.Length + 1, pos);
                        if (len < pos)
                        {
                            this.InnerControl.Text = this.InnerControl.Text.Substring(0, len);
                            TextBox tb = this.InnerControl as TextBox;
                            tb.SelectionStart = tb.Text.Length;
                        }
                        else
                        {
                            int dec = this.InnerControl.Text.Length - pos - 1;
                            if (dec > DecimalDigits) // length of decimal places > 2
                            {
                                // Extra decimals, for example from a paste, are rounded rather
                                // than truncated. For example, "1.236" becomes "1.24" ("f" gives
                                // two decimals by default).
                                double db = Math.Round(d, 2);
                                this.InnerControl.Text = db.ToString("f", System.Globalization.CultureInfo.InvariantCulture);
                                TextBox tb = this.InnerControl as TextBox;
                                tb.SelectionStart = tb.Text.Length;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                TextBox ctl = (TextBox)this.InnerControl;
                // The last character is removed, not the character that was inserted. Empty text
                // would throw here from Substring, but empty text never reaches the parse.
                ctl.Text = ctl.Text.Substring(0, ctl.Text.Length - 1);
                ctl.SelectionStart = ctl.Text.Length;
                ctl.Focus();
            }
        }

        /// <summary>
        /// Event handler of key pressed down
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            TextBox ctrl = sender as TextBox;
            if ((ctrl != null) && (!ctrl.ReadOnly))
            {
                //if the Delete key is pressed on the Double control, our gun handling in Capture will mark the 
                //active document as dirty
                if (e.KeyCode == Keys.Delete)
                {
                    SetActiveDocumentDirty();
                }
            }
        }
        
        /// <summary>
        /// Event handler of key pressed.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="args">Event arguments.</param>
        private void OnKeyPress(object sender, KeyPressEventArgs args)
        {
            TextBox ctrl = sender as TextBox;
            // Any keypress on an editable field marks the document dirty, even a key that is
            // rejected below.
            if(! ctrl.ReadOnly)
            {
                SetActiveDocumentDirty();
            }

            char key = args.KeyChar;
                
            // Only one '-' and one '.' are accepted, unless the existing one is inside the
            // selection and is about to be replaced.
            if (char.IsDigit(key) || //valid digit
                char.IsControl(key) || //ctrl key
                ((key == '-' || key == '.') && //valid sign or decimal point
                    IsHighlightedOrNotExist(ctrl, key)))
            {
                if (key == '-')
                {
                    // A '-' typed into non-empty text is moved to the front, and the keystroke
                    // itself is swallowed. Typed into empty text, it is inserted normally.
                    if (ctrl.Text.Length > 0)
                    {
                        ctrl.Text = Resources.DMResources.charNegativeSign + ctrl.Text;
                        args.Handled = true;
                    }
                }

                int pos = ctrl.Text.LastIndexOf('.');
                if (pos >= 0)
                {
                    int len = ctrl.Text.Length - pos - 1;
                    // keep only 2 decimal places
                    if (len == DecimalDigits && char.IsDigit(key) && ctrl.SelectionStart == ctrl.Text.Length)
                        args.Handled = true;
                }
            }
            else
            {
                args.Handled = true;
            }
        }

        /// <summary>
        /// Get if key is highlighted or not exist.
        /// </summary>
        /// <param name="control">TextBox control reference.</param>
        /// <param name="key">Key character that is pressed.</param>
        /// <returns>True (if it should be accepted) or False (if not).</returns>
        private static bool IsHighlightedOrNotExist(TextBox control, char key)
        {
            bool isHighlitedOrNotExist = false;
            int pos = control.Text.IndexOf(key);
            if (pos >= 0)
            {
                //key is highlithed
                if (control.SelectionStart <= pos && control.SelectionStart + control.SelectionLength > pos)
                    isHighlitedOrNotExist = true;
            }
            else
            {
                //key doesn't exist
                isHighlitedOrNotExist = true;
            }
            return isHighlitedOrNotExist;
        }
        
        /// <summary>
        /// OnValidating handler.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="args">Event arguments.</param>
        private void OnValidating(object sender, CancelEventArgs args)
        {
            TextBox ctrl = sender as TextBox;
            try
            {
                string text = this.InnerControl.Text.Trim();

                //last character is valid
                if (!String.IsNullOrEmpty(text))
                {                  
                    // This is only a parse check. Failure selects all the text and cancels, so
                    // focus stays in the field until the text parses or is emptied.
                    double val = (double)double.Parse(this.InnerControl.Text, System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            catch
            {
                ctrl.SelectionStart = 0;
                ctrl.SelectionLength = ctrl.Text.Length;
                args.Cancel = true;
            }
        }
        #endregion
    }
}
