using Sage.Diagnostics;
using VelraZo.DMBusiness;
using VelraZo.DMQuery;
using VelraZo.DMServiceExtensions;
using VelraZo.DMCommon;

namespace VelraZo.DMQueryProviders
{
    /// <summary>
    /// This is a custom customer invoice query provider.  This provider derives from
    /// the base class QueryProviderBase.
    /// </summary>
    public class ARInvoiceQueryProvider : QueryProviderBase
    {
        #region Constructor

        /// <summary>
        /// Default constructor for the ARInvoiceQueryProvider class.
        /// </summary>
        /// <param name="dataFolder">The data folder used by the query provider.</param>
        /// <param name="uid">User name used by the query provider to log in.</param>
        /// <param name="pwd">User password used by the query provider to log in.</param>
        /// <param name="fileNum">The file number.</param>
        /// <param name="recordNum">The record number.</param>
        /// <param name="dm">The document manager.</param>
        public ARInvoiceQueryProvider(string dataFolder, string uid, string pwd,
            short fileNum, short recordNum, DocumentManager dm)
            : base(dataFolder, uid, pwd, fileNum, recordNum, dm)
        {
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Add conditions to the query.
        /// </summary>
        /// <param name="q">The DM query.</param>
        public override void AddQueryConditions(Query q)
        {
            // The null check comes first so a missing query is rejected before the current record
            // is read or any condition is added. The first condition takes no join operator, and
            // the second is joined with AND, so only documents whose type is "Customer Invoice"
            // and whose invoice number equals the AINV field of the current record match. Both
            // comparisons use Equal, so the literal type name and field names must match the
            // stored values exactly.
            ArgumentValidator.ValidateNonNullReference(q, "q",
                "ARInvoiceQueryProvider.AddQueryConditions");

            // Retrieve a field value.
            string invoiceNumber = GetField("AINV");

            // Add conditions to the query.
            q.AddCondition("CP_DM_TYPE", ComparisonOperators.Equal,
                "Customer Invoice");

            // Boolean operator: AND
            q.AddCondition(JoinOperators.And, "TS_DM_CustomerInvoiceNumber",
                ComparisonOperators.Equal, invoiceNumber);
        }

        #endregion Methods
    }
}
