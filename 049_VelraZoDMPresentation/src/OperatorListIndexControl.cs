using System;
using System.Collections;
using VelraZo.DMBusiness;
using VelraZo.DMIndex;
using VelraZo.DMItems;

namespace VelraZo.DMPresentation
{
	/// <summary>
	/// Drop-down list field whose choices are the configured operators, shown by name with their
	/// framework user id as the value. Subclasses choose other values by overriding
	/// CreateOperatorList.
	/// </summary>
	public class OperatorListIndexControl : DotNetListIndexControl
	{
		public OperatorListIndexControl(Index index, DocumentManager dm) : base(index, dm)
		{
		}

		protected override IList CreateListItems()
		{
			return CreateOperatorList();
		}

		protected virtual IList CreateOperatorList()
		{
			ArrayList l = new ArrayList();
			foreach (DMOperator op in DocumentManager.Settings.OperatorList)
			{
				l.Add(new DisplayItem(op.ToString(), op.SageUserId));
			}
			return l;
		}
	}
}
