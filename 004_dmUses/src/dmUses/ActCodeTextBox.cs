using System.Windows.Forms;

namespace dmUses
{
	/// <summary>
	/// The first of the four 5-character activation code boxes. A whole code pasted into it with
	/// Ctrl+V ("ABCDE-FGHIJ-KLMNO-PQRST" or the 20 characters without dashes) is spread over the
	/// four boxes; anything else is pasted as into a plain text box.
	/// </summary>
	internal class ActCodeTextBox : TextBox
	{
		private readonly TextBox[] _boxes;

		public ActCodeTextBox(TextBox box2, TextBox box3, TextBox box4)
		{
			_boxes = new TextBox[] { this, box2, box3, box4 };
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (keyData == (Keys.Control | Keys.V) && Clipboard.ContainsText())
			{
				string code = Clipboard.GetText().Trim().Replace("-", "");
				if (code.Length == 5 * _boxes.Length)
				{
					for (int i = 0; i < _boxes.Length; i++)
						_boxes[i].Text = code.Substring(5 * i, 5);
					_boxes[_boxes.Length - 1].Focus();
					return true;
				}
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}
	}
}
