namespace VelraZo.DMQueryProviders
{
	using VelraZo.DMQuery;
	using VelraZo.DMCommon;
	using VelraZo.DMServiceExtensions;

	using Sage.Diagnostics;

	/// <summary>
	/// Provides methods for returning file links for Project Management Change Request.
	/// </summary>
	public class PJChangeRequestQueryProvider : PJQueryProviderBase
	{
		#region Constructors

		/// <summary>
		/// ctor
		/// </summary>
		public PJChangeRequestQueryProvider(string dataFolder, string uid, string pwd, short fileNum, short recordNum, VelraZo.DMBusiness.DocumentManager dm) : base(dataFolder, uid, pwd, fileNum, recordNum, dm)
		{
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// For Change Requests, we just need to return the Change Request for which the 
		/// Job number and Change Request number matches.
		/// </summary>
		/// <param name="q"></param>
		public override void AddQueryConditions(Query q)
		{
			// Validation comes first so a null query fails before the record fields are read.
			ArgumentValidator.ValidateNonNullReference(q, "q", "PJChangeRequestQueryProvider.AddQueryConditions");
			
			// CEJOB holds the job id; as with drawings or submittals, it is
			// passed through GetPJJobNum.
			string jobNum		= GetPJJobNum(GetField("CEJOB"));
			string ceNum		= GetField("CENUM"); 

			// The type string must match the document type name exactly, or nothing is found.
			q.AddCondition("CP_DM_TYPE", ComparisonOperators.Equal, "Change Request"); //hard coded type
			// All three conditions are joined with And, so a document must match type, change
			// request number and job.
			q.AddCondition(JoinOperators.And, "TS_DM_ChangeRequestNumber", ComparisonOperators.Equal, ceNum);
			q.AddCondition(JoinOperators.And, "TS_JC_Job", ComparisonOperators.Equal, jobNum);
		}

		#endregion		
	}
}
