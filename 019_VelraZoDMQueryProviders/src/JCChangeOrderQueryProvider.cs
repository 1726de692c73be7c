namespace VelraZo.DMQueryProviders
{
  using DMCommon;
  using DMQuery;
  using DMServiceExtensions;
  using Sage.Diagnostics;

  /// <summary>
  /// Defines a <see cref="VelraZo.DMServiceExtensions.QueryProviderBase"/> for folders located in
  /// the on the JC Change Order Detail record.
  /// </summary>
  public class JCChangeOrderQueryProvider : QueryProviderBase
  {
    public JCChangeOrderQueryProvider(string dataFolder, string uid, string pwd, short fileNum, short recordNum, DMBusiness.DocumentManager dm)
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
      ArgumentValidator.ValidateNonNullReference(q, "q", "JCChangeOrderQueryProvider.AddQueryConditions");

      // Job and change order are read from the OJOB and OCO fields. A change order number alone is
      // not enough, so both are used.
      string jobCode = GetField("OJOB");
      string subchangeOrderCode = GetField("OCO");

      // There is no join operator here because this is the first condition added to the query.
      q.AddCondition("CP_DM_TYPE", ComparisonOperators.EqualTo, "Change Order");
      q.AddCondition(JoinOperators.And, "TS_JC_Job", ComparisonOperators.EqualTo, jobCode);
      // Only change orders under the same job match, since the number is compared together with
      // TS_JC_Job.
      q.AddCondition(JoinOperators.And, "TS_DM_ChangeOrderNumber", ComparisonOperators.EqualTo, subchangeOrderCode);
    }
	}
}
