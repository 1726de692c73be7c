using VelraZo.DMQuery;
using VelraZo.DMBusiness;
using VelraZo.DMServiceExtensions;
using Sage.Diagnostics;


namespace VelraZo.DMQueryProviders
{
    /// <summary>
    /// Executes query for Equipment files
    /// </summary>
    public class EQEquipmentQueryProvider : QueryProviderBase
    {
        /// <summary>
        /// Constructor
        /// Creates an instance of the EQEquipmentQueryProvider class.
        /// </summary>
        public EQEquipmentQueryProvider(string dataFolder, string uid, string pwd, short fileNum, short recordNum, DocumentManager dm)
            : base(dataFolder, uid, pwd, fileNum, recordNum, dm)
        {

        }
        /// <summary>
        /// Input parameters are: EQUIP
        /// </summary>
        public override void AddQueryConditions(Query q)
        {
            // Checked first, so a null query stops here before any field of the open record is
            // read.
            ArgumentValidator.ValidateNonNullReference(q, "q", "EQEquipmentQueryProvider.AddQueryConditions");

            // EQUIP is the only input this provider reads, and its value becomes the match value
            // unchanged.
            string equip = GetField("EQUIP");
            q.AddCondition("TS_EQ_EquipmentID", DMCommon.ComparisonOperators.Equal, equip);
        }
    }
}
