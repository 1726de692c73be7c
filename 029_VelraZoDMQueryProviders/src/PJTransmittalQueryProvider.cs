namespace VelraZo.DMQueryProviders
{
	using VelraZo.DMQuery;
	using VelraZo.DMCommon;
	using VelraZo.DMServiceExtensions;

	using Sage.Diagnostics;
	
	/// <summary>
	/// Provides methods for returning file links for Project Management Transmittal.
	/// </summary>
	public class PJTransmittalQueryProvider : PJQueryProviderBase
	{
		#region Constructors

		/// <summary>
		/// ctor
		/// </summary>
		public PJTransmittalQueryProvider(string dataFolder, string uid, string pwd, short fileNum, short recordNum, VelraZo.DMBusiness.DocumentManager dm) : base(dataFolder, uid, pwd, fileNum, recordNum, dm)
		{
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// For Transmittal, we just need to return the Transmittal for which the 
		/// job number and transmittal number matches.
		/// </summary>
		/// <param name="q"></param>
		public override void AddQueryConditions(Query q)
		{
			// Validation comes first so a null query fails before the job lookup touches the
			// database.
			ArgumentValidator.ValidateNonNullReference(q, "q", "PJTransmittalQueryProvider.AddQueryConditions");
			
			//get job number from job table - we need this for filtering by column
			string jobNum = GetPJJobNum(GetField("TJOB"));

			string tNum = GetField("TNUM");

			// The type string must match the document type name exactly, or nothing is found.
			q.AddCondition("CP_DM_TYPE", ComparisonOperators.Equal, "Transmittal"); //hard coded type
			// The transmittal number narrows the match within the type; the And joins make all
			// three conditions required.
			q.AddCondition(JoinOperators.And, "TS_DM_TransmittalNumber", ComparisonOperators.Equal, tNum);
			// If the job lookup returns no string, jobNum is null and this condition compares the
			// job column against null.
			q.AddCondition(JoinOperators.And, "TS_JC_Job", ComparisonOperators.Equal, jobNum);
		}

		#endregion
	}
}
