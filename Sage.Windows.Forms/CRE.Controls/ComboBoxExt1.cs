/*
 * Lets a combo box whose list is a Syncfusion GridListControl or a ListBox read its items, copy
 * the selected item into its text, and widen its drop-down to fit. ComboBoxExt1 answers ItemCount
 * and GetItemText from whichever list it holds. ComboBoxExt1BestFitAdapter hooks BeforePopup on
 * the combos added to it. BestFitAgent finds such an adapter in the working set and calls Attach,
 * which only hooks the combos already added.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Sage.AOF;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Tools;

namespace Sage.Windows.Forms.CRE.Controls
{
    /// <summary>A combo whose list control is supplied by its owner (e.g. a GridListControl); keeps a SavedValue.</summary>
    public class ComboBoxExt1 : ComboBoxBase
    {
        /// <summary>Text kept by the owner (e.g. the value before editing).</summary>
        public string SavedValue { get; set; }

        protected override int ItemCount
        {
            get
            {
                GridListControl grid = ListControl as GridListControl;
                if (grid != null) return grid.Count;
                ListBox list = ListControl as ListBox;
                // Any other kind of list control, or no list at all, counts as empty, so
                // UpdateText does nothing for it.
                return list == null ? 0 : list.Items.Count;
            }
        }

        protected override string GetItemText(int index)
        {
            GridListControl grid = ListControl as GridListControl;
            if (grid != null) return grid.GetItemText(index);
            ListBox list = ListControl as ListBox;
            return list == null ? "" : list.GetItemText(list.Items[index]);
        }

        /// <summary>Sets the text from the list's selected item; raises SelectionChangeCommitted when asked.</summary>
        public void UpdateText(bool raiseEvents)
        {
            int index = ListControl == null ? -1 : ListControl.SelectedIndex;
            // With no list, no selection (-1) or an index past ItemCount, Text is left unchanged
            // and no event is raised.
            if (index < 0 || index >= ItemCount) return;
            Text = GetItemText(index);
            if (raiseEvents) OnSelectionChangeCommitted(EventArgs.Empty);
        }
    }

    /// <summary>Widens the drop-downs of its combos to their widest item text when they open.</summary>
    public class ComboBoxExt1BestFitAdapter
    {
        private readonly List<ComboBoxExt1> _combos = new List<ComboBoxExt1>();

        public void AddComboBox(ComboBoxExt1 combo) { _combos.Add(combo); }

        internal void Attach()
        {
            foreach (ComboBoxExt1 combo in _combos)
            {
                ComboBoxExt1 c = combo;
                // Removing the handler before adding it keeps a second Attach from hooking the
                // same handler twice. Combos added after Attach are not hooked until Attach runs
                // again.
                c.PopupContainer.BeforePopup -= OnBeforePopup;
                c.PopupContainer.BeforePopup += OnBeforePopup;
            }
        }

        private void OnBeforePopup(object sender, CancelEventArgs e)
        {
            foreach (ComboBoxExt1 combo in _combos)
            {
                if (combo.PopupContainer != sender) continue;
                GridListControl grid = combo.ListControl as GridListControl;
                // Returning here ends the whole search, so a matched combo whose list is not a
                // GridListControl keeps its drop-down width.
                if (grid == null) return;
                int width = 0;
                for (int c = 1; c <= grid.Grid.ColCount; c++)
                {
                    int col = 0;
                    // Row 0, the header, is measured too. Each column gets its widest text plus 8
                    // pixels, and column 0 is left alone.
                    for (int r = 0; r <= grid.Grid.RowCount; r++)
                        col = Math.Max(col, TextRenderer.MeasureText(grid.Grid[r, c].Text, grid.Font).Width + 8);
                    grid.Grid.ColWidths[c] = col;
                    width += col;
                }
                // The drop-down only ever grows. For example, with columns of 60 and 90 and a
                // DropDownWidth of 120, the sum of 150 is larger, so the width becomes 150 plus
                // the scroll-bar width (167 with a 17-pixel bar). On the next popup, 150 is not
                // larger than 167, so the width stays.
                if (width > combo.DropDownWidth) combo.DropDownWidth = width + SystemInformation.VerticalScrollBarWidth;
            }
        }
    }

    /// <summary>Activates the best-fit adapter found in the working set under BestFitAdapterName.</summary>
    public class BestFitAgent : Agent
    {
        public string BestFitAdapterName { get; set; }

        protected override void OnActivate()
        {
            ComboBoxExt1BestFitAdapter adapter = workingSet.GetValue(BestFitAdapterName) as ComboBoxExt1BestFitAdapter;
            // Both a missing name and an entry of another type end here.
            if (adapter == null) throw new InvalidOperationException("BestFitAgent: no adapter named " + BestFitAdapterName + " in the working set.");
            adapter.Attach();
        }
    }
}
