/*
 * Builds document searches for three payables records. Each provider class overrides
 * AddQueryConditions: it checks that the query is not null, reads the current record's values with
 * GetField and adds matching conditions to the supplied Query. Vendor lookups filter on vendor
 * alone. Invoice lookups filter on type, number and vendor. Lien waiver lookups filter on type,
 * vendor, job and commitment.
 */
using VelraZo.DMServiceExtensions;
using VelraZo.DMQuery;
using VelraZo.DMCommon;
using Sage.Diagnostics;
using VelraZo.DMBusiness;

namespace VelraZo.DMQueryProviders
{
  public class APVendorQueryProvider : QueryProviderBase
  {
    public APVendorQueryProvider(string dataFolder, string uid, string pwd, short fileNum, short recordNum, DocumentManager dm)
      : base(dataFolder, uid, pwd, fileNum, recordNum, dm)
    {

    }

    public override void AddQueryConditions(Query q)
    {
      ArgumentValidator.ValidateNonNullReference(q, "q", "APVendorQueryProvider.AddQueryConditions");

      // Only the vendor is matched, so documents of every type tagged with this vendor are found.
      q.AddCondition("TS_AP_Vendor", ComparisonOperators.Equal, this.GetField("VENDOR"));
    }
  }

  public class APInvoiceQueryProvider : QueryProviderBase
  {
    public APInvoiceQueryProvider(string dataFolder, string uid, string pwd, short fileNum, short recordNum, DocumentManager dm)
      : base(dataFolder, uid, pwd, fileNum, recordNum, dm)
    {

    }

    public override void AddQueryConditions(Query q)
    {
      ArgumentValidator.ValidateNonNullReference(q, "q", "APInvoiceQueryProvider.AddQueryConditions");

      // Field values are read before any condition is added, and they go into the query unchanged.
      string tsDmInvoiceNumberValue = this.GetField("OIINV");
      string tsApVendorValue = this.GetField("OIVND");
      // Has no join operator because it is the first condition this method adds.
      q.AddCondition(1, "CP_DM_TYPE", ComparisonOperators.Equal, "Invoice", 0);
      // Either type label counts as an invoice. The pair is bracketed, so the number and vendor
      // conditions below, joined with And, apply to both labels.
      q.AddCondition(JoinOperators.Or, 0, "CP_DM_TYPE", ComparisonOperators.Equal, "AP Invoice", 1);
      q.AddCondition(JoinOperators.And, "TS_DM_InvoiceNumber", ComparisonOperators.Equal, tsDmInvoiceNumberValue);
      q.AddCondition(JoinOperators.And, "TS_AP_Vendor", ComparisonOperators.Equal, tsApVendorValue);
    }
  }

  public class APLienWaiverQueryProvider : QueryProviderBase
  {
    public APLienWaiverQueryProvider(string dataFolder, string uid, string pwd, short fileNum, short recordNum, DocumentManager dm)
      : base(dataFolder, uid, pwd, fileNum, recordNum, dm)
    {

    }

    public override void AddQueryConditions(Query q)
    {
      ArgumentValidator.ValidateNonNullReference(q, "q", "APLienWaiverQueryProvider.AddQueryConditions");

      string tsJcJobValue = this.GetField("LJOB");
      string tsApVendorValue = this.GetField("LVENDOR");
      string tsJcCommitmentValue = this.GetField("LCNTRCT");
      // The four conditions are all joined with And, so a document must match the type and each of
      // the three field values.
      q.AddCondition("CP_DM_TYPE", ComparisonOperators.Equal, "Lien Waiver");
      q.AddCondition(JoinOperators.And, "TS_AP_Vendor", ComparisonOperators.Equal, tsApVendorValue);
      q.AddCondition(JoinOperators.And, "TS_JC_Job", ComparisonOperators.Equal, tsJcJobValue);
      q.AddCondition(JoinOperators.And, "TS_JC_Commitment", ComparisonOperators.Equal, tsJcCommitmentValue);
    }
  } 

}
