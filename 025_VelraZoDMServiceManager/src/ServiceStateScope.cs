namespace VelraZo.DMServiceManager
{
	#region Service Manager Enums

	/// <summary>
	/// None is never handled by ServiceState; passing it acts as Global in most methods.
	/// </summary>
	public enum ServiceStateScope
	{
		None,
		Local,
		Global,
		// The per-request state of one service call (the names 047 uses): the local state.
		Request = Local, ServiceChain = Local
	}

	#endregion
}
