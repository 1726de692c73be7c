using CommonResources = VelraZo.DMCommon.Resources.DMCommon;

namespace VelraZo.DMCommon
{
    /// <summary>
    /// Constants for phase 5.4 and above
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Error message when a file to an expected path is not found
        /// </summary>
        public static string MsgCannotFindFile
        {
            // The text is looked up through the resource class on each access, so it follows the
            // UI culture in effect at that time.
            get { return CommonResources.msgCannotFindFile; }
        }
    }
}
