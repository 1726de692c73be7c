// Stand-in for the grid suite's combo editors (Syncfusion.Windows.Forms.Tools: ComboDropDown, ComboBoxBase,
// ComboBoxAdv, MultiColumnComboBox, DropDownButton, PopupControlContainer): a text box with a drop-down button whose
// popup (a ToolStripDropDown) holds the list control.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;

namespace Syncfusion.Windows.Forms.Tools
{
    public enum PopupCloseType { Done, Canceled, Deactivated }
    public enum ComboFlatStyle { Standard, Flat, Office2003 }
    public enum NullModeKeyReset { None, Delete, Back }

    public class MouseClickCancelEventArgs : CancelEventArgs
    {
        public MouseClickCancelEventArgs(MouseEventArgs e, Point mouseClickPoint) { MouseEventArgs = e; MouseClickPoint = mouseClickPoint; }
        public MouseEventArgs MouseEventArgs { get; private set; }
        /// <summary>The click point in screen coordinates.</summary>
        public Point MouseClickPoint { get; private set; }
    }
    public delegate void MouseClickCancelEventHandler(object sender, MouseClickCancelEventArgs args);

    public class PopupClosedEventArgs : EventArgs
    {
        public PopupClosedEventArgs(PopupCloseType type) { PopupCloseType = type; }
        public PopupCloseType PopupCloseType { get; private set; }
    }
    public delegate void PopupClosedEventHandler(object sender, PopupClosedEventArgs args);

    /// <summary>Shows a control in a drop-down under its owner.</summary>
    public class PopupControlContainer
    {
        private readonly Control _owner;
        private ToolStripDropDown _dropDown;
        private PopupCloseType _closing = PopupCloseType.Deactivated;
        public PopupControlContainer(Control owner) { _owner = owner; }
        public Control PopupControl { get; set; }
        public event PopupClosedEventHandler PopupClosed;
        /// <summary>Raised before the popup shows; Cancel keeps it closed.</summary>
        public event CancelEventHandler BeforePopup;
        /// <summary>Width of the popup; 0 means the owner's width.</summary>
        public int PopupWidth { get; set; }

        public bool IsShowing() { return _dropDown != null && _dropDown.Visible; }

        public void ShowPopup(Point screenLocation)
        {
            if (PopupControl == null || IsShowing()) return;
            CancelEventArgs before = new CancelEventArgs();
            if (BeforePopup != null) BeforePopup(this, before);
            if (before.Cancel) return;
            if (_dropDown == null)
            {
                _dropDown = new ToolStripDropDown { AutoSize = false, Padding = Padding.Empty };
                _dropDown.Closed += delegate
                {
                    if (PopupClosed != null) PopupClosed(this, new PopupClosedEventArgs(_closing));
                    _closing = PopupCloseType.Deactivated;
                };
            }
            _dropDown.Items.Clear();
            Size size = new Size(PopupWidth > 0 ? PopupWidth : Math.Max(_owner.Width, PopupControl.Width), Math.Max(120, PopupControl.Height));
            PopupControl.Size = size;
            _dropDown.Items.Add(new ToolStripControlHost(PopupControl) { AutoSize = false, Size = size, Margin = Padding.Empty, Padding = Padding.Empty });
            _dropDown.Size = size;
            _dropDown.Show(screenLocation);
        }

        public void HidePopup(PopupCloseType closeType)
        {
            if (!IsShowing()) return;
            _closing = closeType;
            _dropDown.Close(closeType == PopupCloseType.Done ? ToolStripDropDownCloseReason.ItemClicked : ToolStripDropDownCloseReason.Keyboard);
        }
    }

    /// <summary>The combo's drop-down button; paints into its own coordinates.</summary>
    public class DropDownButton
    {
        private readonly ComboDropDown _combo;
        public DropDownButton(ComboDropDown combo) { _combo = combo; }
        public ComboDropDown Combo { get { return _combo; } }
        public Rectangle Bounds { get; internal set; }
        public virtual void OnPaint(Graphics g)
        {
            ControlPaint.DrawComboButton(g, new Rectangle(Point.Empty, Bounds.Size), ButtonState.Normal);
        }
    }

    /// <summary>Text box plus drop-down button plus popup.</summary>
    public class ComboDropDown : Control, ISupportInitialize
    {
        // Search prefix and caret position of the autocomplete (private state that callers may set by reflection).
        internal string m_strTextToSearch = "";
        internal int inputTextIndex;

        private readonly TextBox _textBox;
        private readonly PopupControlContainer _popup;
        private readonly DropDownButton _button;
        private Control _popupControl;

