// Stand-in for the grid suite's grid list controls (Syncfusion.Windows.Forms.Grid.GridListControl, GridListBox,
// GridListControlChild; Tools: MCGridListControlChild, GridDropDownGridListControlPart): a ListControl whose items
// are shown in a child grid (row 0 header, column 0 row header, data columns from the list's properties).
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    /// <summary>The grid inside a GridListControl; shows its owner's data source.</summary>
    public class GridListControlChild : GridControl
    {
        private readonly GridListControl _owner;
        public GridListControlChild(GridListControl listControl)
        {
            _owner = listControl;
            Properties.RowHeaders = false;
            ListBoxSelectionMode = SelectionMode.One;
            SortBehavior = GridSortBehavior.None;
        }
        public GridListControl ListControl { get { return _owner; } }
        internal void Bind(object dataSource) { BindList(dataSource, ""); }
        protected override GridStyleInfo GetColumnStyleInfo(int colIndex)
        {
            GridStyleInfo style = new GridStyleInfo();
            style.ModifyStyle(_owner.GetColumnStyle(colIndex - 1));
            style.ModifyStyle(_owner.TableStyle);
            return style;
        }
    }

    public class GridListControl : ListControl
    {
        private GridControl _grid;
        private object _dataSource;

        public GridListControl()
        {
            _grid = CreateGridChild();
            _grid.Dock = DockStyle.Fill;
            _grid.CurrentCellMoved += delegate { OnSelectedIndexChanged(EventArgs.Empty); };
            Controls.Add(_grid);
        }

        protected virtual GridListControlChild CreateGridChild() { return new GridListControlChild(this); }

        /// <summary>The child grid (fills the control, so its client points are this control's).</summary>
        public GridControl Grid { get { return _grid; } }

        public bool ShowColumnHeader { get { return _grid.Properties.ColHeaders; } set { _grid.Properties.ColHeaders = value; } }
        public bool MultiColumn { get; set; } = true;
        public bool AllowResizeColumns { get; set; } = true;
        public bool AutoSizeColumns { get; set; }
        public int ItemHeight { get { return _grid.RowHeights.DefaultSize; } set { _grid.RowHeights.DefaultSize = value; } }
        /// <summary>Style applied to every cell of the list.</summary>
        public GridStyleInfo TableStyle { get { return _tableStyle; } }
        private readonly GridStyleInfo _tableStyle = new GridStyleInfo();

        /// <summary>Index of the first item whose display text starts with the text (case ignored), or -1.</summary>
        public int FindString(string s) { return FindString(s, -1); }
        public int FindString(string s, int startIndex)
        {
            for (int n = 1; s != null && n <= Count; n++)
            {
                int i = (startIndex + n) % Count;
                if (GetItemText(i).StartsWith(s, StringComparison.CurrentCultureIgnoreCase)) return i;
            }
            return -1;
        }
        public bool BorderStyleNone { get; set; }

        public new object DataSource
        {
            get { return _dataSource; }
            set
            {
                _dataSource = value;
                _columnStyles.Clear();
                GridListControlChild child = _grid as GridListControlChild;
                if (child != null) child.Bind(value);
                OnDataSourceChanged(EventArgs.Empty);
            }
        }

        public int Count { get { return _grid.RowCount; } }

        /// <summary>Item at a 0-based index of the bound list.</summary>
        public object GetItem(int index) { return _grid.DataSourceItem(index + 1); }

        /// <summary>Text of the display column (DisplayMember, else the first column) of an item.</summary>
        public string GetItemText(int index)
        {
            if (index < 0 || index >= Count) return "";
            int col = 1;
            if (!string.IsNullOrEmpty(DisplayMember))
                for (int c = 1; c <= _grid.ColCount; c++)
                {
                    PropertyDescriptor pd = _grid.GetColumnProperty(c);
                    if (pd != null && pd.Name == DisplayMember) { col = c; break; }
                }
            return _grid[index + 1, col].Text;
        }

        private readonly System.Collections.Generic.Dictionary<int, GridStyleInfo> _columnStyles = new System.Collections.Generic.Dictionary<int, GridStyleInfo>();

        /// <summary>Style of a data column (0-based, in list-property order), kept for the list's cells; carries the value type.</summary>
        public GridStyleInfo GetColumnStyle(int index)
        {
            GridStyleInfo style;
            if (!_columnStyles.TryGetValue(index, out style)) _columnStyles[index] = style = new GridStyleInfo();
            PropertyDescriptor pd = _grid.GetColumnProperty(index + 1);
            if (pd != null && style.CellValueType == null) style.CellValueType = pd.PropertyType;
            return style;
        }

        /// <summary>Display texts of the items, in list order.</summary>
        public IList Items
        {
            get
            {
                ArrayList items = new ArrayList();
                for (int i = 0; i < Count; i++) items.Add(GetItemText(i));
                return items;
            }
        }

        public override int SelectedIndex
        {
            get { return _grid.CurrentCell.RowIndex >= 1 ? _grid.CurrentCell.RowIndex - 1 : -1; }
            set
            {
                if (value < 0) { _grid.CurrentCell.RowIndex = -1; _grid.ClearSelections(); OnSelectedIndexChanged(EventArgs.Empty); }
                else _grid.CurrentCell.MoveTo(value + 1, 1);
            }
        }

        public override void Refresh() { _grid.Invalidate(); base.Refresh(); }

        protected override void RefreshItem(int index) { _grid.Invalidate(); }
        protected override void SetItemsCore(IList items) { }
    }

    public class GridListBox : GridListControl
    {
    }
}

namespace Syncfusion.Windows.Forms.Tools
{
    using Syncfusion.Windows.Forms.Grid;

    /// <summary>Grid child of the multi-column combo's list.</summary>
    public class MCGridListControlChild : GridListControlChild
    {
        public MCGridListControlChild(GridListControl listControl) : base(listControl) { }
    }

    /// <summary>Grid list used as a drop-down part of a grid cell.</summary>
    public class GridDropDownGridListControlPart : GridListControl
    {
    }
}
