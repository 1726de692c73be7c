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
		Global
	}

	#endregion
}
