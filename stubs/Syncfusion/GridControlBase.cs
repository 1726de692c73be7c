// Stand-in for the grid suite's grid controls (Syncfusion.Windows.Forms.Grid): a self-drawn grid over a bound list
// (DataTable/DataView/IList) or its own cells. Row 0 is the column-header row, column 0 the row-header column.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridCellClickEventArgs : CancelEventArgs
    {
        public GridCellClickEventArgs(int rowIndex, int colIndex, MouseEventArgs e) { RowIndex = rowIndex; ColIndex = colIndex; MouseEventArgs = e; }
        public int RowIndex { get; private set; }
        public int ColIndex { get; private set; }
        public MouseEventArgs MouseEventArgs { get; private set; }
    }
    public delegate void GridCellClickEventHandler(object sender, GridCellClickEventArgs e);

    public class GridQueryCellInfoEventArgs : EventArgs
    {
        public GridQueryCellInfoEventArgs(int rowIndex, int colIndex, GridStyleInfo style) { RowIndex = rowIndex; ColIndex = colIndex; Style = style; }
        public int RowIndex { get; private set; }
        public int ColIndex { get; private set; }
        public GridStyleInfo Style { get; private set; }
        public bool Handled { get; set; }
    }
    public delegate void GridQueryCellInfoEventHandler(object sender, GridQueryCellInfoEventArgs e);

    public class GridCurrentCellShowingDropDownEventArgs : CancelEventArgs
    {
        public Size Size { get; set; }
    }
    public delegate void GridCurrentCellShowingDropDownEventHandler(object sender, GridCurrentCellShowingDropDownEventArgs e);

    public class GridCurrentCellInitializeControlTextEventArgs : EventArgs
    {
        public GridCurrentCellInitializeControlTextEventArgs(int rowIndex, int colIndex, GridStyleInfo style, string controlText, object cellValue)
        { RowIndex = rowIndex; ColIndex = colIndex; Style = style; ControlText = controlText; CellValue = cellValue; }
        public int RowIndex { get; private set; }
        public int ColIndex { get; private set; }
        public GridStyleInfo Style { get; private set; }
        public string ControlText { get; set; }
        public object CellValue { get; private set; }
    }
    public delegate void GridCurrentCellInitializeControlTextEventHandler(object sender, GridCurrentCellInitializeControlTextEventArgs e);

    public class GridProperties
    {
        public bool ColHeaders { get; set; } = true;
        public bool RowHeaders { get; set; } = true;
        public bool DisplayHorzLines { get; set; } = true;
        public bool DisplayVertLines { get; set; } = true;
        public Color GridLineColor { get; set; } = SystemColors.ControlLight;
        public Color BackgroundColor { get; set; } = SystemColors.Window;
    }

    /// <summary>The current cell: its position and moving it.</summary>
    public class GridCurrentCell
    {
        private readonly GridControlBase _grid;
        internal GridCurrentCell(GridControlBase grid) { _grid = grid; }
        public int RowIndex { get; internal set; } = -1;
        public int ColIndex { get; internal set; } = -1;
        public bool HasCurrentCell { get { return RowIndex >= 0; } }
        public bool MoveTo(int rowIndex, int colIndex)
        {
            if (rowIndex < 0 || rowIndex > _grid.RowCount) return false;
            if (IsEditing && !EndEdit()) return false;
            RowIndex = rowIndex; ColIndex = colIndex;
            _grid.OnCurrentCellMoved();
            return true;
        }
        public void Deactivate(bool discardChanges) { if (discardChanges) _grid.CancelEdit(); else EndEdit(); }
        public bool IsEditing { get { return _grid.EditorActive; } }
        public GridModel Model { get { return _grid.Model; } }
        /// <summary>The renderer of the current cell (its in-place editor while editing).</summary>
        public GridCellRendererBase Renderer { get { return _grid.CurrentRenderer; } }
        public bool BeginEdit() { return _grid.BeginEditCurrent(); }
        /// <summary>
        /// focusCellControl is ignored here, so both overloads do the same thing; in Syncfusion it
        /// decides whether the in-place cell control takes the keyboard focus.
        /// </summary>
        public bool BeginEdit(bool focusCellControl) { return _grid.BeginEditCurrent(); }
        public bool EndEdit() { return _grid.CommitEdit(); }
        public void ScrollInView() { _grid.ScrollCellInView(RowIndex, ColIndex); }
    }

    /// <summary>Width or height per index; unset entries use the default.</summary>
    public class GridRowColSizes
    {
        private readonly Dictionary<int, int> _sizes = new Dictionary<int, int>();
        internal GridRowColSizes(int defaultSize) { DefaultSize = defaultSize; }
        public int DefaultSize { get; set; }
        public int this[int index]
        {
            get { int v; return _sizes.TryGetValue(index, out v) ? v : DefaultSize; }
            set { _sizes[index] = value; }
        }
    }

    /// <summary>Hidden flag per index.</summary>
    public class GridRowColHidden
    {
        private readonly HashSet<int> _hidden = new HashSet<int>();
        private readonly Control _owner;
        internal GridRowColHidden(Control owner) { _owner = owner; }
        public bool this[int index]
        {
            get { return _hidden.Contains(index); }
            set { if (value) _hidden.Add(index); else _hidden.Remove(index); _owner.Invalidate(); }
        }
        public void SetRange(int from, int to, bool hidden) { for (int i = from; i <= to; i++) this[i] = hidden; }
    }

    public abstract partial class GridControlBase : Control, ISupportInitialize
    {
        private const int RowHeaderWidth = 18;
        private readonly Dictionary<long, GridStyleInfo> _cells = new Dictionary<long, GridStyleInfo>();
        private bool _querying;
        private int _rowCount, _colCount;
        private IList _list;
        private PropertyDescriptorCollection _props;
        private int _topRow = 1;
        private readonly HashSet<int> _selectedRows = new HashSet<int>();

        protected GridControlBase()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.Selectable | ControlStyles.ResizeRedraw, true);
            TabStop = true;
            BackColor = SystemColors.Window;
            Properties = new GridProperties();
            BaseStylesMap = new GridBaseStylesMap();
            CurrentCell = new GridCurrentCell(this);
            Model = new GridModel(this);
            ColWidths = new GridRowColSizes(90);
            ColWidths[0] = RowHeaderWidth;
            RowHeights = new GridRowColSizes(18);
            HideCols = new GridRowColHidden(this);
            WantEnterKey = true;
            WantEscapeKey = true;
        }

        #region settings kept as given
        public GridProperties Properties { get; private set; }
        public GridModel Model { get; private set; }
        public GridControllerOptions ControllerOptions { get; set; } = GridControllerOptions.All;
        public GridResizeCellsBehavior ResizeColsBehavior { get; set; }
        public GridResizeCellsBehavior ResizeRowsBehavior { get; set; }
        public bool HighlightCurrentColumnHeader { get; set; }
        public bool AllowResizeToFit { get; set; } = true;
        public bool HScrollPixel { get; set; }
        public GridBaseStylesMap BaseStylesMap { get; private set; }
        public GridCurrentCell CurrentCell { get; private set; }
        public GridRowColSizes ColWidths { get; private set; }
        public GridRowColSizes RowHeights { get; private set; }
        public GridRowColHidden HideCols { get; private set; }
        public BorderStyle BorderStyle { get; set; }
        public bool WantEnterKey { get; set; }
        public bool WantEscapeKey { get; set; }
        public bool AllowDragSelectedCols { get; set; }
        public GridSelectionFlags AllowSelection { get; set; } = GridSelectionFlags.Any;
        public SelectionMode ListBoxSelectionMode { get; set; } = SelectionMode.None;
        public GridShowCurrentCellBorder ShowCurrentCellBorderBehavior { get; set; }
        public GridCellActivateAction ActivateCurrentCellBehavior { get; set; }
        public GridSortBehavior SortBehavior { get; set; }
        public bool OptimizeInsertRemoveCells { get; set; }
        public bool SmartSizeBox { get; set; }
        public bool ReadOnly { get; set; }
        public bool ThemesEnabled { get; set; }
        public bool UseListChangedEvent { get; set; }
        public int DefaultRowHeight { get { return RowHeights.DefaultSize; } set { RowHeights.DefaultSize = value; } }
        public int DefaultColWidth { get { return ColWidths.DefaultSize; } set { ColWidths.DefaultSize = value; } }
        #endregion

        public event GridCellClickEventHandler CellClick;
        public event GridCellClickEventHandler CellDoubleClick;
        public event GridQueryCellInfoEventHandler QueryCellInfo { add { Model.QueryCellInfo += value; } remove { Model.QueryCellInfo -= value; } }
        public event EventHandler CurrentCellMoved;

        #region cells and binding
        /// <summary>Number of data rows (row 0, the header, not counted).</summary>
        public virtual int RowCount
        {
            get { return _list != null ? _list.Count : _rowCount; }
            set { _rowCount = value; Invalidate(); }
        }

        /// <summary>Number of data columns (column 0, the row header, not counted).</summary>
        public virtual int ColCount
        {
            get { return _list != null ? BoundColumnCount : _colCount; }
            set { _colCount = value; Invalidate(); }
        }

        /// <summary>The cell's style with its value.</summary>
        public GridStyleInfo this[int rowIndex, int colIndex]
        {
            get { return GetCellInfo(rowIndex, colIndex); }
        }

        protected internal IList BoundList { get { return _list; } }

        protected virtual int BoundColumnCount { get { return _props == null ? 0 : _props.Count; } }

        /// <summary>Property of the bound list shown in data column <paramref name="colIndex"/> (1-based).</summary>
        protected internal virtual PropertyDescriptor GetColumnProperty(int colIndex)
        {
            return (_props != null && colIndex >= 1 && colIndex <= _props.Count) ? _props[colIndex - 1] : null;
        }

        protected virtual string GetColumnHeaderText(int colIndex)
        {
            PropertyDescriptor pd = GetColumnProperty(colIndex);
            return pd == null ? "" : pd.DisplayName;
        }

        protected virtual GridStyleInfo GetColumnStyleInfo(int colIndex) { return null; }

        /// <summary>Binds the grid to a list source (IListSource, IList); null unbinds.</summary>
        protected void BindList(object dataSource, string dataMember)
        {
            IBindingList old = _list as IBindingList;
            if (old != null) old.ListChanged -= OnBoundListChanged;
            _list = dataSource == null ? null : ListBindingHelper.GetList(dataSource, dataMember) as IList;
            _props = _list == null ? null : ListBindingHelper.GetListItemProperties(_list);
            IBindingList bl = _list as IBindingList;
            if (bl != null) bl.ListChanged += OnBoundListChanged;
            _selectedRows.Clear();
            _topRow = 1;
            CurrentCell.RowIndex = RowCount > 0 ? 1 : -1;
            CurrentCell.ColIndex = 1;
            OnBindingChanged();
            Invalidate();
        }

        protected virtual void OnBindingChanged() { }

        private void OnBoundListChanged(object sender, ListChangedEventArgs e)
        {
            if (CurrentCell.RowIndex > RowCount) CurrentCell.RowIndex = RowCount;
            Invalidate();
        }

        protected virtual GridStyleInfo GetCellInfo(int rowIndex, int colIndex)
        {
            GridStyleInfo style;
            if (_list != null && rowIndex >= 0 && colIndex >= 1)
            {
                style = new GridStyleInfo();
                style.ModifyStyle(GetColumnStyleInfo(colIndex));
                if (rowIndex == 0)
                    style.CellValue = GetColumnHeaderText(colIndex);
                else if (rowIndex <= _list.Count)
                {
                    PropertyDescriptor pd = GetColumnProperty(colIndex);
                    if (pd != null)
                    {
                        style.CellValue = pd.GetValue(_list[rowIndex - 1]);
                        if (style.CellValueType == null) style.CellValueType = pd.PropertyType;
                    }
                }
            }
            else
            {
                long key = ((long)rowIndex << 32) | (uint)colIndex;
                if (!_cells.TryGetValue(key, out style)) _cells[key] = style = new GridStyleInfo();
            }
            // One QueryCellInfo at a time: a cell that a handler reads comes with its own value.
            if (_querying) return style;
            _querying = true;
            try { Model.RaiseQueryCellInfo(new GridQueryCellInfoEventArgs(rowIndex, colIndex, style)); }
            finally { _querying = false; }
            return style;
        }

        public object DataSourceItem(int rowIndex)
        {
            return (_list != null && rowIndex >= 1 && rowIndex <= _list.Count) ? _list[rowIndex - 1] : null;
        }
        #endregion

        #region selection
        /// <summary>Selected data rows, ascending.</summary>
        public int[] SelectedRowIndexes
        {
            get { List<int> l = new List<int>(_selectedRows); l.Sort(); return l.ToArray(); }
        }

        public void SelectRows(int fromRow, int toRow, bool add)
        {
            if (!add) _selectedRows.Clear();
            for (int r = Math.Max(1, fromRow); r <= Math.Min(toRow, RowCount); r++) _selectedRows.Add(r);
            Invalidate();
        }

        public void ClearSelections() { _selectedRows.Clear(); Invalidate(); }

        internal void OnCurrentCellMoved()
        {
            if (ListBoxSelectionMode != SelectionMode.None && CurrentCell.RowIndex >= 1 && (ModifierKeys & Keys.Control) == 0)
                SelectRows(CurrentCell.RowIndex, CurrentCell.RowIndex, false);
            ScrollInView(CurrentCell.RowIndex);
            if (CurrentCellMoved != null) CurrentCellMoved(this, EventArgs.Empty);
            Invalidate();
        }
        #endregion

        #region layout
        private int HeaderWidth { get { return Properties.RowHeaders ? ColWidths[0] : 0; } }
        private int HeaderHeight { get { return Properties.ColHeaders ? RowHeights[0] : 0; } }
        private int VisibleRows { get { return Math.Max(1, (ClientSize.Height - HeaderHeight) / RowHeights.DefaultSize); } }

        public void SetColWidth(int from, int to, int width) { for (int c = from; c <= to; c++) ColWidths[c] = width; Invalidate(); }
        public int GetColWidth(int colIndex) { return ColWidths[colIndex]; }
        /// <summary>
        /// colIndex is ignored: only the row is brought into view and there is no horizontal
        /// scrolling, unlike Syncfusion, which also scrolls the column into view.
        /// </summary>
        public void ScrollCellInView(int rowIndex, int colIndex) { ScrollInView(rowIndex); Invalidate(); }

        /// <summary>Client rectangle of a cell (empty when scrolled out of view or hidden).</summary>
        public Rectangle RangeInfoToRectangle(int rowIndex, int colIndex)
        {
            if (HideCols[colIndex] || (rowIndex >= 1 && rowIndex < _topRow)) return Rectangle.Empty;
            int x = HeaderWidth;
            for (int c = 1; c < colIndex; c++) if (!HideCols[c]) x += ColWidths[c];
            // Every data row uses RowHeights.DefaultSize here, so a height set for a single row
            // index only takes effect for the header row 0, unlike Syncfusion, which honours each
            // row's own height.
            int y = rowIndex == 0 ? 0 : HeaderHeight + (rowIndex - _topRow) * RowHeights.DefaultSize;
            return new Rectangle(x, y, ColWidths[colIndex], rowIndex == 0 ? HeaderHeight : RowHeights.DefaultSize);
        }

        private void ScrollInView(int row)
        {
            if (row < 1) return;
            if (row < _topRow) _topRow = row;
            else if (row >= _topRow + VisibleRows) _topRow = row - VisibleRows + 1;
        }

        /// <summary>Row and column at a client point; false when the point is outside any cell.</summary>
        public bool PointToRowCol(Point pt, out int rowIndex, out int colIndex)
        {
            rowIndex = colIndex = -1;
            if (pt.Y < HeaderHeight) rowIndex = 0;
            else
            {
                int r = _topRow + (pt.Y - HeaderHeight) / RowHeights.DefaultSize;
                if (r <= RowCount) rowIndex = r;
            }
            if (pt.X < HeaderWidth) colIndex = 0;
            else
            {
                int x = HeaderWidth;
                for (int c = 1; c <= ColCount; c++)
                {
                    if (HideCols[c]) continue;
                    if (pt.X < x + ColWidths[c]) { colIndex = c; break; }
                    x += ColWidths[c];
                }
            }
            return rowIndex >= 0 && colIndex >= 0;
        }
        #endregion

        #region painting and input
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            int y = 0;
            if (Properties.ColHeaders) { PaintRow(g, 0, y, RowHeights[0]); y += RowHeights[0]; }
            for (int r = _topRow; r <= RowCount && y < ClientSize.Height; r++)
            {
                PaintRow(g, r, y, RowHeights.DefaultSize);
                y += RowHeights.DefaultSize;
            }
            if (BorderStyle != BorderStyle.None)
                ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            base.OnPaint(e);
        }

        private void PaintRow(Graphics g, int row, int y, int height)
        {
            int x = 0;
            bool selected = row >= 1 && (_selectedRows.Contains(row) || (ListBoxSelectionMode != SelectionMode.None && row == CurrentCell.RowIndex && _selectedRows.Count == 0));
            if (Properties.RowHeaders)
            {
                Rectangle rh = new Rectangle(0, y, HeaderWidth, height);
                g.FillRectangle(SystemBrushes.Control, rh);
                g.DrawRectangle(SystemPens.ControlDark, rh.X, rh.Y, rh.Width - 1, rh.Height - 1);
                x = HeaderWidth;
            }
            for (int c = 1; c <= ColCount && x < ClientSize.Width; c++)
            {
                if (HideCols[c]) continue;
                Rectangle rc = new Rectangle(x, y, ColWidths[c], height);
                GridStyleInfo style = GetCellInfo(row, c);
                if (row == 0) g.FillRectangle(SystemBrushes.Control, rc);
                else if (selected) g.FillRectangle(SystemBrushes.Highlight, rc);
                else if (style.Interior != null) style.Interior.Fill(g, rc);
                Color fore = selected ? SystemColors.HighlightText : (style.TextColor.IsEmpty ? ForeColor : style.TextColor);
                TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine
                    | (style.HorizontalAlignment == GridHorizontalAlignment.Right ? TextFormatFlags.Right
                       : style.HorizontalAlignment == GridHorizontalAlignment.Center ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Left);
                using (Font f = (row == 0 || style.Font.Bold) ? new Font(Font, FontStyle.Bold) : null)
                    TextRenderer.DrawText(g, style.Text, f ?? Font, Rectangle.Inflate(rc, -2, 0), fore, flags);
                using (Pen p = new Pen(Properties.GridLineColor))
                    g.DrawRectangle(p, rc.X, rc.Y, rc.Width - 1, rc.Height - 1);
                if (row >= 1 && row == CurrentCell.RowIndex && c == CurrentCell.ColIndex && Focused && ShowCurrentCellBorderBehavior != GridShowCurrentCellBorder.HideAlways)
                    ControlPaint.DrawFocusRectangle(g, rc);
                x += rc.Width;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            int row, col;
            if (!PointToRowCol(e.Location, out row, out col)) return;
            GridCellClickEventArgs args = new GridCellClickEventArgs(row, col, e);
            if (CellClick != null) CellClick(this, args);
            if (!args.Cancel && row >= 1)
            {
                if ((ModifierKeys & Keys.Control) != 0 && ListBoxSelectionMode == SelectionMode.MultiExtended)
                    SelectRows(row, row, true);
                CurrentCell.MoveTo(row, col);
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            int row, col;
            if (!PointToRowCol(e.Location, out row, out col)) return;
            GridCellClickEventArgs args = new GridCellClickEventArgs(row, col, e);
            if (CellDoubleClick != null) CellDoubleClick(this, args);
            if (!args.Cancel && row >= 1 && ActivateCurrentCellBehavior == GridCellActivateAction.DblClickOnCell) CurrentCell.BeginEdit();
            if (!args.Cancel && row == 0 && col >= 1 && SortBehavior == GridSortBehavior.DoubleClick) SortByColumn(col);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            _topRow = Math.Max(1, Math.Min(Math.Max(1, RowCount - VisibleRows + 1), _topRow - Math.Sign(e.Delta) * 3));
            Invalidate();
        }

        /// <summary>Sorts the bound view by the column, toggling ascending/descending.</summary>
        public virtual void SortByColumn(int colIndex)
        {
            IBindingList bl = _list as IBindingList;
            PropertyDescriptor pd = GetColumnProperty(colIndex);
            if (bl == null || !bl.SupportsSorting || pd == null) return;
            ListSortDirection dir = (bl.IsSorted && bl.SortProperty != null && bl.SortProperty.Name == pd.Name && bl.SortDirection == ListSortDirection.Ascending)
                ? ListSortDirection.Descending : ListSortDirection.Ascending;
            bl.ApplySort(pd, dir);
            Invalidate();
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Enter: return WantEnterKey;
                case Keys.Escape: return WantEscapeKey;
                case Keys.Up: case Keys.Down: case Keys.Left: case Keys.Right: case Keys.PageUp: case Keys.PageDown: case Keys.Home: case Keys.End: return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            int row = CurrentCell.RowIndex, col = Math.Max(1, CurrentCell.ColIndex);
            switch (e.KeyCode)
            {
                case Keys.Up: row--; break;
                case Keys.Down: row++; break;
                case Keys.PageUp: row -= VisibleRows; break;
                case Keys.PageDown: row += VisibleRows; break;
                case Keys.Home: row = 1; break;
                case Keys.End: row = RowCount; break;
                case Keys.Left: col = Math.Max(1, col - 1); break;
                case Keys.Right: col = Math.Min(ColCount, col + 1); break;
                case Keys.F2: CurrentCell.BeginEdit(); e.Handled = true; return;
                default: return;
            }
            row = Math.Max(1, Math.Min(RowCount, row));
            if (RowCount > 0) CurrentCell.MoveTo(row, col);
            e.Handled = true;
        }

        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }
        #endregion

        public virtual void BeginInit() { }
        public virtual void EndInit() { }
        /// <summary>
        /// Only layout is suspended here and painting goes on between BeginUpdate and EndUpdate,
        /// unlike Syncfusion, where BeginUpdate holds back drawing until EndUpdate.
        /// </summary>
        public void BeginUpdate() { SuspendLayout(); }
        public void EndUpdate() { ResumeLayout(); Invalidate(); }
    }

    /// <summary>A grid holding its own cells (RowCount/ColCount set by the caller).</summary>
    public class GridControl : GridControlBase
    {
    }
}
