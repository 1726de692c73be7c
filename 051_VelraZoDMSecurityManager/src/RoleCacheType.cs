namespace VelraZo.DMSecurityManager
{
	/// <summary>
	/// The three role views kept by SageSecurityCache.
	/// </summary>
	public enum RoleCacheType
	{
		AllRoles,
		DisplayedNonSystemRoles,
		SecurableDmRoles
	}
}