        public ComboDropDown()
        {
            _textBox = new TextBox { BorderStyle = System.Windows.Forms.BorderStyle.None };
            _textBox.TextChanged += delegate { OnTextChanged(EventArgs.Empty); };
            _textBox.KeyPress += delegate(object s, KeyPressEventArgs e) { OnTextBoxKeyPress(e); };
            Controls.Add(_textBox);
            _popup = new PopupControlContainer(this);
            _popup.PopupClosed += delegate(object s, PopupClosedEventArgs e) { OnPopupClosed(e); };
            BackColor = SystemColors.Window;
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            Size = new Size(120, 21);
            _button = CreateDropDownButton();
            LayoutParts();
        }

        public TextBox TextBox { get { return _textBox; } }
        public override string Text { get { return _textBox.Text; } set { _textBox.Text = value; } }
        public int MaxLength { get { return _textBox.MaxLength; } set { _textBox.MaxLength = value; } }
        public bool ReadOnly { get { return _textBox.ReadOnly; } set { _textBox.ReadOnly = value; } }
        /// <summary>
        /// FlatStyle is only stored in this stub: OnPaint always draws a sunken 3D border, whatever
        /// FlatStyle or BorderStyle holds, whereas the Syncfusion combo draws its frame according
        /// to these settings.
        /// </summary>
        public ComboFlatStyle FlatStyle { get; set; }
        public System.Windows.Forms.BorderStyle BorderStyle { get; set; } = System.Windows.Forms.BorderStyle.Fixed3D;
        public PopupControlContainer PopupContainer { get { return _popup; } }
        public DropDownButton DropDownButton { get { return _button; } }

        public Control PopupControl
        {
            get { return _popupControl; }
            set { _popupControl = value; _popup.PopupControl = value; }
        }

        public event PopupClosedEventHandler DropDownClosed;

        protected virtual DropDownButton CreateDropDownButton() { return new DropDownButton(this); }

        public virtual void BeginInit() { }
        public virtual void EndInit() { }

        protected virtual void OnTextBoxKeyPress(KeyPressEventArgs e) { }

        protected virtual void OnPopupClosed(PopupClosedEventArgs e) { if (DropDownClosed != null) DropDownClosed(this, e); }

        protected virtual void ShowPopup() { _popup.ShowPopup(PointToScreen(new Point(0, Height))); }

        public void ShowDropDown() { ShowPopup(); }

        protected override void OnLayout(LayoutEventArgs e) { base.OnLayout(e); LayoutParts(); }

