// Stand-in for the grid suite's style base namespace (Syncfusion.Styles).
namespace Syncfusion.Styles
{
    /// <summary>How one style is applied to another.</summary>
    public enum StyleModifyType { Override, ApplyNew }
}
