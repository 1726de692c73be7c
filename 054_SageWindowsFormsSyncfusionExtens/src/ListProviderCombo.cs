/*
 * Two Syncfusion combo box subclasses that change how typing, item lookup and the popup behave.
 * ListProviderCombo lets a HandleFindItem subscriber take over item lookup. When the subscriber
 * returns a longer prefix, FindItem stores the matching item text. After
 * base.PerformTextAutoComplete returns, that text is written into the box with the untyped tail
 * selected. Its nested drop-down button draws an extra icon in pick-list style, and in that style
 * ShowPopup calls a pick-list component instead of showing the normal popup. ComboBoxAdv1 runs its
 * own key handling ahead of the framework's, reaching a private ProcessKey of an ancestor through
 * reflection, and keeps popup text and list selection in step.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.IO;
using System.Windows.Forms;


using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Styles;


using Sage.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using Sage.Business.AOF;


namespace Sage.Windows.Forms.SyncfusionExtensions
{
    /// <summary>
    /// Multi-column combo whose list is a ListProviderGridListBox and whose lookup and autocomplete
    /// can be driven by a HandleFindItem subscriber.
    /// </summary>
    public class ListProviderCombo : MultiColumnComboBox
    {
        /// <summary>
        /// Length of the handler-supplied prefix; PerformTextAutoComplete writes it into the base
        /// class's private inputTextIndex.
        /// </summary>
        private int _postAutoCompleteInputTextIndex;
        private ListProviderStyle _providerStyle;
        private ListProviderDropDownButton _dropDownButton;
        /// <summary>
        /// Full text of the item a handler matched, shown in the text box by
        /// PerformTextAutoComplete.
        /// </summary>
        private string _postAutoCompleteText = "";
        /// <summary>
        /// Handler-supplied prefix; a non-empty value marks a pending autocomplete result, and it
        /// is reset to empty once applied so each result is used once.
        /// </summary>
        private string _postAutoCompleteSelection = "";
        private string _listProviderViewName = "";
        private string _picklistComponentName = "";

        public ListProviderCombo() 
        {
        }

        /// <summary>
        /// Passed to the ListProvider factory to provide configurability
        /// </summary>
        [Category("List Provider")]
        [Browsable(true)]
        [Description("Passed to the ListProvider factory to provide configurability")]
        public string ListProviderViewName
        {
            get { return _listProviderViewName; }
            set { _listProviderViewName = value; }
        }

        public ListProviderStyle ProviderStyle
        {
            get { return _providerStyle; }
            set 
            { 
                // The button keeps its own copy, which its OnPaint reads to decide whether to draw
                // the pick-list icon; _dropDownButton is assigned in CreateDropDownButton.
                _providerStyle = value;
                _dropDownButton.ProviderStyle = value;
            }
        }

        public string PicklistComponentName
        {
            get { return _picklistComponentName; }
            set { _picklistComponentName = value; }
        }

        /// <summary>
        /// Enhanced to support Text Autocomplete
        /// </summary>
        /// <param name="strSearchText"></param>
        /// <returns></returns>
        public int FindItem(string strSearchText)
        {
            return FindItem(strSearchText, false);
        }

        /// <summary>
        /// Inherits implementation but inserts a check to avoid returning a valid index when there is no data source configured.
        /// </summary>
        public override int SelectedIndex
        {
            get
            {
                int ix = base.SelectedIndex;
                // The base index can stay non-negative while Items is empty, for example 2 with
                // Items.Count 0; that case is reported as -1, meaning no selection.
                if (ix >= 0 && this.Items.Count == 0) ix = -1;
                return ix;
            }
        }

        #region Event Management
        public event FindItemEventHandler HandleFindItem;
        #endregion

        #region Control Inheritance Overrides
        protected override ListControl CreateListControl()
        {
            // Supplies the grid list box whose child routes left-button mouse-down messages
            // through its own handling.
            return new ListProviderGridListBox();
        }

        protected override void OnDataSourceChanged(EventArgs e)
        {
            // Sorted is cleared before base.OnDataSourceChanged runs, so the base sees the
            // unsorted setting when it handles the new source.
            if (DataSource != null)
            {
                // prevent internal framework sorting
                Sorted = false;
            }

            base.OnDataSourceChanged(e);
        }
        protected override int FindItem(string prefix, bool select, int start, bool ignoreCase)
        {
            // With no subscriber the call goes straight to the base with the caller's start
            // position; with a subscriber that leaves FindHandled unset, the base search still
            // runs but from -1.
            if (HandleFindItem != null)
            {
                FindItemEventArgs fia = new FindItemEventArgs(prefix, select, start, ignoreCase);
                HandleFindItem(this, fia);
                if (fia.FindHandled)
                {
                    // A changed prefix means the handler completed the typed text, for example
                    // typed "wid" returned as "Widg" with index 5. The item text at index 5 and
                    // the prefix "Widg" are stashed for PerformTextAutoComplete. The base class's
                    // private search string is set to "Widg" through reflection, and the step is
                    // skipped if the field is not found.
                    if (fia.FindIndex >= 0 && fia.Prefix != prefix)
                    {
                        // This spagetti code accomodates the grid's TextBoxAdv bug.
                        _postAutoCompleteText = GetPopupControlItemText(fia.FindIndex);
                        _postAutoCompleteSelection = fia.Prefix;
                        _postAutoCompleteInputTextIndex = fia.Prefix.Length;
                        FieldInfo fi = typeof(ComboDropDown).GetField("m_strTextToSearch", BindingFlags.NonPublic | BindingFlags.Instance);
                        if (fi != null)
                            fi.SetValue(this, fia.Prefix);
                    }
                    // The handler's index is returned as is, negative values included, without any
                    // base search.
                    return fia.FindIndex;
                }
            }
            else
            {
                return base.FindItem(prefix, select, start, ignoreCase);
            }
            return base.FindItem(prefix, select, -1, ignoreCase);
        }

        protected override void PerformTextAutoComplete(KeyPressEventArgs e)
        {
            if (AutoComplete)
            {
                // MaxLength is raised by one only for the duration of the base call and restored
                // right after it.
                MaxLength += 1;
                base.PerformTextAutoComplete(e);
                MaxLength -= 1;
                // Applies a pending handler result: the box shows the full item text with
                // everything past the prefix selected. For example, item "Widget" and prefix "Wid"
                // give SelectionStart 3 and SelectionLength 3. Math.Min and Math.Max keep both
                // values inside the text when the prefix is longer than the item text.
                if (_postAutoCompleteSelection.Length > 0)
                {
                    TextBox.Text = _postAutoCompleteText;
                    TextBox.SelectionStart = Math.Min(_postAutoCompleteSelection.Length, TextBox.Text.Length);
                    TextBox.SelectionLength = Math.Max(0, TextBox.Text.Length - _postAutoCompleteSelection.Length);
                    // The base class's private inputTextIndex is set to the prefix length; if the
                    // field is not found this step is skipped.
                    FieldInfo fi = typeof(ComboDropDown).GetField("inputTextIndex", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (fi != null)
                        fi.SetValue(this, _postAutoCompleteInputTextIndex);
                    _postAutoCompleteSelection = "";
                }
            }
        }

        protected override DropDownButton CreateDropDownButton()
        {
            // The combo's current Right is captured once here, and the button keeps that value for
            // placing its icon.
            _dropDownButton = new ListProviderDropDownButton(this, _providerStyle, Right);
            return _dropDownButton;
        }

        protected override void ShowPopup()
        {
            // In pick-list style the normal popup is not shown; a component named by
            // PicklistComponentName is created through SageEntityService and its GetItems is
            // called.
            if (_providerStyle == ListProviderStyle.PickList)
            {
                IPicklist picklist = SageEntityService.CreateComponentFromName(PicklistComponentName) as IPicklist;

                picklist.GetItems();
                return;
            }
            base.ShowPopup();    
        }
        
        #endregion

        /// <summary>
        /// Drop-down button that, in pick-list style, draws an icon after the normal button
        /// painting.
        /// </summary>
        private class ListProviderDropDownButton : DropDownButton
        {
            private const int HorizontalOffset = 43;
            private const int VerticalOffset = 4;

            private ListProviderStyle _providerStyle;
            private int _right;
            private Image _img;

            public ListProviderDropDownButton(ListProviderCombo c, ListProviderStyle style, int right)
                : base(c)
            {
                _providerStyle = style;
                _right = right;
            }
            
            public override void OnPaint(System.Drawing.Graphics g)
            {
                base.OnPaint(g);
                if (_providerStyle == ListProviderStyle.PickList)
                {
                    // The icon sits HorizontalOffset pixels right of the combo's Right value taken
                    // at creation, and VerticalOffset pixels down.
                    g.DrawImage(PickListImage, new Point(_right + HorizontalOffset, VerticalOffset));
                }
            }

            public ListProviderStyle ProviderStyle
            {
                get { return _providerStyle; }
                set { _providerStyle = value; }
            }

            private Image PickListImage
            {
                get
                {
                    // Loaded once and cached; if loading yields null the cache stays null and the
                    // load is tried again on the next read.
                    if (_img == null)
                    {
                        _img = _LoadImage("Sage.Windows.Forms.SyncfusionExtensions.Resources.Binoculars.ico");
                    }
                    return _img;
                }
            }

            /// <summary>
            /// Reads a manifest resource of this assembly and decodes it as an image; returns null
            /// when the resource stream is not found.
            /// </summary>
            static Image _LoadImage(string resourceName)
            {
                Image image = null;
                Assembly assembly = Assembly.GetExecutingAssembly();
                if (assembly != null)
                {
                    Stream stream2 = assembly.GetManifestResourceStream(resourceName);
                    if (stream2 != null)
                    {
                        image = Image.FromStream(stream2);
                    }
                }
                return image;
            }
        }
    }

    /// <summary>
    /// Combo box that intercepts keystrokes before the framework, stops typing at MaxLength and
    /// keeps popup text and list selection consistent with the box text.
    /// </summary>
    public class ComboBoxAdv1 : ComboBoxAdv
    {
        private MethodInfo _refViolator = null;
        /// <summary>
        /// When false, FindItem searches from -1 whatever start position the caller passes.
        /// </summary>
        private bool _bExecuteDefaultFindItem = false;

        public ComboBoxAdv1()
            : base()
        {
        }

        /// <summary>
        /// Exposes functionality in removed behaviors
        /// </summary>
        [Browsable(false)]
        public bool ExecuteDefaultFindItem
        {
            get { return _bExecuteDefaultFindItem; }
            set { _bExecuteDefaultFindItem = value; }
        } 

        private MethodInfo ProcessKeyEncapViolator
        {
            get
            {
                if (_refViolator == null)
                {
                    // Looks up a non-public instance ProcessKey on the type two levels above the
                    // runtime type; a found method is cached, while a null result leads to a fresh
                    // lookup on each read.
                    _refViolator = this.GetType().BaseType.BaseType.GetMethod("ProcessKey", BindingFlags.Instance | BindingFlags.NonPublic);
                }
                return _refViolator;
            }
        }

        protected override Boolean ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // For an editable box, this class's ProcessKey gets the key first and a true result
            // consumes it; otherwise the key goes to the base handling, as it always does for a
            // read-only box.
            if (TextBox.ReadOnly == false)
            {
                if (ProcessKey(keyData))
                {
                    return true;
                }
                else
                {
                    return base.ProcessCmdKey(ref msg, keyData);
                }
            }
            else
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // While the popup is showing, each text change is pushed to it through the base
            // SetPopupText, bypassing the override below.
            if (PopupControl != null && PopupContainer.IsShowing())
            {
                base.SetPopupText(Text);
            }
        }

        protected override void SetPopupText(string value)
        {
            // An empty value is ignored while the box still has text; with an empty box it clears
            // the list selection and then continues.
            if (String.IsNullOrEmpty(value))
            {
                if (Text.Length > 0)
                    return;

                ListControl.SelectedIndex = -1;
            }
            if (PopupControl != null)
                PopupControl.Text = value;
            // If the popup text read back differs from value, the list selection is cleared; for
            // example, value "Wid" against popup text "Widget" leaves SelectedIndex at -1.
            if (GetPopupText().CompareTo(value) != 0)
                ListControl.SelectedIndex = -1;
        }

        protected override int FindItem(string prefix, bool select, int start, bool ignoreCase)
        {
            return (_bExecuteDefaultFindItem) 
                ? base.FindItem(prefix, select, start, ignoreCase)
                : base.FindItem(prefix, select, -1, ignoreCase);
        }

		/// <summary>
		/// Returns true when the key is handled here, or false so that ProcessCmdKey passes it to
		/// the base.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "The cyclomatic complexity of this method does not made the method difficult to understand.")]
		private Boolean ProcessKey(Keys key)
        {
            //ComboBoxAdv doesnot handle many events in TextBox in the overridden ProcessKey method
            if (TextBox.ReadOnly)
            {
                return false;
            }
            
            switch (key)
            {
                case Keys.Enter:
                    {
                        // Enter closes an open popup as Done and is consumed; with no popup
                        // showing it reaches the final false.
                        if (PopupContainer.IsShowing())
                        {
                            PopupContainer.HidePopup(PopupCloseType.Done);
                            return true;
                        }
                        else
                        {
                            break;
                        }
                    }
                // These keys share the default branch's logic. At MaxLength with no selected text
                // the key is swallowed, so nothing more is typed. Otherwise the ancestor's private
                // ProcessKey decides, and false is returned when that method was not found.
                case Keys.B | Keys.Alt:
                case Keys.M | Keys.Alt:
                case Keys.T | Keys.Alt:
                case Keys.D | Keys.Alt:
                case Keys.Back 
                        | Keys.Shift:
                case Keys.Back | 
                        Keys.Shift | 
                        Keys.Space:
                case Keys.Up | Keys.Shift:
                case Keys.W | Keys.Control:
                    {
                        if (Text.Length >= MaxLength && TextBox.SelectionLength <= 0)
                        {
                            return true;
                        }
                        else if (ProcessKeyEncapViolator != null)
                        {
                            return (bool)ProcessKeyEncapViolator.Invoke(this, new object[] { key });
                        }

                        break;
                    }

                // Navigation and editing keys, Ctrl+C, Ctrl+V, Ctrl+X and the listed Alt shortcuts
                // return false without calling the ancestor method, so the base ProcessCmdKey
                // handles them.
                case Keys.Back:
                case Keys.Delete:
                case Keys.Tab:
                case Keys.Tab | Keys.Shift:
                case Keys.A | Keys.Alt:
                case Keys.C | Keys.Alt:
                case Keys.L | Keys.Alt:
                case Keys.Capital:
                case Keys.Down:
                case Keys.Down | Keys.Alt:
                case Keys.E | Keys.Alt:
                case Keys.End:
                case Keys.End | Keys.Shift:
                case Keys.Escape:
                case Keys.Home:
                case Keys.Home | Keys.Shift:
                case Keys.Left:
                case Keys.Left | Keys.Shift:
                case Keys.N | Keys.Alt:
                case Keys.Right:
                case Keys.Right | Keys.Shift:
                case Keys.S | Keys.Alt:
                case Keys.Shift:
                case Keys.U | Keys.Alt:
                case Keys.Up:
                case Keys.C | Keys.Control:
                case Keys.V | Keys.Control:
                case Keys.X | Keys.Control:
                case Keys.Space | Keys.Shift | Keys.Insert:
                    break;
                default:
                    {
                        // Any other key is blocked once the text is full and nothing is selected;
                        // for example, with MaxLength 10, ten characters of text and
                        // SelectionLength 0, the key returns true and is dropped.
                        if (Text.Length >= MaxLength && TextBox.SelectionLength <= 0)
                        {
                            return true;
                        }
                        else if (ProcessKeyEncapViolator != null)
                        {
                            return (bool)ProcessKeyEncapViolator.Invoke(this, new object[] { key });
                        }

                        break;
                    }

            }            
            return false;
        }
    }
}
