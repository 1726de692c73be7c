/*
 * Abstract index control that forwards its index and manager to IndexControlBase, and requires
 * subclasses to implement GetListData.
 */
using VelraZo.DMBusiness;
using VelraZo.DMIndex;

namespace VelraZo.DMPresentation
{
	public abstract class ListControl : IndexControlBase
	{
					
		protected ListControl(VelraZo.DMIndex.Index index, DocumentManager dm)
            : base(index, dm)
		{
		}

		protected abstract void GetListData();
	}
}
