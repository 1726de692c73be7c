using Sage.Diagnostics;
using VelraZo.DMBusiness;
using VelraZo.DMQuery;
using VelraZo.DMCommon;
using VelraZo.DMServiceExtensions;

namespace VelraZo.DMQueryProviders
{
    /// <summary>
    /// Helper to provide additional custom logic determining the joining of RM_TS_EQ_Equipment_FLD to RM_TS_EQ_Equipment_FLD.
    /// </summary>
    public class EQEquipmentQueryProvider : QueryProviderBase
	{
		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		public EQEquipmentQueryProvider(string dataFolder, string uid, string pwd, short fileNum, short recordNum, DocumentManager dm)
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
			// Fails before the field is read, so a null query adds no condition at all.
			ArgumentValidator.ValidateNonNullReference(q, "q", "EQEquipmentQueryProvider.AddQueryConditions");

            //Get the linking fields
            string eqEquip = GetField("EQUIP");
            
            //Add the o2m conditions to the document query and the view's where clause
            q.AddCondition("TS_EQ_EquipmentID", ComparisonOperators.EqualTerm, eqEquip);
		}
		#endregion
	}
}
