using Sage.Diagnostics;
using VelraZo.DMBusiness;
using VelraZo.DMQuery;
using VelraZo.DMCommon;
using VelraZo.DMServiceExtensions;

namespace VelraZo.DMQueryProviders
{
    /// <summary>
    /// Helper to provide additional custom logic determining the joining of RM_TS_EQ_EquipmentCostCode_FLD to RM_TS_EQ_Equipment_FLD.
    /// </summary>
    public class EQEquipmentCostCodeQueryProvider : QueryProviderBase
	{
		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		public EQEquipmentCostCodeQueryProvider(string dataFolder, string uid, string pwd, short fileNum, short recordNum, DocumentManager dm)
			: base(dataFolder, uid, pwd, fileNum, recordNum, dm)
		{
		}
		#endregion

		#region AddQueryConditions
		/// <summary>
		/// AddQueryConditions
		/// </summary>
		public override void AddQueryConditions(Query q)
		{
			// Fails before any field is read, so a null query never leaves the document query half
			// built.
			ArgumentValidator.ValidateNonNullReference(q, "q", "EQEquipmentCostCodeQueryProvider.AddQueryConditions");

            //Get the linking fields
            string eqEquip = GetField("CCEQUIP");
            // Both values come from the current record; a document matches only when it carries
            // the same equipment item and the same cost code.
            string eqCode = GetField("CCCODE");

            //Add the o2m conditions to the document query and the view's where clause
            q.AddCondition("TS_EQ_EquipmentID", ComparisonOperators.EqualTerm, eqEquip);
            // The cost code condition is joined with And, so it narrows the equipment match rather
            // than widening it.
            q.AddCondition(JoinOperators.And, "TS_EQ_CostCode", ComparisonOperators.EqualTerm, eqCode);
		}
		#endregion
	}
}
