namespace VelraZo.DMQueryProviders
{
	using VelraZo.DMQuery;
	using VelraZo.DMCommon;
	using VelraZo.DMServiceExtensions;

	using Sage.Diagnostics;
	
	/// <summary>
	/// Provides methods for returning file links for Project Management Correspondence Log.
	/// </summary>
	public class PJCorrespondenceLogQueryProvider : PJQueryProviderBase
	{
		#region Constructors

		/// <summary>
		/// ctor
		/// </summary>
		public PJCorrespondenceLogQueryProvider(string dataFolder, string uid, string pwd, short fileNum, short recordNum, VelraZo.DMBusiness.DocumentManager dm) : base(dataFolder, uid, pwd, fileNum, recordNum, dm)
		{
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// For Correspondence Log, we just need to return the Correspondence for which the 
		/// job number and date matches.
		/// </summary>
		/// <param name="q"></param>
		public override void AddQueryConditions(Query q)
		{
			// Validation comes first so a null query fails before the job lookup touches the
			// database.
			ArgumentValidator.ValidateNonNullReference(q, "q", "PJCorrespondenceLogQueryProvider.AddQueryConditions");
			
			//get job number from job table - we need this for filtering by column
			string jobNum = GetPJJobNum(GetField("CJOB"));

			// The date goes into the filter in the form GetField returns it, so it matches only
			// when stored with that same text.
			string cDate = GetField("CDATE");

			// The type string must match the document type name exactly, or nothing is found.
			q.AddCondition("CP_DM_TYPE", ComparisonOperators.Equal, "Correspondence"); //hard coded type
			// If the job lookup returns no string, jobNum is null and the job condition compares
			// against null.
			q.AddCondition(JoinOperators.And, "TS_JC_Job", ComparisonOperators.Equal, jobNum);
			q.AddCondition(JoinOperators.And, "TS_DM_DocDate", ComparisonOperators.Equal, cDate);
		}

		#endregion
	}
}
