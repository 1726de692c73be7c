/*
 * Keeps a one-row summary grid under a data-bound grid. Under each column named in
 * ColumnWiseTotalsInfo it shows the sum of that column's cell values, and it puts a bold label in
 * the first other visible column. OnActivateGrid builds and places the summary row. Hook follows
 * ListChanged of whichever IBindingList the grid is bound to, and every list change or rebinding
 * runs Recalculate. Each paint of the grid runs SyncLayout, so the summary columns keep the grid's
 * widths and hidden flags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;

namespace Sage.Windows.Forms.AOF
{
    /// <summary>The sum of one column over the grid's rows, as last computed.</summary>
    public class GridColumnSummation
    {
        public decimal Total { get; internal set; }
        public string Format { get; set; } = "N2";
    }

    /// <summary>
    /// Shows a totals row under a data-bound grid: one summation per column named in ColumnWiseTotalsInfo, recomputed
    /// whenever the bound list changes. The row is a one-row grid docked under the grid in the same parent.
    /// </summary>
    public class GridTotalsRowAgent : GridAgent
    {
        /// <summary>
        /// Column names are matched ignoring case, so a key of "amount" also totals a column named
        /// "Amount".
        /// </summary>
        private readonly Dictionary<string, GridColumnSummation> _totals = new Dictionary<string, GridColumnSummation>(StringComparer.OrdinalIgnoreCase);
        private GridControl _totalsRow;
        private IBindingList _list;

        public Dictionary<string, GridColumnSummation> ColumnWiseTotalsInfo { get { return _totals; } }

        public string TotalText { get; set; } = "Total";

        protected override void OnActivateGrid()
        {
            GridDataBoundGrid grid = BoundGrid;
            if (grid == null) throw new InvalidOperationException("GridTotalsRowAgent needs a data-bound grid.");
            _totalsRow = new GridControl { Name = grid.Name + "TotalsRow", Dock = DockStyle.Bottom, TabStop = false, BorderStyle = BorderStyle.FixedSingle };
            _totalsRow.Properties.ColHeaders = false;
            _totalsRow.Properties.RowHeaders = grid.Properties.RowHeaders;
            _totalsRow.Height = _totalsRow.RowHeights.DefaultSize + 4;
            if (grid.Parent != null)
            {
                grid.Parent.Controls.Add(_totalsRow);
                // Docked controls are laid out from the end of the Controls collection. Moving the
                // row to the last index lets it take the bottom edge before a grid docked Fill
                // takes the rest. If the grid has no parent, the row is created but never shown.
                grid.Parent.Controls.SetChildIndex(_totalsRow, grid.Parent.Controls.Count - 1);
            }
            grid.DataSourceChanged += delegate { Hook(); Recalculate(); };
            grid.Paint += delegate { SyncLayout(); };
            Hook();
            Recalculate();
        }

        private void Hook()
        {
            // Unsubscribing from the previous list first stops a list the grid no longer shows
            // from triggering recalculations. A source that is not an IBindingList leaves _list
            // null, and the totals are then refreshed only when the data source changes.
            if (_list != null) _list.ListChanged -= OnListChanged;
            GridDataBoundGrid grid = BoundGrid;
            _list = ListBindingHelper.GetList(grid.DataSource, grid.DataMember) as IBindingList;
            if (_list != null) _list.ListChanged += OnListChanged;
        }

        private void OnListChanged(object sender, ListChangedEventArgs e) { Recalculate(); }

        /// <summary>Sums each total column over the bound rows and fills the totals row.</summary>
        private void Recalculate()
        {
            GridDataBoundGrid grid = BoundGrid;
            _totalsRow.RowCount = 1;
            _totalsRow.ColCount = grid.ColCount;
            bool labelled = false;
            for (int c = 1; c <= grid.ColCount; c++)
            {
                string name = grid.ColIndexToName(c);
                GridColumnSummation sum;
                GridStyleInfo cell = _totalsRow[1, c];
                cell.Font.Bold = true;
                // Only columns that have a name and an entry in _totals are summed. Among the
                // other columns, the first visible one gets TotalText and the rest are cleared.
                if (name != null && _totals.TryGetValue(name, out sum))
                {
                    decimal total = 0;
                    for (int r = 1; r <= grid.RowCount; r++)
                    {
                        // Sums what the grid cells hold for rows 1 to RowCount and skips null and
                        // DBNull. Strings are parsed with the invariant culture, and a string that
                        // is not a number makes Convert.ToDecimal throw. For example, the values
                        // 10, null and 2.5 give 12.5, which the default N2 format shows as 12.50
                        // in a culture that uses a decimal point.
                        object v = grid[r, c].CellValue;
                        if (v != null && !(v is DBNull)) total += Convert.ToDecimal(v, CultureInfo.InvariantCulture);
                    }
                    sum.Total = total;
                    cell.CellValue = total.ToString(sum.Format, CultureInfo.CurrentCulture);
                }
                else if (!labelled && !grid.HideCols[c])
                {
                    cell.CellValue = TotalText;
                    labelled = true;
                }
                else cell.CellValue = null;
            }
            _totalsRow.Invalidate();
        }

        private void SyncLayout()
        {
            GridDataBoundGrid grid = BoundGrid;
            bool changed = false;
            for (int c = 1; c <= grid.ColCount; c++)
            {
                // Copies only columns 1 to ColCount, so the row-header width is not synced. It
                // invalidates only when something differed, so an unchanged grid causes no repaint
                // of the summary row.
                if (_totalsRow.ColWidths[c] != grid.ColWidths[c]) { _totalsRow.ColWidths[c] = grid.ColWidths[c]; changed = true; }
                if (_totalsRow.HideCols[c] != grid.HideCols[c]) { _totalsRow.HideCols[c] = grid.HideCols[c]; changed = true; }
            }
            if (changed) _totalsRow.Invalidate();
        }
    }
}
