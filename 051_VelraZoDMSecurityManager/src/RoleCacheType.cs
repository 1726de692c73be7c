namespace VelraZo.DMSecurityManager
{
	/// <summary>
	/// The three role views kept by SageSecurityCache.
	/// </summary>
	public enum RoleCacheType
	{
		AllRoles,
		DisplayedNonSystemRoles,
		SecurableDmRoles,
		// the names the DM screens (049) use
		SystemRoleCache = AllRoles, Setup = SecurableDmRoles
	}
}
