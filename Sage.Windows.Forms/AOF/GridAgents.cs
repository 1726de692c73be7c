using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Sage.AOF;
using Syncfusion.Windows.Forms.Grid;

namespace Sage.Windows.Forms.AOF
{
    /// <summary>An agent that works on Windows Forms controls.</summary>
    public abstract class WindowsFormsAgent : Agent
    {
    }

    /// <summary>An agent that works on one grid: given directly, or found in the working set under GridName.</summary>
    public abstract class GridAgent : WindowsFormsAgent
    {
        private GridControlBase _grid;

        public GridControlBase Grid { get { return _grid; } set { _grid = value; } }

        public string GridName { get; set; }

        protected GridDataBoundGrid BoundGrid { get { return _grid as GridDataBoundGrid; } }

        protected override void OnActivate()
        {
            if (_grid == null && !string.IsNullOrEmpty(GridName)) _grid = workingSet.GetValue(GridName) as GridControlBase;
            if (_grid == null) throw new InvalidOperationException(GetType().Name + ": no grid to work on.");
            OnActivateGrid();
        }

        protected abstract void OnActivateGrid();
    }

    /// <summary>Ordered collection of agents a grid component activates.</summary>
    public class GridAgentCollection : CollectionBase
    {
        public int Add(Agent agent) { return List.Add(agent); }
        public Agent this[int index] { get { return (Agent)List[index]; } }
    }

    public enum RowSelectionModes
    {
        None,
        SingleSelect,
        MultiSelect
    }

    public enum ColumnHelpType
    {
        HTML,
        WinHelp
    }

    /// <summary>Help topic of one grid column (by mapping name).</summary>
    public class ColumnHelp
    {
        public string ColumnName { get; set; }
        public string HelpFile { get; set; }
        public string HelpPage { get; set; }
        public ColumnHelpType HelpType { get; set; }
        public int MajorID { get; set; }
        public int MinorID { get; set; }
    }

    /// <summary>Column help of a grid; a column without its own HelpFile uses the grid's.</summary>
    public class GridHelp
    {
        private readonly List<ColumnHelp> _columns = new List<ColumnHelp>();
        public string HelpFile { get; set; }
        public List<ColumnHelp> ColumnHelp { get { return _columns; } }

        public ColumnHelp Find(string columnName)
        {
            return _columns.Find(c => string.Equals(c.ColumnName, columnName, StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>
    /// General grid facilities: the last visible column fills the grid's width (FillLastColumn), columns sized to their
    /// header and contents (ResizeToFit), the row-header width, Ctrl+A selects every row (SelectAll) and F1 shows the
    /// current column's help from the GridHelp found in the working set under the name in GridHelp.
    /// </summary>
    public class GridFacilitiesAgent : GridAgent
    {
        public GridControlBase GridReference { get { return Grid; } set { Grid = value; } }
        public bool FillLastColumn { get; set; }
        public bool ResizeToFit { get; set; }
        public bool SelectAll { get; set; }
        public int RowHeaderWidth { get; set; }
        public string GridHelp { get; set; }
        public string ControlColumns { get; set; }
        public string RequiredColumns { get; set; }
        public string BufferColumn { get; set; }

        protected override void OnActivateGrid()
        {
            if (RowHeaderWidth > 0 && Grid.Properties.RowHeaders) Grid.ColWidths[0] = RowHeaderWidth;
            if (ResizeToFit) SizeColumnsToFit();
            if (FillLastColumn)
            {
                Grid.Resize += delegate { FitLastColumn(); };
                Grid.Paint += delegate { FitLastColumn(); };
            }
            Grid.KeyDown += delegate(object s, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.A && e.Control && SelectAll) { Grid.SelectRows(1, Grid.RowCount, false); e.Handled = true; }
                else if (e.KeyCode == Keys.F1) e.Handled = ShowColumnHelp();
            };
        }

        private void SizeColumnsToFit()
        {
            using (Graphics g = Grid.CreateGraphics())
                for (int c = 1; c <= Grid.ColCount; c++)
                {
                    int width = 0;
                    for (int r = 0; r <= Math.Min(Grid.RowCount, 200); r++)
                        width = Math.Max(width, TextRenderer.MeasureText(g, Grid[r, c].Text, Grid.Font).Width + 8);
                    if (width > 0) Grid.ColWidths[c] = width;
                }
        }

        private bool ShowColumnHelp()
        {
            GridHelp help = string.IsNullOrEmpty(GridHelp) || !workingSet.Contains(GridHelp) ? null : workingSet.GetValue(GridHelp) as GridHelp;
            GridDataBoundGrid bound = BoundGrid;
            if (help == null || bound == null) return false;
            ColumnHelp column = help.Find(bound.ColIndexToName(Grid.CurrentCell.ColIndex));
            string file = column == null || string.IsNullOrEmpty(column.HelpFile) ? help.HelpFile : column.HelpFile;
            if (column == null || string.IsNullOrEmpty(file)) return false;
            Help.ShowHelp(Grid, file, HelpNavigator.Topic, column.HelpPage);
            return true;
        }

        private void FitLastColumn()
        {
            int last = -1, used = Grid.Properties.RowHeaders ? Grid.ColWidths[0] : 0;
            for (int c = 1; c <= Grid.ColCount; c++)
            {
                if (Grid.HideCols[c]) continue;
                if (last > 0) used += Grid.ColWidths[last];
                last = c;
            }
            int fill = Grid.ClientSize.Width - used - 2;
            if (last > 0 && fill > Grid.ColWidths.DefaultSize / 2 && Grid.ColWidths[last] != fill)
            {
                Grid.ColWidths[last] = fill;
                Grid.Invalidate();
            }
        }
    }

    /// <summary>Makes the grid read-only with whole-row selection.</summary>
    public class GridReadOnlyAgent : GridAgent
    {
        protected override void OnActivateGrid()
        {
            Grid.ReadOnly = true;
            GridDataBoundGrid bound = BoundGrid;
            if (bound != null) bound.EnableAddNew = bound.EnableEdit = bound.EnableRemove = false;
            if (Grid.ListBoxSelectionMode == SelectionMode.None) Grid.ListBoxSelectionMode = SelectionMode.One;
        }

        /// <summary>Makes a data row (1-based) the current and only selected row; false when there is no such row.</summary>
        public bool SelectRow(int rowIndex)
        {
            if (Grid == null || rowIndex < 1 || rowIndex > Grid.RowCount) return false;
            Grid.CurrentCell.MoveTo(rowIndex, 1);
            Grid.SelectRows(rowIndex, rowIndex, false);
            return true;
        }
    }
}
