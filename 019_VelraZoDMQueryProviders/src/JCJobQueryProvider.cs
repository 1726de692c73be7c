namespace VelraZo.DMQueryProviders
{
    using DMCommon;
    using DMQuery;
    using DMServiceExtensions;
    using Sage.Diagnostics;

    /// <summary>
    /// Defines a <see cref="VelraZo.DMServiceExtensions.QueryProviderBase"/> for folders located in
    /// the on the JC Job Master record.
    /// </summary>
    public class JCJobQueryProvider : QueryProviderBase
    {
        public JCJobQueryProvider(string dataFolder, string uid, string pwd, short fileNum, short recordNum, DMBusiness.DocumentManager dm)
            : base(dataFolder, uid, pwd, fileNum, recordNum, dm)
        {
        }

        /// <summary>
        /// Adds the conditions that are built from this context. Those Conditions will be added to
        /// a parent grouping if one exists. 
        /// </summary>
        public override void AddQueryConditions(Query q)
        {
            // The null check comes before the JOB field is read.
            ArgumentValidator.ValidateNonNullReference(q, "q", "JCJobQueryProvider.AddQueryConditions");

            // Only the job is matched, so every document tagged with this job is returned,
            // whatever its extra, cost code or category.
            q.AddCondition("TS_JC_Job", ComparisonOperators.EqualTo, GetField("JOB"));
        }
    }
}
