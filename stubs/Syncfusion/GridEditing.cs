// Stand-in for the grid suite's grid model, cell renderers and in-place editing (Syncfusion.Windows.Forms.Grid):
// a current cell is edited in a TextBox laid over it; combo-box cells (CellType "ComboBox") drop a ListBox.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    [Flags]
    public enum GridControllerOptions { None = 0, ClickCells = 1, ResizeCells = 2, DragSelectRowOrColumn = 4, OleDataSource = 8, OleDropTarget = 16, SelectCells = 32, ExcelLikeSelection = 64, All = 127 }
    [Flags]
    public enum GridResizeCellsBehavior { None = 0, ResizeAll = 1, InsideGrid = 2, OutlineBounds = 4, OutlineHeaders = 8, ResizeSingle = 16 }
    public enum GridCellAppearance { Flat, Raised, Sunken }
    public enum GridTextAlign { Default, Left, Center, Right }
    public enum GridShowButtons { Hide, Show, ShowCurrentRow, ShowCurrentCell }
    public enum GridWrapCellBehavior { None, WrapRow, NextControlInForm }

    /// <summary>
    /// In this stub the model options hold only WrapCellBehavior, while the suite's model options
    /// carry many more grid settings.
    /// </summary>
    public class GridModelOptions
    {
        public GridWrapCellBehavior WrapCellBehavior { get; set; }
    }

    /// <summary>The grid's data side: counts, sizes, cell styles and the QueryCellInfo event.</summary>
    public class GridModel
    {
        private readonly GridControlBase _grid;
        internal GridModel(GridControlBase grid) { _grid = grid; Options = new GridModelOptions(); }
        public GridControlBase Grid { get { return _grid; } }
        public GridModelOptions Options { get; private set; }
        public int RowCount { get { return _grid.RowCount; } set { _grid.RowCount = value; } }
        public int ColCount { get { return _grid.ColCount; } set { _grid.ColCount = value; } }
        public GridRowColSizes RowHeights { get { return _grid.RowHeights; } }
        public GridRowColSizes ColWidths { get { return _grid.ColWidths; } }
        public GridStyleInfo this[int rowIndex, int colIndex] { get { return _grid[rowIndex, colIndex]; } }
        public event GridQueryCellInfoEventHandler QueryCellInfo;
        internal void RaiseQueryCellInfo(GridQueryCellInfoEventArgs e) { if (QueryCellInfo != null) QueryCellInfo(_grid, e); }
    }

    /// <summary>Draws and edits one kind of cell; ControlText is the text of its editor.</summary>
    public class GridCellRendererBase
    {
        internal TextBox Editor;
        private string _text = "";
        public virtual string ControlText
        {
            get { return Editor != null ? Editor.Text : _text; }
            set { if (Editor != null) Editor.Text = value; else _text = value ?? ""; }
        }
    }

    public class GridTextBoxCellRenderer : GridCellRendererBase { }

    /// <summary>Combo-box cell: its drop-down list is ListBoxPart.</summary>
    public class GridComboBoxCellRenderer : GridCellRendererBase
    {
        private readonly ListBox _listBoxPart = new ListBox { IntegralHeight = false, BorderStyle = BorderStyle.FixedSingle };
        public ListBox ListBoxPart { get { return _listBoxPart; } }
    }

    /// <summary>The current cell's view (its renderer).</summary>
    public class GridCurrentCellInfo
    {
        private readonly GridControlBase _grid;
        internal GridCurrentCellInfo(GridControlBase grid) { _grid = grid; }
        public GridCellRendererBase CellView { get { return _grid.CurrentRenderer; } }
    }

    public abstract partial class GridControlBase
    {
        private GridCellRendererBase _renderer;
        private ToolStripDropDown _drop;

        public event CancelEventHandler CurrentCellChanging;
        public event EventHandler CurrentCellChanged;
        public event CancelEventHandler CurrentCellAcceptedChanges;
        public event GridCurrentCellShowingDropDownEventHandler CurrentCellShowingDropDown;
        public event GridCurrentCellInitializeControlTextEventHandler CurrentCellInitializeControlText;

        public GridCurrentCellInfo CurrentCellInfo { get { return new GridCurrentCellInfo(this); } }

        private bool _accepting;

        internal bool EditorActive { get { return _renderer != null && _renderer.Editor != null; } }

        internal GridCellRendererBase CurrentRenderer
        {
            get
            {
                if (_renderer == null && CurrentCell.RowIndex >= 1)
                    _renderer = IsCombo(GetCellInfo(CurrentCell.RowIndex, CurrentCell.ColIndex)) ? new GridComboBoxCellRenderer() : new GridTextBoxCellRenderer();
                return _renderer;
            }
        }

        private static bool IsCombo(GridStyleInfo style) { return style.CellType == "ComboBox" || style.ChoiceList != null; }

        internal bool BeginEditCurrent()
        {
            int row = CurrentCell.RowIndex, col = CurrentCell.ColIndex;
            if (row < 1 || col < 1 || EditorActive) return EditorActive;
            GridStyleInfo style = GetCellInfo(row, col);
            if (ReadOnly || style.ReadOnly || !style.Enabled) return false;
            _renderer = null;
            GridCellRendererBase renderer = CurrentRenderer;
            GridCurrentCellInitializeControlTextEventArgs init = new GridCurrentCellInitializeControlTextEventArgs(row, col, style, style.Text, style.CellValue);
            if (CurrentCellInitializeControlText != null) CurrentCellInitializeControlText(this, init);
            TextBox box = new TextBox { BorderStyle = BorderStyle.None, Text = init.ControlText ?? "", CharacterCasing = style.CharacterCasing };
            if (style.MaxLength > 0) box.MaxLength = style.MaxLength;
            box.Bounds = Rectangle.Inflate(RangeInfoToRectangle(row, col), -2, -2);
            box.ReadOnly = style.DropDownStyle == GridDropDownStyle.Exclusive;
            string before = box.Text;
            box.TextChanged += delegate
            {
                CancelEventArgs changing = new CancelEventArgs();
                if (CurrentCellChanging != null) CurrentCellChanging(this, changing);
                if (changing.Cancel) { box.Text = before; return; }
                before = box.Text;
                if (CurrentCellChanged != null) CurrentCellChanged(this, EventArgs.Empty);
            };
            box.KeyDown += delegate(object s, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Escape) { CancelEdit(); e.Handled = true; }
                else if (e.KeyCode == Keys.Enter) { CommitEdit(); e.Handled = true; }
                else if (renderer is GridComboBoxCellRenderer && (e.KeyCode == Keys.F4 || (e.KeyCode == Keys.Down && e.Alt))) { ShowCellDropDown(style); e.Handled = true; }
            };
            if (renderer is GridComboBoxCellRenderer)
            {
                box.MouseDown += delegate { ShowCellDropDown(style); };
                ListBox list = ((GridComboBoxCellRenderer)renderer).ListBoxPart;
                list.Click += delegate
                {
                    if (list.SelectedItem != null && _renderer != null) _renderer.ControlText = list.SelectedItem.ToString();
                    _drop.Close();
                };
            }
            renderer.Editor = box;
            Controls.Add(box);
            box.Focus();
            box.SelectAll();
            return true;
        }

        private void ShowCellDropDown(GridStyleInfo style)
        {
            GridComboBoxCellRenderer combo = _renderer as GridComboBoxCellRenderer;
            if (combo == null) return;
            ListBox list = combo.ListBoxPart;
            list.Items.Clear();
            if (style.ChoiceList != null) foreach (string item in style.ChoiceList) list.Items.Add(item);
            GridCurrentCellShowingDropDownEventArgs e = new GridCurrentCellShowingDropDownEventArgs { Size = new Size(Math.Max(ColWidths[CurrentCell.ColIndex], 120), 120) };
            if (CurrentCellShowingDropDown != null) CurrentCellShowingDropDown(this, e);
            if (e.Cancel || list.Items.Count == 0) return;
            if (_drop == null) _drop = new ToolStripDropDown { AutoSize = false, Padding = Padding.Empty };
            _drop.Items.Clear();
            list.Size = e.Size;
            _drop.Items.Add(new ToolStripControlHost(list) { AutoSize = false, Size = e.Size, Margin = Padding.Empty });
            _drop.Size = e.Size;
            Rectangle r = RangeInfoToRectangle(CurrentCell.RowIndex, CurrentCell.ColIndex);
            _drop.Show(PointToScreen(new Point(r.Left, r.Bottom)));
        }

        /// <summary>Writes the editor's text into the cell, then raises CurrentCellAcceptedChanges (as the grid does, after saving); ends editing unless it cancels.</summary>
        internal bool CommitEdit()
        {
            if (!EditorActive || _accepting) return true; // an EndEdit from a CurrentCellAcceptedChanges handler
            StoreCellValue(CurrentCell.RowIndex, CurrentCell.ColIndex, _renderer.ControlText);
            CancelEventArgs accepted = new CancelEventArgs();
            _accepting = true;
            try { if (CurrentCellAcceptedChanges != null) CurrentCellAcceptedChanges(this, accepted); }
            finally { _accepting = false; }
            if (accepted.Cancel) return false;
            CloseEditor();
            return true;
        }

        internal void CancelEdit() { CloseEditor(); }

        private void CloseEditor()
        {
            if (!EditorActive) return;
            TextBox box = _renderer.Editor;
            _renderer.ControlText = box.Text;
            _renderer.Editor = null;
            Controls.Remove(box);
            box.Dispose();
            _renderer = null;
            Focus();
            Invalidate();
        }

        /// <summary>Writes a value into a cell: the bound item's property (converted) or the grid's own cell.</summary>
        protected virtual void StoreCellValue(int rowIndex, int colIndex, string text)
        {
            object item = DataSourceItem(rowIndex);
            PropertyDescriptor pd = GetColumnProperty(colIndex);
            if (item != null && pd != null)
            {
                if (pd.IsReadOnly) return;
                Type t = Nullable.GetUnderlyingType(pd.PropertyType) ?? pd.PropertyType;
                object value = string.IsNullOrEmpty(text) && t != typeof(string) ? DBNull.Value : Convert.ChangeType(text, t, CultureInfo.CurrentCulture);
                if (value is DBNull && !(item is System.Data.DataRowView)) value = null;
                pd.SetValue(item, value);
            }
            else if (BoundList == null) GetCellInfo(rowIndex, colIndex).CellValue = text;
        }
    }

    /// <summary>Ends pending row edits of the bound list.</summary>
    public class GridBinder
    {
        private readonly GridDataBoundGrid _grid;
        internal GridBinder(GridDataBoundGrid grid) { _grid = grid; }
        public void EndEdit()
        {
            _grid.CurrentCell.EndEdit();
            IEditableObject row = _grid.DataSourceItem(_grid.CurrentCell.RowIndex) as IEditableObject;
            if (row != null) row.EndEdit();
        }
    }
}
