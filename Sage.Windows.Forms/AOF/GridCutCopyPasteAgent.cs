/*
 * Moves whole rows of a Syncfusion grid through the Windows clipboard as tab-separated text.
 * OnActivateGrid adds menu items and a KeyDown handler, and both lead to Copy, Cut and Paste. Copy
 * and Cut write the rows chosen by RowsToCopy. Cut and Paste then change the list found by ListOf,
 * so they do nothing on a grid with no bound IBindingList. Three ClipboardOptions objects decide
 * what is offered: the menu reads them once, at activation, and the shortcuts read them at each
 * key press.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;

namespace Sage.Windows.Forms.AOF
{
    public enum ClipboardEnabledOptions
    {
        Enabled,
        Disabled
    }

    /// <summary>Whether a clipboard command is offered (Show) and usable (EnabledOption).</summary>
    public class ClipboardOptions
    {
        public ClipboardEnabledOptions EnabledOption { get; set; }
        public bool Show { get; set; } = true;
        /// <summary>
        /// A command whose Show is false gets neither a menu item nor a working shortcut, even
        /// while EnabledOption is Enabled, which is its default as the first enum value.
        /// </summary>
        internal bool Usable { get { return Show && EnabledOption == ClipboardEnabledOptions.Enabled; } }
    }

    /// <summary>
    /// Cut, copy and paste of whole grid rows as tab-separated text (visible columns), from a context menu and
    /// Ctrl+X / Ctrl+C / Ctrl+V. Cut removes the rows from the bound list, paste adds rows to it, where the list allows.
    /// </summary>
    public class GridCutCopyPasteAgent : GridAgent
    {
        private readonly ClipboardOptions _cut = new ClipboardOptions();
        private readonly ClipboardOptions _copy = new ClipboardOptions();
        private readonly ClipboardOptions _paste = new ClipboardOptions();

        public ClipboardOptions CutOptions { get { return _cut; } }
        public ClipboardOptions CopyOptions { get { return _copy; } }
        public ClipboardOptions PasteOptions { get { return _paste; } }

        protected override void OnActivateGrid()
        {
            // An existing context menu is kept and the items are appended to it. Show and
            // EnabledOption are read here only once, so changing them later does not change the
            // menu items.
            ContextMenuStrip menu = Grid.ContextMenuStrip ?? new ContextMenuStrip();
            AddItem(menu, "Cu&t", _cut, Cut);
            AddItem(menu, "&Copy", _copy, Copy);
            AddItem(menu, "&Paste", _paste, Paste);
            Grid.ContextMenuStrip = menu;
            Grid.KeyDown += delegate(object s, KeyEventArgs e)
            {
                // e.Control is also true with Shift or Alt held, so Ctrl+Shift+C copies as well.
                if (!e.Control) return;
                if (e.KeyCode == Keys.C && _copy.Usable) Copy();
                else if (e.KeyCode == Keys.X && _cut.Usable) Cut();
                else if (e.KeyCode == Keys.V && _paste.Usable) Paste();
            };
        }

        private static void AddItem(ContextMenuStrip menu, string text, ClipboardOptions options, Action action)
        {
            if (!options.Show) return;
            ToolStripItem item = menu.Items.Add(text, null, delegate { action(); });
            item.Enabled = options.EnabledOption == ClipboardEnabledOptions.Enabled;
        }

        private int[] RowsToCopy()
        {
            int[] rows = Grid.SelectedRowIndexes;
            // Row 0 is the column header, so with no selected rows only a current cell on a data
            // row supplies a row; otherwise the array is empty.
            if (rows.Length == 0 && Grid.CurrentCell.RowIndex >= 1) rows = new int[] { Grid.CurrentCell.RowIndex };
            return rows;
        }

        private void Copy()
        {
            // Each row becomes its visible column texts joined by tabs and ended by CRLF. Two
            // rows, with columns A and B shown and C hidden, give a1 tab b1 CRLF a2 tab b2 CRLF.
            // With no rows the clipboard keeps what it had.
            StringBuilder sb = new StringBuilder();
            foreach (int row in RowsToCopy())
            {
                bool first = true;
                for (int c = 1; c <= Grid.ColCount; c++)
                {
                    if (Grid.HideCols[c]) continue;
                    if (!first) sb.Append('\t');
                    sb.Append(Grid[row, c].Text);
                    first = false;
                }
                sb.Append("\r\n");
            }
            if (sb.Length > 0) Clipboard.SetText(sb.ToString());
        }

        private void Cut()
        {
            IBindingList list = ListOf();
            // Grid row r holds list item r - 1. The rows are copied before any removal. They are
            // then removed from the last array entry backwards, so that, with ascending indexes,
            // each removal leaves the positions still to be removed unchanged.
            if (list == null || !list.AllowRemove) return;
            Copy();
            int[] rows = RowsToCopy();
            for (int i = rows.Length - 1; i >= 0; i--) list.RemoveAt(rows[i] - 1);
        }

        private void Paste()
        {
            IBindingList list = ListOf();
            if (list == null || !list.AllowNew || !Clipboard.ContainsText()) return;
            // Empty lines are dropped, so the CRLF that Copy puts after the last row adds no item.
            foreach (string line in Clipboard.GetText().Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] values = line.Split('\t');
                PropertyDescriptorCollection props = ListBindingHelper.GetListItemProperties(list);
                object item = list.AddNew();
                // Values go to the visible columns in the same order Copy writes them, so copied
                // rows paste back into the same properties. v advances even for an unmatched or
                // read-only property. Hidden columns take no value, surplus values are ignored,
                // and missing values leave the new item's defaults.
                int v = 0;
                for (int c = 1; c <= Grid.ColCount && v < values.Length; c++)
                {
                    if (Grid.HideCols[c]) continue;
                    PropertyDescriptor pd = props.Find(BoundGrid.ColIndexToName(c), true);
                    // The text is converted to the property's type, with Nullable unwrapped, so
                    // "12" becomes 12 for an int? property. BoundGrid cannot be null here, because
                    // ListOf returned a list. A value that Convert.ChangeType cannot convert
                    // throws out of Paste after AddNew has already added the item.
                    if (pd != null && !pd.IsReadOnly) pd.SetValue(item, Convert.ChangeType(values[v], Nullable.GetUnderlyingType(pd.PropertyType) ?? pd.PropertyType));
                    v++;
                }
                IEditableObject edit = item as IEditableObject;
                if (edit != null) edit.EndEdit();
            }
        }

        private IBindingList ListOf()
        {
            // Returns null when BoundGrid is null or when the list that DataSource and DataMember
            // resolve to is not an IBindingList.
            return BoundGrid == null ? null : ListBindingHelper.GetList(BoundGrid.DataSource, BoundGrid.DataMember) as IBindingList;
        }
    }
}
