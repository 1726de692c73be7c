namespace VelraZo.DMQueryProviders
{
	using VelraZo.DMQuery;
	using VelraZo.DMCommon;
	using VelraZo.DMServiceExtensions;

	using Sage.Diagnostics;
	
	/// <summary>
	/// Provides methods for returning file links for Project Management Meeting Minutes.
	/// </summary>
	public class PJMeetingMinutesQueryProvider : PJQueryProviderBase
	{
		#region Constructors

		/// <summary>
		/// ctor
		/// </summary>
		public PJMeetingMinutesQueryProvider(string dataFolder, string uid, string pwd, short fileNum, short recordNum, VelraZo.DMBusiness.DocumentManager dm) : base(dataFolder, uid, pwd, fileNum, recordNum, dm)
		{
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// For Meeting Minutes, we just need to return the Meeting Minutes for which the 
		/// job number matches.
		/// </summary>
		/// <param name="q"></param>
		public override void AddQueryConditions(Query q)
		{
			// Validation comes first so a null query fails before the job lookup touches the
			// database.
			ArgumentValidator.ValidateNonNullReference(q, "q", "PJMeetingMinutesQueryProvider.AddQueryConditions");

			//get job number from job table - we need this for filtering by column
			string jobNum = GetPJJobNum(GetField("MJOB"));

			// The type string must match the document type name exactly, or nothing is found.
			q.AddCondition("CP_DM_TYPE", ComparisonOperators.Equal, "Meeting Minutes"); //hard coded type
			// If the job lookup returns no string, jobNum is null and this condition compares the
			// job column against null.
			q.AddCondition(JoinOperators.And, "TS_JC_Job", ComparisonOperators.Equal, jobNum);
		}

		#endregion
	}
}
