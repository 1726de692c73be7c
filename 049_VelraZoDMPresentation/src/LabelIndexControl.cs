using System;
using System.Windows.Forms;
using VelraZo.DMBusiness;
using VelraZo.DMIndex;

namespace VelraZo.DMPresentation
{
	/// <summary>
	/// Read-only index field: the value is shown as the text of a label and cannot be edited.
	/// </summary>
	public class LabelIndexControl : IndexControlBase
	{
		public LabelIndexControl(Index index, DocumentManager dm) : base(index, dm)
		{
			Label label = new Label();
			label.Name = index.Id;
			label.AutoEllipsis = true;
			label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			SetInnerControl(label);
		}

		public override string Value
		{
			get { return InnerControl.Text; }
			set { InnerControl.Text = value; }
		}

		public override object CypressValue
		{
			get { return (Value == null) ? String.Empty : Value; }
		}
	}
}