        private void LayoutParts()
        {
            if (_button == null) return;
            int bw = SystemInformation.VerticalScrollBarWidth;
            _button.Bounds = new Rectangle(Width - bw - 2, 2, bw, Math.Max(1, Height - 4));
            _textBox.SetBounds(3, Math.Max(2, (Height - _textBox.PreferredHeight) / 2 + 1), Math.Max(1, Width - bw - 7), _textBox.PreferredHeight);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.Sunken);
            System.Drawing.Drawing2D.GraphicsState state = e.Graphics.Save();
            e.Graphics.TranslateTransform(_button.Bounds.X, _button.Bounds.Y);
            _button.OnPaint(e.Graphics);
            e.Graphics.Restore(state);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (_button.Bounds.Contains(e.Location))
            {
                if (_popup.IsShowing()) _popup.HidePopup(PopupCloseType.Canceled); else ShowPopup();
            }
        }
    }

    /// <summary>Combo with a list control in its popup, autocomplete and key handling.</summary>
    public class ComboBoxBase : ComboDropDown
    {
        private ListControl _listControl;

        public ComboBoxBase() { }

        public bool AutoComplete { get; set; } = true;
        /// <summary>
        /// Sorted is only stored, and the list is never sorted in this stub, unlike Syncfusion,
        /// where setting it sorts the items.
        /// </summary>
        public bool Sorted { get; set; }
        public string DisplayMember { get { return _listControl == null ? "" : _listControl.DisplayMember; } set { if (_listControl != null) _listControl.DisplayMember = value; } }
        public string ValueMember { get { return _listControl == null ? "" : _listControl.ValueMember; } set { if (_listControl != null) _listControl.ValueMember = value; } }

        public event MouseClickCancelEventHandler DropDownCloseOnClick;
        public event EventHandler SelectedIndexChanged;
        public event EventHandler SelectionChangeCommitted;
        public event EventHandler DropDown;

        public bool SuppressDropDownEvent { get; set; }
        public bool IgnoreThemeBackground { get; set; }
        /// <summary>
        /// MaxDropDownItems is only stored in this stub: the popup's height comes from the list
        /// control's own height, with a 120-pixel minimum, whereas in Syncfusion it sets how many
        /// items the drop-down shows.
        /// </summary>
        public int MaxDropDownItems { get; set; } = 8;
        public int DropDownWidth { get { return PopupContainer.PopupWidth; } set { PopupContainer.PopupWidth = value; } }

        /// <summary>DropDownList makes the text read-only (choose from the list only).</summary>
        public ComboBoxStyle DropDownStyle
        {
            get { return _dropDownStyle; }
            set { _dropDownStyle = value; ReadOnly = value == ComboBoxStyle.DropDownList; }
        }
        private ComboBoxStyle _dropDownStyle = ComboBoxStyle.DropDown;

        public bool DroppedDown
        {
            get { return PopupContainer.IsShowing(); }
            set { if (value) ShowPopup(); else PopupContainer.HidePopup(PopupCloseType.Canceled); }
        }

        protected override void ShowPopup()
        {
            if (!SuppressDropDownEvent && DropDown != null) DropDown(this, EventArgs.Empty);
            base.ShowPopup();
        }

        /// <summary>Raises SelectionChangeCommitted (a selection made by the user).</summary>
        protected virtual void OnSelectionChangeCommitted(EventArgs e) { if (SelectionChangeCommitted != null) SelectionChangeCommitted(this, e); }

        public ListControl ListControl
        {
            get { return _listControl; }
            set
            {
                _listControl = value;
                PopupControl = value;
                if (value == null) return;
                Control clicked = value is GridListControl ? ((GridListControl)value).Grid : value;
                clicked.MouseDown += OnListMouseDown;
            }
        }

        public virtual int SelectedIndex
        {
            get { return _listControl == null ? -1 : _listControl.SelectedIndex; }
            set
            {
                if (_listControl == null) return;
                _listControl.SelectedIndex = value;
                Text = value >= 0 ? GetItemText(value) : "";
                if (SelectedIndexChanged != null) SelectedIndexChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>Number of items in the list.</summary>
        protected virtual int ItemCount { get { return 0; } }

        /// <summary>Display text of an item.</summary>
        protected virtual string GetItemText(int index) { return ""; }

        private void OnListMouseDown(object sender, MouseEventArgs e)
        {
            Control c = (Control)sender;
            MouseClickCancelEventArgs args = new MouseClickCancelEventArgs(e, c.PointToScreen(e.Location));
            if (DropDownCloseOnClick != null) DropDownCloseOnClick(this, args);
            if (args.Cancel) return;
            // After the list has moved its own selection to the clicked row.
            MethodInvoker commit = delegate
            {
                if (_listControl.SelectedIndex >= 0) { SelectedIndex = _listControl.SelectedIndex; OnSelectionChangeCommitted(EventArgs.Empty); }
                PopupContainer.HidePopup(PopupCloseType.Done);
            };
            if (IsHandleCreated) BeginInvoke(commit); else commit();
        }

        protected override void OnPopupClosed(PopupClosedEventArgs e)
        {
            base.OnPopupClosed(e);
            TextBox.Focus();
        }

        /// <summary>Index of the first item starting with the prefix (case ignored), searching from the top.</summary>
        public int FindItem(string prefix, bool select) { return FindItem(prefix, select, -1, true); }

        /// <summary>Index of the first item from after <paramref name="start"/> (wrapping) whose text starts with the prefix, or -1.</summary>
        protected virtual int FindItem(string prefix, bool select, int start, bool ignoreCase)
        {
            int count = ItemCount;
            if (prefix == null || count == 0) return -1;
            StringComparison cmp = ignoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture;
            for (int n = 1; n <= count; n++)
            {
                int i = (start + n) % count;
                if (i < 0) i += count;
                if (GetItemText(i).StartsWith(prefix, cmp))
                {
                    if (select) SelectedIndex = i;
                    return i;
                }
            }
            return -1;
        }

        protected override void OnTextBoxKeyPress(KeyPressEventArgs e)
        {
            base.OnTextBoxKeyPress(e);
            if (!e.Handled && !ReadOnly && !char.IsControl(e.KeyChar)) PerformTextAutoComplete(e);
        }

        /// <summary>Completes the typed prefix with the first matching item and selects the completed part.</summary>
        protected virtual void PerformTextAutoComplete(KeyPressEventArgs e)
        {
            if (!AutoComplete) return;
            string typed = Text.Substring(0, TextBox.SelectionStart) + e.KeyChar;
            if (typed.Length > MaxLength) { e.Handled = true; return; }
            m_strTextToSearch = typed;
            inputTextIndex = typed.Length;
            int index = FindItem(typed, false, -1, true);
            if (index < 0) return;
            e.Handled = true;
            if (_listControl != null) _listControl.SelectedIndex = index;
            Text = GetItemText(index);
            TextBox.SelectionStart = Math.Min(inputTextIndex, Text.Length);
            TextBox.SelectionLength = Math.Max(0, Text.Length - inputTextIndex);
        }

        protected virtual void SetPopupText(string value)
        {
            if (PopupControl != null) PopupControl.Text = value;
        }

        protected string GetPopupText() { return PopupControl == null ? "" : (PopupControl.Text ?? ""); }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (ProcessKey(keyData)) return true;
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // The combo's own key handling: opening, closing and moving in the drop-down.
        private bool ProcessKey(Keys key)
        {
            switch (key)
            {
                case Keys.F4:
                case Keys.Down | Keys.Alt:
                    if (PopupContainer.IsShowing()) PopupContainer.HidePopup(PopupCloseType.Done); else ShowPopup();
                    return true;
                case Keys.Escape:
                    if (!PopupContainer.IsShowing()) return false;
                    PopupContainer.HidePopup(PopupCloseType.Canceled);
                    return true;
                case Keys.Enter:
                    if (!PopupContainer.IsShowing()) return false;
                    if (_listControl != null && _listControl.SelectedIndex >= 0) { SelectedIndex = _listControl.SelectedIndex; OnSelectionChangeCommitted(EventArgs.Empty); }
                    PopupContainer.HidePopup(PopupCloseType.Done);
                    return true;
                case Keys.Down:
                case Keys.Up:
                    if (ReadOnly || ItemCount == 0) return false;
                    int next = Math.Max(0, Math.Min(ItemCount - 1, SelectedIndex + (key == Keys.Down ? 1 : -1)));
                    SelectedIndex = next;
                    OnSelectionChangeCommitted(EventArgs.Empty);
                    TextBox.SelectAll();
                    return true;
            }
            return false;
        }
    }

    /// <summary>Combo over a plain list box.</summary>
    public class ComboBoxAdv : ComboBoxBase
    {
        private readonly ListBox _listBox = new ListBox { IntegralHeight = false, BorderStyle = System.Windows.Forms.BorderStyle.None };
        public ComboBoxAdv() { ListControl = _listBox; }
        public ListBox.ObjectCollection Items { get { return _listBox.Items; } }
        public ListBox ListBox { get { return _listBox; } }
        public int ItemHeight { get { return _listBox.ItemHeight; } set { _listBox.ItemHeight = value; } }
        public string SelectedText { get { return TextBox.SelectedText; } set { TextBox.SelectedText = value; } }
        public object DataSource { get { return _listBox.DataSource; } set { _listBox.DataSource = value; } }
        public object SelectedItem { get { return _listBox.SelectedItem; } }
        protected override int ItemCount { get { return _listBox.Items.Count; } }
        protected override string GetItemText(int index) { return _listBox.GetItemText(_listBox.Items[index]); }
    }

    /// <summary>Combo whose popup is a multi-column grid list over a DataSource.</summary>
    public class MultiColumnComboBox : ComboBoxBase
    {
        private object _dataSource;

        public MultiColumnComboBox() { ListControl = CreateListControl(); }

        protected virtual ListControl CreateListControl() { return new GridListControl(); }

        private GridListControl GridList { get { return ListControl as GridListControl; } }

        /// <summary>The drop-down grid list.</summary>
        public GridListControl ListBox { get { return GridList; } }

        public bool ShowColumnHeader { get { return GridList != null && GridList.ShowColumnHeader; } set { if (GridList != null) GridList.ShowColumnHeader = value; } }
        public bool AlphaBlendSelectionColor { get; set; }

        public object DataSource
        {
            get { return _dataSource; }
            set { _dataSource = value; if (GridList != null) GridList.DataSource = value; OnDataSourceChanged(EventArgs.Empty); }
        }

        public event EventHandler DataSourceChanged;

        protected virtual void OnDataSourceChanged(EventArgs e) { if (DataSourceChanged != null) DataSourceChanged(this, e); }

        /// <summary>The bound list's items.</summary>
        public IList Items
        {
            get
            {
                ArrayList items = new ArrayList();
                for (int i = 0; GridList != null && i < GridList.Count; i++) items.Add(GridList.GetItem(i));
                return items;
            }
        }

        public object SelectedItem { get { int i = SelectedIndex; return i >= 0 && GridList != null ? GridList.GetItem(i) : null; } }

        public object SelectedValue
        {
            get
            {
                object item = SelectedItem;
                if (item == null || string.IsNullOrEmpty(ValueMember)) return item;
                PropertyDescriptor pd = TypeDescriptor.GetProperties(item).Find(ValueMember, true);
                return pd == null ? null : pd.GetValue(item);
            }
        }

        protected override int ItemCount { get { return GridList == null ? 0 : GridList.Count; } }
        protected override string GetItemText(int index) { return GetPopupControlItemText(index); }

        /// <summary>Display text of an item of the popup list.</summary>
        protected string GetPopupControlItemText(int index) { return GridList == null ? "" : GridList.GetItemText(index); }
    }
}
