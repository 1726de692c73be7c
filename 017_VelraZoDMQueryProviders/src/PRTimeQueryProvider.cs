/*
 * Restricts a document query to payroll time sheet documents whose GL period end date equals the
 * current record's TPEDT field.
 */
using Sage.Diagnostics;
using VelraZo.DMBusiness;
using VelraZo.DMCommon;
using VelraZo.DMQuery;
using VelraZo.DMServiceExtensions;


namespace VelraZo.DMQueryProviders
{
    public class PRTimeQueryProvider : QueryProviderBase
    {
        public PRTimeQueryProvider(string dataFolder, string uid, string pwd, short fileNum, short recordNum, DocumentManager dm)
            : base(dataFolder, uid, pwd, fileNum, recordNum, dm)
        {
        }

        public override void AddQueryConditions(Query q)
        {
            ArgumentValidator.ValidateNonNullReference(q, "q", "PRTimeQueryProvider.AddQueryConditions");

            // The end date is compared exactly as GetField returns it, with no parsing or
            // reformatting.
            string endDate = GetField("TPEDT");
            q.AddCondition("CP_DM_TYPE", ComparisonOperators.Equal, "Payroll Time Sheet");
            // Joined with And, so a document must satisfy both conditions.
            q.AddCondition(JoinOperators.And, "TS_GL_PeriodEndDate", ComparisonOperators.Equal, endDate);
        }
    }
}
