using VelraZo.DMQuery;
using VelraZo.DMBusiness;
using VelraZo.DMServiceExtensions;
using Sage.Diagnostics;


namespace VelraZo.DMQueryProviders
{
    /// <summary>
    /// Executes query for Equipment files
    /// </summary>
    public class EQEquipmentCostCodeQueryProvider : QueryProviderBase
    {
        /// <summary>
        /// Constructor
        /// Creates an instance of the EQEquipmentCostCodeQueryProvider class.
        /// </summary>
        public EQEquipmentCostCodeQueryProvider(string dataFolder, string uid, string pwd, short fileNum, short recordNum, DocumentManager dm)
            : base(dataFolder, uid, pwd, fileNum, recordNum, dm)
        {

        }
        /// <summary>
        /// Input parameters are: CCEQUIP, CCCODE
        /// </summary>
        public override void AddQueryConditions(Query q)
        {
            ArgumentValidator.ValidateNonNullReference(q, "q", "EQEquipmentCostCodeQueryProvider.AddQueryConditions");

            string equip = GetField("CCEQUIP");
            string costCode = GetField("CCCODE");
            // The first condition takes no join operator; the one after it supplies the join.
            q.AddCondition("TS_EQ_EquipmentID", DMCommon.ComparisonOperators.Equal, equip);
            // Joined with AND, so a document is matched only when both its equipment ID and its
            // cost code equal the record's values. A document filed under this equipment with
            // another cost code is left out.
            q.AddCondition(DMCommon.JoinOperators.AND, "TS_EQ_CostCode", DMCommon.ComparisonOperators.Equal, costCode);
        }
    }
}
