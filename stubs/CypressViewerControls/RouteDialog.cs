// Stands in for the route dialog of the document server's viewer controls (InvokeRoute): lists the
// inboxes of the recipients in the vault's address book; the user picks the one the current
// document goes to.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CypressViewerControls
{
	public class RouteDialog : Form
	{
		readonly List<string[]> targets;
		readonly ListBox list = new ListBox();

		public RouteDialog(List<string[]> targets)
		{
			this.targets = targets;
			Text = "Route";
			ClientSize = new Size(320, 220);
			StartPosition = FormStartPosition.CenterParent;
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
			list.Dock = DockStyle.Fill;
			foreach (string[] target in targets)
				list.Items.Add(target[0] + " / " + target[1]);
			list.DoubleClick += delegate { if (list.SelectedIndex >= 0) DialogResult = DialogResult.OK; };
			Controls.Add(list);
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>The recipient and inbox picked ({ recipient, inbox }), else null.</summary>
		public string[] Target
		{
			get { return list.SelectedIndex < 0 ? null : targets[list.SelectedIndex]; }
		}
	}
}
