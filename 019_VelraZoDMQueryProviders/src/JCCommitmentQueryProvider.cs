namespace VelraZo.DMQueryProviders
{
  using DMCommon;
  using DMQuery;
  using DMServiceExtensions;
  using Sage.Diagnostics;

  /// <summary>
  /// Defines a <see cref="VelraZo.DMServiceExtensions.QueryProviderBase"/> for folders located in
  /// the on the JC Commitment Header Collections filter page.
  /// </summary>
  public class JCCommitmentQueryProvider : QueryProviderBase
  {
    public JCCommitmentQueryProvider(string dataFolder, string uid, string pwd, short fileNum, short recordNum, DMBusiness.DocumentManager dm)
      : base(dataFolder, uid, pwd, fileNum, recordNum, dm)
    {
    }

    /// <summary>
    /// Adds the conditions that are built from this context. Those Conditions will be added to
    /// a parent grouping if one exists. 
    /// </summary>
    public override void AddQueryConditions(Query q)
    {
      // The null check runs before any field is read, so a missing query fails before the record
      // is touched.
      ArgumentValidator.ValidateNonNullReference(q, "q", "JCCommitmentQueryProvider.AddQueryConditions");

      // The commitment key comes from the record's SUB field. Both document types below are
      // matched against this one value.
      string subcontractPOCode = GetField("SUB");

      // The integers on this call and the next are paired, so keep the two type conditions
      // together and in this order. Adding a third type means shifting the closing value to the
      // new last call.
      q.AddCondition(1, "CP_DM_TYPE", ComparisonOperators.EqualTo, "Subcontract", 0);
      q.AddCondition(JoinOperators.Or, 0, "CP_DM_TYPE", ComparisonOperators.EqualTo, "Purchase Order", 1);
      // This is joined with AND after the OR pair, so either a subcontract or a purchase order
      // must match the commitment.
      q.AddCondition(JoinOperators.And, "TS_JC_Commitment", ComparisonOperators.EqualTo, subcontractPOCode);
    }
  }
}
