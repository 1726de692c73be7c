namespace VelraZo.DMQueryProviders
{
    using DMCommon;
    using DMQuery;
    using DMServiceExtensions;
    using Sage.Diagnostics;

    /// <summary>
    /// Defines a <see cref="VelraZo.DMServiceExtensions.QueryProviderBase"/> for folders located in
    /// the on the JC Cost Code Detail record.
    /// </summary>
    public class JCCostCodeQueryProvider : QueryProviderBase
    {
        public JCCostCodeQueryProvider(string dataFolder, string uid, string pwd, short fileNum, short recordNum, DMBusiness.DocumentManager dm)
            : base(dataFolder, uid, pwd, fileNum, recordNum, dm)
        {
        }

        /// <summary>
        /// Adds the conditions that are built from this context. Those Conditions will be added to
        /// a parent grouping if one exists. 
        /// </summary>
        public override void AddQueryConditions(Query q)
        {
            // The null check comes before any field is read.
            ArgumentValidator.ValidateNonNullReference(q, "q", "JCCostCodeQueryProvider.AddQueryConditions");

            // A cost code is keyed by job, extra and phase, read from the PJOB, PEXTRA and PHASE
            // fields. The phase is stored in TS_JC_CostCode.
            string jobCode = GetField("PJOB");
            string extraCode = GetField("PEXTRA");
            string phaseCode = GetField("PHASE");

            // All three conditions are joined with AND, so documents tagged with only the job or
            // only the cost code do not match.
            q.AddCondition("TS_JC_Job", ComparisonOperators.EqualTo, jobCode);
            q.AddCondition(JoinOperators.And, "TS_JC_Extra", ComparisonOperators.EqualTo, extraCode);
            q.AddCondition(JoinOperators.And, "TS_JC_CostCode", ComparisonOperators.EqualTo, phaseCode);
        }
    }
}
