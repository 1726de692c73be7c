namespace VelraZo.DMQueryProviders
{
	using VelraZo.DMQuery;
	using VelraZo.DMCommon;
	using VelraZo.DMServiceExtensions;

	using Sage.Diagnostics;

	/// <summary>
	/// Provides methods for returning file links for Project Management Change Order.
	/// </summary>
	public class PJChangeOrderQueryProvider : PJQueryProviderBase
	{
		#region Constructors

		/// <summary>
		/// ctor
		/// </summary>
		public PJChangeOrderQueryProvider(string dataFolder, string uid, string pwd, short fileNum, short recordNum, VelraZo.DMBusiness.DocumentManager dm) : base(dataFolder, uid, pwd, fileNum, recordNum, dm)
		{
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// For Change Orders, we just need to return the Change Order for which the 
		/// Job number and Change Order number matches.
		/// </summary>
		/// <param name="q"></param>
		public override void AddQueryConditions(Query q)
		{
			// Validation comes first so a null query fails before the record fields are read.
			ArgumentValidator.ValidateNonNullReference(q, "q", "PJChangeOrderQueryProvider.AddQueryConditions");
			
			// COJOB holds the job id; as with drawings or submittals, it is
			// passed through GetPJJobNum.
			string jobNum		= GetPJJobNum(GetField("COJOB"));
			string coNum		= GetField("CONUM"); 

			// The type string must match the document type name exactly, or nothing is found.
			q.AddCondition("CP_DM_TYPE", ComparisonOperators.Equal, "Change Order"); //hard coded type
			// All three conditions are joined with And, so a document must match type, change
			// order number and job.
			q.AddCondition(JoinOperators.And, "TS_DM_ChangeOrderNumber", ComparisonOperators.Equal, coNum);
			q.AddCondition(JoinOperators.And, "TS_JC_Job", ComparisonOperators.Equal, jobNum);
		}

		#endregion
	}
}
