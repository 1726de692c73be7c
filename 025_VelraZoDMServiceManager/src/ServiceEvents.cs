namespace VelraZo.DMServiceManager
{
	/// <summary>
	/// ServiceEvents, names of events broadcast through the service manager.
	/// </summary>
	public sealed class ServiceEvents 
	{
		/// <summary>
		/// Event names are sent as message ids through SendServiceEvent, so receivers must match
		/// these strings exactly.
		/// </summary>
		public const string UpdatedAccountingConnection = "UpdatedAccountingConnection";
		public const string UpdatedCustomDescriptions = "UpdatedCustomDescriptions";
	}
}
