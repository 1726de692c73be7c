namespace VelraZo.DMPresentation
{
	/// <summary>
	/// Class for constants that are used between pages in the security configuration utility dialog from the Wizard Framework
	/// </summary>
	public static class SecurityUpgradeConstants
	{
		/// <summary>
		/// Wizard pages use these keys to share values with each other, so a changed value must
		/// change on every page.
		/// </summary>
		public static string PageStatusKey { get { return "PageStatus"; } }
		public static string PageMapDmOpsToSageUsersKey { get { return "PageMapDmOpsToSageUsers"; } }
	}
}
