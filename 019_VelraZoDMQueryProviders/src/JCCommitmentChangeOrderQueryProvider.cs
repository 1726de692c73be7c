namespace VelraZo.DMQueryProviders
{
  using DMCommon;
  using DMQuery;
  using DMServiceExtensions;
  using Sage.Diagnostics;

  /// <summary>
  /// Defines a <see cref="VelraZo.DMServiceExtensions.QueryProviderBase"/> for folders located in
  /// the on the JC Commitment Change Order record.
  /// </summary>
  public class JCCommitmentChangeOrderQueryProvider : QueryProviderBase
  {
    public JCCommitmentChangeOrderQueryProvider(string dataFolder, string uid, string pwd, short fileNum, short recordNum, DMBusiness.DocumentManager dm)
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
      ArgumentValidator.ValidateNonNullReference(q, "q", "JCCommitmentChangeOrderQueryProvider.AddQueryConditions");

      // The commitment and its change order number come from the USUB and USCO fields.
      string subcontractPOCode = GetField("USUB");
      string subcontractPOChageOrderCode = GetField("USCO");

      // The integers on this call and the next are paired. Keep the two type conditions adjacent
      // so the OR stays separate from the AND conditions that follow.
      q.AddCondition(1, "CP_DM_TYPE", ComparisonOperators.EqualTo, "Subcontract Change Order", 0);
      q.AddCondition(JoinOperators.Or, 0, "CP_DM_TYPE", ComparisonOperators.EqualTo, "Purchase Order Change Order", 1);
      // Both the commitment and its change order number must match, whichever of the two types the
      // document has.
      q.AddCondition(JoinOperators.And, "TS_JC_Commitment", ComparisonOperators.EqualTo, subcontractPOCode);
      q.AddCondition(JoinOperators.And, "TS_DM_SubcontractChangeOrderNumber", ComparisonOperators.EqualTo, subcontractPOChageOrderCode);
    }
	}
}
