/*
 * UI tests for combo box, grid, dialog and user-list extensions. They run on an STA thread because
 * WinForms controls need one. A one-time setup points DM_DATA_ROOT at a new temporary folder and
 * writes an icon file where the tsPath URL resolves. Most tests call protected members through
 * reflection instead of sending real input, for example ProcessCmdKey, PerformTextAutoComplete and
 * Control.OnMouseDown. Results are read from control text, the bound data source or grid cells.
 * Table builds the small data sets that the combos and grids are bound to.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Windows.Forms;
using NUnit.Framework;
using Sage.ApplicationServices.UI;
using Sage.AOF;
using Sage.Network;
using Sage.Windows.Forms;
using Sage.Windows.Forms.SyncfusionExtensions;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Tools;
using VelraZo.DMUIExtensions;

namespace WinFormsExtensions.Tests
{
    [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
    public class WinFormsExtensionsTests
    {
        [OneTimeSetUp]
        public void DataRoot()
        {
            // A new GUID on each run keeps this fixture's data apart from other runs.
            string root = Path.Combine(Path.GetTempPath(), "winformsext-" + Guid.NewGuid().ToString("N"));
            // The variable is set before the icon path is resolved below.
            Environment.SetEnvironmentVariable("DM_DATA_ROOT", root);
            string ico = Sage.Configuration.Paths.ResolveUrl("tsPath://Accounting.System/DM.ico");
            Directory.CreateDirectory(Path.GetDirectoryName(ico));
            using (FileStream fs = File.Create(ico)) SystemIcons.Application.Save(fs);
        }

        /// <summary>
        /// Builds a two-column table from alternating values, taking each column's type from the
        /// first pair; pairs must have an even count and consistent types, and an empty array
        /// throws at pairs[0]. For example, ("Code", "Name", "a", "x", "b", "y") gives the rows (a,
        /// x) and (b, y).
        /// </summary>
        private static DataTable Table(string col1, string col2, params object[] pairs)
        {
            DataTable t = new DataTable();
            t.Columns.Add(col1, pairs[0].GetType());
            t.Columns.Add(col2, pairs[1].GetType());
            for (int i = 0; i < pairs.Length; i += 2) t.Rows.Add(pairs[i], pairs[i + 1]);
            return t;
        }

        [Test]
        public void ListProviderCombo_FindItemTakenOverByHandler()
        {
            ListProviderCombo combo = new ListProviderCombo();
            combo.DataSource = Table("Code", "Name", "ab1", "x", "abc", "y", "b", "z");
            // The handler claims only the prefix "ab"; for that prefix it returns index 1 and
            // replaces the prefix with "abc".
            combo.HandleFindItem += delegate(object s, FindItemEventArgs e)
            {
                e.FindHandled = e.Prefix == "ab";
                e.FindIndex = 1;
                e.Prefix = "abc";
            };
            Assert.AreEqual(1, combo.FindItem("ab"));
            // The replaced prefix is expected in ComboDropDown's private m_strTextToSearch, which
            // is read by reflection.
            Assert.AreEqual("abc", typeof(ComboDropDown).GetField("m_strTextToSearch", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(combo));
            // left unhandled: the base search runs from the top
            Assert.AreEqual(2, combo.FindItem("b"));
            // typing "b" after "a": the handler's item text is shown with its prefix "abc" kept unselected
            combo.Text = "a";
            // The caret sits after "a", so the typed "b" makes the prefix "ab", which is the one
            // the handler claims.
            combo.TextBox.SelectionStart = 1;
            typeof(ListProviderCombo).GetMethod("PerformTextAutoComplete", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(combo, new object[] { new KeyPressEventArgs('b') });
            Assert.AreEqual("abc", combo.Text);
            Assert.AreEqual(3, combo.TextBox.SelectionStart);
        }

        [Test]
        public void ComboBoxAdv1_SwallowsKeysAtMaxLength()
        {
            // The text already fills MaxLength.
            ComboBoxAdv1 combo = new ComboBoxAdv1 { MaxLength = 3, Text = "abc" };
            MethodInfo cmdKey = typeof(ComboBoxAdv1).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance);
            // An empty Message is enough, because only the key data changes between calls.
            Message msg = new Message();
            // At full length a character key is reported as handled and so swallowed, while a
            // navigation key such as Left still passes.
            Assert.IsTrue((bool)cmdKey.Invoke(combo, new object[] { msg, Keys.D }));
            Assert.IsFalse((bool)cmdKey.Invoke(combo, new object[] { msg, Keys.Left }));
            combo.Text = "ab";
            // Below MaxLength the same key is not swallowed.
            Assert.IsFalse((bool)cmdKey.Invoke(combo, new object[] { msg, Keys.D }));
        }

        [Test]
        public void UsersList_ReturnsSelectedDomainUserOnOk()
        {
            // Under Mono the current identity has no domain part: the local machine's users are listed.
            string domain = DomainUserUtility.DomainNameFromFullUserName(WindowsIdentity.GetCurrent().Name);
            IUserCollection users = new NetworkInfo().Users;
            // The same domain's users are loaded here for comparison with what the dialog lists.
            users.Populate(domain);
            using (UsersList dialog = new UsersList())
            {
                GridDataBoundGrid grid = (GridDataBoundGrid)dialog.Controls.Find("usersGridDataBoundGrid", true)[0];
                // The move and click wait for Shown, so the dialog is on screen; BeginInvoke posts
                // the click so that ShowDialog's own loop runs it.
                dialog.Shown += delegate
                {
                    // Row 0 is the header, so row users.Count is the last user.
                    grid.CurrentCell.MoveTo(users.Count, 1);
                    dialog.BeginInvoke(new MethodInvoker(((Button)dialog.AcceptButton).PerformClick));
                };
                Assert.AreEqual(DialogResult.OK, dialog.ShowDialog());
                string last = users.Cast<IUser>().Last().Name;
                // The selected user must combine domain and name the same way DomainUserUtility
                // does.
                Assert.AreEqual(DomainUserUtility.FullUserNameFromUserAndDomain(domain, last), dialog.SelectedUser);
            }
        }

        [Test]
        public void DistributionDetailDialog_BuildsGridWithTotalsRow()
        {
            // Memo has no IsDefault attribute in the XML below and is expected to be hidden.
            DataTable data = Table("Account", "Amount", "4000", 100.5, "5000", 250.25);
            data.Columns.Add("Memo");
            string xml = "<ColumnDefinitions><Column HeaderText='Acct' MappingName='Account' IsDefault='true'/>" +
                "<Column HeaderText='Amt' MappingName='Amount' IsDefault='true' AddTotal='true'/>" +
                "<Column HeaderText='Memo' MappingName='Memo'/></ColumnDefinitions>";
            using (DistributionDetailDialog dialog = new DistributionDetailDialog(data, xml))
            {
                GridDataBoundGrid grid = (GridDataBoundGrid)dialog.Controls.Find("DistDetails", true)[0];
                GridControl totals = (GridControl)dialog.Controls.Find("DistDetailsTotalsRow", true)[0];
                // Row 0 holds headers; column 2 is Amount, shown under its HeaderText "Amt".
                Assert.AreEqual("Amt", grid[0, 2].Text);
                Assert.AreEqual("250.25", grid[2, 2].Text);
                // Column 3 is Memo.
                Assert.IsTrue(grid.HideCols[3]);
                // 100.5 + 250.25 = 350.75, formatted with N2 in the current culture so the check
                // matches whatever separators the grid uses.
                Assert.AreEqual(350.75m.ToString("N2"), totals[1, 2].Text);
                // Adding a row to the bound table must update the totals row: 350.75 + 1.0 =
                // 351.75.
                data.Rows.Add("6000", 1.0);
                Assert.AreEqual(351.75m.ToString("N2"), totals[1, 2].Text);
            }
        }

        [Test]
        public void ComboExtColumnSortAgent_SortsOnHeaderClick()
        {
            MultiColumnComboBox combo = new MultiColumnComboBox();
            // Codes are strings: text order is 10, 100, 9, while numeric order is 9, 10, 100.
            DataTable data = Table("Code", "Name", "10", "ten", "9", "nine", "100", "hundred");
            combo.DataSource = data;
            GridListControl list = (GridListControl)combo.ListControl;
            list.Size = new Size(200, 100);
            // UseNumericStringSort makes the agent compare the code strings as numbers.
            ComboExtColumnSortAgent agent = new ComboExtColumnSortAgent { ComboBoxReference = combo, UseNumericStringSort = true };
            agent.Activate(new WorkingSet());
            MethodInfo mouseDown = typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
            Func<string> codes = () => string.Join(",", ((DataTable)list.DataSource).Rows.Cast<DataRow>().Select(r => (string)r["Code"]));

            // y = 5 falls in the header row over the first column.
            mouseDown.Invoke(list.Grid, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 10, 5, 0) });
            Assert.AreEqual("9,10,100", codes());
            // A second click on the same header reverses the order.
            mouseDown.Invoke(list.Grid, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 10, 5, 0) });
            Assert.AreEqual("100,10,9", codes());
            // a click on a data row is not a sort: it picks the row
            mouseDown.Invoke(list.Grid, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 10, 30, 0) });
            Assert.AreEqual("100,10,9", codes());
            // y = 30 falls on the first data row, which holds 100 after the descending sort.
            Assert.AreEqual("100", combo.Text);
        }

        [Test]
        public void ComboExtColumnSortAgent_IgnoresAClickOnTheRowHeaderCell()
        {
            MultiColumnComboBox combo = new MultiColumnComboBox();
            combo.DataSource = Table("Code", "Name", "10", "ten", "9", "nine");
            GridListControl list = (GridListControl)combo.ListControl;
            list.Size = new Size(200, 100);
            // With row headers on, x = 5, y = 5 lands in the corner cell, which is not a column
            // header, so the order must stay as bound.
            list.Grid.Properties.RowHeaders = true;
            new ComboExtColumnSortAgent { ComboBoxReference = combo }.Activate(new WorkingSet());
            MethodInfo mouseDown = typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);

            mouseDown.Invoke(list.Grid, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
            Assert.AreEqual("10,9", string.Join(",", ((DataTable)list.DataSource).Rows.Cast<DataRow>().Select(r => (string)r["Code"])));
        }
    }
}
