namespace VelraZo.DMQueryProviders
{
  using DMCommon;
  using DMQuery;
  using DMServiceExtensions;
  using Sage.Diagnostics;

  /// <summary>
  /// Defines a <see cref="VelraZo.DMServiceExtensions.QueryProviderBase"/> for folders located in
  /// the on the JC Extra Detail record.
  /// </summary>
  public class JCExtraQueryProvider : QueryProviderBase
  {
    public JCExtraQueryProvider(string dataFolder, string uid, string pwd, short fileNum, short recordNum, DMBusiness.DocumentManager dm)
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
      ArgumentValidator.ValidateNonNullReference(q, "q", "JCExtraQueryProvider.AddQueryConditions");

      // An extra is keyed by job and extra, read from the XJOB and EXTRA fields. Both must match.
      string jobCode = GetField("XJOB");
      string extraCode = GetField("EXTRA");

      q.AddCondition("TS_JC_Job", ComparisonOperators.EqualTo, jobCode);
      q.AddCondition(JoinOperators.And, "TS_JC_Extra", ComparisonOperators.EqualTo, extraCode);
    }
  }
}
