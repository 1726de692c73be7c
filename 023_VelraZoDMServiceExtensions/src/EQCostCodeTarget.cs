/*
 * Supplies cost-code rows for an EQ data list: with a TS_EQ_EquipmentID parameter it runs
 * spEQCostCode for that equipment as @eq, otherwise spEQStandardCostCode with no parameters.
 */
using Sage.AOF;
using Sage.Data.CRE;

namespace VelraZo.DMServiceExtensions
{
    class EQCostCodeTarget : TSCustomDataTarget
    {
        /// <summary>
        /// Returns null when the parameter is missing or is not a string.
        /// </summary>
        string EquipmentID()
        {
            string equipmentIndex = GetParameterValue("TS_EQ_EquipmentID") as string;
            return equipmentIndex;
        }

        bool HasEquipmentID()
        {
            string equipmentIndex = EquipmentID();

            return !string.IsNullOrEmpty(equipmentIndex);
        }

        protected override System.Data.DataTable GetData()
        {
            System.Data.DataTable data;
            // An empty string counts as no equipment and falls back to the standard codes.
            if (HasEquipmentID())
            {
                using (WorkingSet ws = new WorkingSet())
                {
                    ws.AddValue("@eq", EquipmentID());
                    data = Execute(CurrentConnectionInfo.GetAccountingInfo(), VelraZo.DMServiceManager.StoredProcsNameResolver.AccountingName("spEQCostCode"), ws);
                }
            }
            else
            {
                return Execute(CurrentConnectionInfo.GetAccountingInfo(), VelraZo.DMServiceManager.StoredProcsNameResolver.AccountingName("spEQStandardCostCode"), null);
            }
            return data;

        }

    }
}
