using System;
using System.Collections.Specialized;
using Syncfusion.Windows.Forms.Grid;

namespace Sage.Windows.Forms.AOF
{
    /// <summary>Helpers over a data-bound grid's columns.</summary>
    public static class GridUtility
    {
        /// <summary>Hides the columns whose mapping names are listed.</summary>
        public static void HideControlColumns(GridDataBoundGrid grid, StringCollection mappingNames)
        {
            foreach (string name in mappingNames)
            {
                int col = grid.NameToColIndex(name);
                if (col > 0) grid.HideCols[col] = true;
            }
        }

        /// <summary>Grid column (1-based) whose header text is <paramref name="columnName"/> (else whose mapping name is), or -1.</summary>
        public static int GetColumnIndex(GridDataBoundGrid grid, string columnName)
        {
            for (int c = 1; c <= grid.ColCount; c++)
                if (string.Equals(grid[0, c].Text, columnName, StringComparison.OrdinalIgnoreCase)) return c;
            return grid.NameToColIndex(columnName);
        }
    }
}
