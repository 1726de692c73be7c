/*
 * Two Syncfusion grid list controls that each override CreateGridChild to use
 * ListProviderGridListControlChild, so the drop-down grid part and the list box share its
 * mouse-down handling.
 */
namespace Sage.Windows.Forms.SyncfusionExtensions
{
    using Syncfusion.Windows.Forms.Grid;
    using Syncfusion.Windows.Forms.Tools;

    public class ListProviderGridListControlPart : GridDropDownGridListControlPart
    {
        public ListProviderGridListControlPart()
        { }

        protected override GridListControlChild CreateGridChild()
        {
            return new ListProviderGridListControlChild(this);
        }
    }

    public class ListProviderGridListBox : GridListBox
    {
        public ListProviderGridListBox()
        { }

        protected override GridListControlChild CreateGridChild()
        {
            return new ListProviderGridListControlChild(this);
        }
    }
}
