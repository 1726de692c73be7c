namespace VelraZo.DMQueryProviders
{
  using DMCommon;
  using DMQuery;
  using DMServiceExtensions;
  using Sage.Diagnostics;

  /// <summary>
  /// Defines a <see cref="VelraZo.DMServiceExtensions.QueryProviderBase"/> for folders located in
  /// the on the JC Category Detail record.
  /// </summary>
  public class JCCategoryQueryProvider : QueryProviderBase
  {
    public JCCategoryQueryProvider(string dataFolder, string uid, string pwd, short fileNum, short recordNum, DMBusiness.DocumentManager dm)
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
      ArgumentValidator.ValidateNonNullReference(q, "q", "JCCategoryQueryProvider.AddQueryConditions");

      // A category is keyed by job, extra, phase and category, read from the CJOB, CEXTRA, CPHASE
      // and CAT fields.
      string jobCode = GetField("CJOB");
      string extraCode = GetField("CEXTRA");
      string phaseCode = GetField("CPHASE");
      string categoryCode = GetField("CAT");

      // All four conditions are joined with AND. The phase value is compared against
      // TS_JC_CostCode, the same tag the cost code provider uses.
      q.AddCondition("TS_JC_Job", ComparisonOperators.EqualTo, jobCode);
      q.AddCondition(JoinOperators.And, "TS_JC_Extra", ComparisonOperators.EqualTo, extraCode);
      q.AddCondition(JoinOperators.And, "TS_JC_CostCode", ComparisonOperators.EqualTo, phaseCode);
      q.AddCondition(JoinOperators.And, "TS_JC_Category", ComparisonOperators.EqualTo, categoryCode);
    }
  }
}
