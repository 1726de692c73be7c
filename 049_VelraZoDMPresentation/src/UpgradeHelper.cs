namespace VelraZo.DMPresentation
{
	/// <summary>
	/// Limits that apply when DM operators are moved to framework security users.
	/// </summary>
	public static class UpgradeHelper
	{
		/// <summary>Longest user name created for an operator: the operator-name limit of the settings (30).</summary>
		public const int LegacyMaxSecurityIdLength = 30;
	}
}
