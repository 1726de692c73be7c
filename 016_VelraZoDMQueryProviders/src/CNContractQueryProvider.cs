/*
 * Restricts a document query to items of type Contract whose contract number equals the value
 * GetField returns for "CCC".
 */
using VelraZo.DMBusiness;
using VelraZo.DMCommon;
using VelraZo.DMQuery;
using VelraZo.DMServiceExtensions;
using Sage.Diagnostics;

namespace VelraZo.DMQueryProviders
{
    public class CNContractQueryProvider : QueryProviderBase
    {
        public CNContractQueryProvider(string dataFolder, string uid, string pwd, short fileNum, short recordNum, DocumentManager dm)
            : base(dataFolder, uid, pwd, fileNum, recordNum, dm) { }

        public override void AddQueryConditions(Query q)
        {
            ArgumentValidator.ValidateNonNullReference(q, "q", "CNContractQueryProvider.AddQueryConditions");

            var contractNumberSearch = GetField("CCC");
            q.AddCondition("CP_DM_TYPE", ComparisonOperators.Equals, "Contract");
            // Joined with And, so a document matches only when it is a Contract and its contract
            // number also matches.
            q.AddCondition(JoinOperators.And, "TS_DM_ContractNumber", ComparisonOperators.Equals, contractNumberSearch);
        }
    }
}
