using System;
using System.Windows.Forms;
using System.Collections;

using VelraZo.DMIndex;
using VelraZo.DMItems;
using VelraZo.DMItemLists;
using VelraZo.DMData;
using VelraZo.DMBusiness;
using VelraZo.DMPresentation;

namespace VelraZo.DMPresentation
{
	/// <summary>
	/// This class inherits OPeratorListIndexControl and configures it to
	/// use logon IDs for the values
	/// </summary>
	public class OperatorLogonListIndexControl : OperatorListIndexControl
	{
		public OperatorLogonListIndexControl(Index index, DocumentManager dm)
			: base(index, dm)
		{
		}

		/// <summary>
		/// Choices follow the configured operator order; with no operators the list is empty.
		/// </summary>
		override protected IList CreateOperatorList()
		{
			ArrayList l = new ArrayList();
			foreach (DMOperator op in DocumentManager.Settings.OperatorList)
			{
				// Only the logon ID goes into each item, so the chosen value is the logon ID.
				l.Add(new DisplayItem(op.LogonId));
			}

			return l;
		}
	}
}
