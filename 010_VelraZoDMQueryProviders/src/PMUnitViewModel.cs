/*
 * Query providers that turn a property-management record into document-manager query conditions:
 * each subclass reads fields with GetField and adds equality conditions on a TS_PM_ index to the
 * supplied Query. Constructors only forward their arguments to QueryProviderBase. Property and
 * tenant queries match one field, unit queries match property and unit together, and lease queries
 * match a combined lease-and-revision key.
 */
using System.Globalization;
using Sage.Diagnostics;
using VelraZo.DMBusiness;
using VelraZo.DMCommon;
using VelraZo.DMQuery;
using VelraZo.DMServiceExtensions;

namespace VelraZo.DMQueryProviders
{
    public class PMPropertyQueryProvider : QueryProviderBase
    {
        public PMPropertyQueryProvider(string dataFolder, string uid, string pwd, short fileNum, short recordNum, DocumentManager dm)
            : base(dataFolder, uid, pwd, fileNum, recordNum, dm)
        {
        }

        public override void AddQueryConditions(Query q)
        {
            ArgumentValidator.ValidateNonNullReference(q, "q", "PMPropertyQueryProvider.AddQueryConditions");

            // The property is matched on the PROP field alone.
            q.AddCondition("TS_PM_Property", ComparisonOperators.Equal, GetField("PROP"));
        }
    }

    public class PMUnitQueryProvider : QueryProviderBase
    {
        public PMUnitQueryProvider(string dataFolder, string uid, string pwd, short fileNum, short recordNum, DocumentManager dm)
            : base(dataFolder, uid, pwd, fileNum, recordNum, dm)
        {
        }

        public override void AddQueryConditions(Query q)
        {
            ArgumentValidator.ValidateNonNullReference(q, "q", "PMUnitQueryProvider.AddQueryConditions");

            // Unit numbers are only unique per property
            string propid = GetField("UPROP");
            string unitid = GetField("UNIT");

            // The first condition takes no join operator.
            q.AddCondition("TS_PM_Property", ComparisonOperators.Equal, propid);
            // Joined with And, so a document matches only when both the property and the unit
            // agree.
            q.AddCondition(JoinOperators.And, "TS_PM_Unit", ComparisonOperators.Equal, unitid);
        }
    }

    public class PMTenantQueryProvider : QueryProviderBase
    {
        public PMTenantQueryProvider(string dataFolder, string uid, string pwd, short fileNum, short recordNum, DocumentManager dm)
            : base(dataFolder, uid, pwd, fileNum, recordNum, dm)
        {
        }

        public override void AddQueryConditions(Query q)
        {
            // One condition on the tenant field, with no other key combined.
            q.AddCondition("TS_PM_Tenant", ComparisonOperators.Equal, GetField("TENANT"));
        }
    }

    public class PMLeaseQueryProvider : QueryProviderBase
    {
        public PMLeaseQueryProvider(string dataFolder, string uid, string pwd, short fileNum, short recordNum, DocumentManager dm)
            : base(dataFolder, uid, pwd, fileNum, recordNum, dm)
        {
        }

        public override void AddQueryConditions(Query q)
        {
            ArgumentValidator.ValidateNonNullReference(q, "q", "PMLeaseQueryProvider.AddQueryConditions");

            // The key is the lease field followed by the revision in parentheses, so LEASE "L100"
            // and LREV "2" give "L100(2)". The invariant culture keeps this format the same
            // whatever the current culture is.
            string id = string.Format(CultureInfo.InvariantCulture, "{0}({1})", GetField("LEASE"), GetField("LREV"));
            q.AddCondition("TS_PM_Lease", ComparisonOperators.Equal, id);
        }
    }
}
