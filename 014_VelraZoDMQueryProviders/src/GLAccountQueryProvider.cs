/*
 * Builds a query provider that filters a Query to rows whose TS_GL_Account equals the value
 * GetField returns for AACCT, passing every constructor setting straight to the base class.
 */
using VelraZo.DMCommon;
using Sage.Extension.QueryLauncher;
using VelraZo.DMServiceExtensions;
using Sage.Diagnostics;
using VelraZo.DMBusiness;
using VelraZo.DMQuery;

namespace VelraZo.DMQueryProviders
{
    public class GLAccountQueryProvider : QueryProviderBase
    {
        public GLAccountQueryProvider(string dataFolder, string uid, string pwd, short fileNum, short recordNum, DocumentManager dm)
            : base(dataFolder, uid, pwd, fileNum, recordNum, dm) { }

        #region QueryProviderBase Implemented Methods

        public override void AddQueryConditions(Query q)
        {
            ArgumentValidator.ValidateNonNullReference(q, "q", "GLAccountQueryProvider.AddQueryConditions");

            // This adds one equality condition, so the query is filtered on this account field
            // alone.
            q.AddCondition("TS_GL_Account", ComparisonOperators.EQUAL, this.GetField("AACCT"));

        }
        #endregion
    }
}
