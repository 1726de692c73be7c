namespace VelraZo.DMQueryProviders
{
	using VelraZo.DMQuery;
	using VelraZo.DMCommon;
	using VelraZo.DMServiceExtensions;
	
	using Sage.Diagnostics;
	using Sage.LS1.Core;
	using Sage.LS1;

	/// <summary>
	/// Provides methods for returning file links for Project Management Job.
	/// </summary>
	public class PJJobQueryProvider : PJQueryProviderBase
	{
		/// <summary>
		/// ctor
		/// </summary>
		public PJJobQueryProvider(string dataFolder, string uid, string pwd, short fileNum, short recordNum, VelraZo.DMBusiness.DocumentManager dm) : base(dataFolder, uid, pwd, fileNum, recordNum, dm)
		{
		}

		/// <summary>
		/// For jobs, we just need to return the job for which the job 
		/// number matches.
		/// </summary>
		/// <param name="q"></param>
		public override void AddQueryConditions(Query q)
		{
			// Throws before any field is read, so a null query never reaches AddCondition.
			ArgumentValidator.ValidateNonNullReference(q, "q", "PJJobQueryProvider.AddQueryConditions");

			// Only a job filter is added, with no CP_DM_TYPE condition, so documents of any type
			// tagged with this job number match. The JNUM value goes in as read, with no job-table
			// lookup.
			q.AddCondition("TS_JC_Job", ComparisonOperators.Equal, GetField("JNUM"));
		}
	}
}
