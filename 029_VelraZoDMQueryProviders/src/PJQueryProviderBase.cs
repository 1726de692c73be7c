namespace VelraZo.DMQueryProviders
{
	using VelraZo.DMQuery;
	using VelraZo.DMServiceExtensions;
	using VelraZo.DMCommon;

	using Sage.Diagnostics;
	using Sage.AOF;
	/// <summary>
	/// Base class for the Project Management query providers.
	/// </summary>
	public abstract class PJQueryProviderBase : QueryProviderBase
	{
		#region Constructor

		protected PJQueryProviderBase( string dataFolder, string uid, string pwd, short fileNum, short recordNum, VelraZo.DMBusiness.DocumentManager dm)
			: base(dataFolder, uid, pwd, fileNum, recordNum, dm)
		{
		}
		
		#endregion
		
		//abstract AddQueryConditions method to be implemented by subclasses
		public abstract override void AddQueryConditions(Query q);
		
		/// <summary>
		/// Maps a job id stored on a record to the job number used by the TS_JC_Job column.
		/// </summary>
		protected string GetPJJobNum(string jid)
		{
			// The using block releases the parameter set even if the procedure call throws.
			using (WorkingSet ws = new WorkingSet())
			{
				ws.AddValue("@id", jid);
				// The "as" cast yields null when the procedure returns nothing or a non-string
				// value, and callers pass that null on.
				return GetScalarData("spPJJobNum", ws) as string;
			}
		}
	}
}
