// Stand-in for the grid suite's data-bound grid (Syncfusion.Windows.Forms.Grid.GridDataBoundGrid and bound columns).
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridBoundColumn
    {
        private readonly GridStyleInfo _style = new GridStyleInfo();
        public GridBoundColumn() { }
        public GridBoundColumn(string mappingName, string headerText) { MappingName = mappingName; HeaderText = headerText; }
        public string MappingName { get; set; }
        public string HeaderText { get; set; }
        public int Width { get; set; }
        public bool Hidden { get; set; }
        public bool ReadOnly { get; set; }
        public GridStyleInfo StyleInfo { get { return _style; } }
    }

    public class GridBoundColumnsCollection : CollectionBase
    {
        public GridBoundColumn this[int index] { get { return (GridBoundColumn)List[index]; } }
        public GridBoundColumn this[string mappingName]
        {
            get { foreach (GridBoundColumn c in List) if (string.Equals(c.MappingName, mappingName, StringComparison.OrdinalIgnoreCase)) return c; return null; }
        }
        public int Add(GridBoundColumn column) { return List.Add(column); }
        public void AddRange(GridBoundColumn[] columns) { foreach (GridBoundColumn c in columns) List.Add(c); }
        public void Remove(GridBoundColumn column) { List.Remove(column); }
        public int IndexOf(GridBoundColumn column) { return List.IndexOf(column); }
    }

    /// <summary>Grid over a list source; shows the GridBoundColumns if any are given, else every property of the list.</summary>
    public class GridDataBoundGrid : GridControlBase
    {
        private object _dataSource;
        private string _dataMember = "";
        private readonly GridBoundColumnsCollection _columns = new GridBoundColumnsCollection();
        private PropertyDescriptor[] _boundProps = new PropertyDescriptor[0];
        private GridBoundColumn[] _shown = new GridBoundColumn[0];

        /// <summary>
        /// RowCount counts only the items of the bound list, so no append row appears whatever
        /// EnableAddNew holds, unlike Syncfusion, where EnableAddNew shows an empty row below the
        /// records for entering a new one.
        /// </summary>
        public bool EnableAddNew { get; set; } = true;
        public bool EnableEdit { get; set; } = true;
        public bool EnableRemove { get; set; } = true;
        public GridBoundColumnsCollection GridBoundColumns { get { return _columns; } }
        public GridBinder Binder { get { return _binder ?? (_binder = new GridBinder(this)); } }
        private GridBinder _binder;

        public event EventHandler DataSourceChanged;

        [DefaultValue(null)]
        public object DataSource
        {
            get { return _dataSource; }
            set { _dataSource = value; Rebind(); if (DataSourceChanged != null) DataSourceChanged(this, EventArgs.Empty); }
        }

        public string DataMember
        {
            get { return _dataMember; }
            set { _dataMember = value ?? ""; Rebind(); }
        }

        private void Rebind() { BindList(_dataSource, _dataMember); }

        /// <summary>Re-reads the bound columns (after GridBoundColumns changed).</summary>
        public void RefreshColumns() { Rebind(); }

        protected override void OnBindingChanged()
        {
            IList list = BoundList;
            PropertyDescriptorCollection all = list == null ? null : ListBindingHelper.GetListItemProperties(list);
            if (all == null) { _boundProps = new PropertyDescriptor[0]; _shown = new GridBoundColumn[0]; return; }
            GridBoundColumnsCollection cols = _columns;
            if (cols.Count == 0)
            {
                cols = new GridBoundColumnsCollection();
                foreach (PropertyDescriptor pd in all) cols.Add(new GridBoundColumn(pd.Name, pd.DisplayName));
            }
            _shown = new GridBoundColumn[cols.Count];
            _boundProps = new PropertyDescriptor[cols.Count];
            for (int i = 0; i < cols.Count; i++)
            {
                _shown[i] = cols[i];
                _boundProps[i] = all.Find(cols[i].MappingName, true);
                if (_boundProps[i] != null && cols[i].StyleInfo.CellValueType == null)
                    cols[i].StyleInfo.CellValueType = _boundProps[i].PropertyType;
                if (cols[i].Width > 0) ColWidths[i + 1] = cols[i].Width;
                if (cols[i].Hidden) HideCols[i + 1] = true;
            }
        }

        protected override int BoundColumnCount { get { return _boundProps.Length; } }

        protected internal override PropertyDescriptor GetColumnProperty(int colIndex)
        {
            return (colIndex >= 1 && colIndex <= _boundProps.Length) ? _boundProps[colIndex - 1] : null;
        }

        protected override string GetColumnHeaderText(int colIndex)
        {
            GridBoundColumn c = colIndex >= 1 && colIndex <= _shown.Length ? _shown[colIndex - 1] : null;
            return c == null ? "" : (c.HeaderText ?? c.MappingName);
        }

        protected override GridStyleInfo GetColumnStyleInfo(int colIndex)
        {
            return colIndex >= 1 && colIndex <= _shown.Length ? _shown[colIndex - 1].StyleInfo : null;
        }

        /// <summary>Grid column (1-based) of a mapping name, or -1.</summary>
        public int NameToColIndex(string mappingName)
        {
            for (int i = 0; i < _shown.Length; i++)
                if (string.Equals(_shown[i].MappingName, mappingName, StringComparison.OrdinalIgnoreCase)) return i + 1;
            return -1;
        }

        /// <summary>Mapping name of a grid column (1-based), or null.</summary>
        public string ColIndexToName(int colIndex)
        {
            return colIndex >= 1 && colIndex <= _shown.Length ? _shown[colIndex - 1].MappingName : null;
        }

        public override void EndInit() { base.EndInit(); if (_dataSource != null) Rebind(); }
    }
}
