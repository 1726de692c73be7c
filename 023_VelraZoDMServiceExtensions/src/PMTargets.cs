/*
 * Data targets for PM lists of units, leases and tenants, each narrowing its stored-procedure call
 * by whichever of the TS_PM_Property, TS_PM_Unit and TS_PM_Lease parameters are set. PMBaseTarget
 * reads those parameters as strings, and its Has checks treat null and empty alike. Each GetData
 * picks one procedure from the combination of values that pass IsStringValid and passes them in a
 * WorkingSet as @prop, @unit or @llrcmb; the no-filter cases call a parameterless variant.
 * PMTenantTarget builds its result in two steps: it first fetches tenant keys, then makes one
 * spPMTenant call per key.
 */
using System.Data;
using System.Globalization;

using Sage.AOF;
using Sage.Data.CRE;

namespace VelraZo.DMServiceExtensions
{
    class PMBaseTarget : TSCustomDataTarget
    {
        /// <summary>
        /// Returns null when TS_PM_Property is absent or is not a string; UnitIndex and LeaseIndex
        /// behave the same way for their parameters.
        /// </summary>
        protected string PropertyIndex()
        {
            string propIndex = GetParameterValue("TS_PM_Property") as string;
            return propIndex;
        }

        protected bool HasPropertyIndex()
        {
            string propIndex = PropertyIndex();
            return !string.IsNullOrEmpty(propIndex);
        }

        protected string UnitIndex()
        {
            string propIndex = GetParameterValue("TS_PM_Unit") as string;
            return propIndex;
        }

        protected bool HasUnitIndex()
        {
            string propIndex = UnitIndex();

            return !string.IsNullOrEmpty(propIndex);
        }

        protected string LeaseIndex()
        {
            string propIndex = GetParameterValue("TS_PM_Lease") as string;
            return propIndex;
        }

        protected bool HasLeaseIndex()
        {
            string propIndex = LeaseIndex();

            return !string.IsNullOrEmpty(propIndex);
        }
    }

    class PMUnitTarget : PMBaseTarget
    {
        protected override DataTable GetData()
        {
            string propIndex = PropertyIndex();
            DataTable data;
            // Without a valid property the unit list is not narrowed, and spPMUnitNoProp runs with
            // no parameters.
            if (IsStringValid(propIndex))
            {
                using (WorkingSet ws = new WorkingSet())
                {
                    ws.AddValue("@prop", propIndex);
                    data = Execute(CurrentConnectionInfo.GetAccountingInfo(), VelraZo.DMServiceManager.StoredProcsNameResolver.AccountingName("spPMUnit"), ws);
                }
            }
            else
            {
                return Execute(CurrentConnectionInfo.GetAccountingInfo(), VelraZo.DMServiceManager.StoredProcsNameResolver.AccountingName("spPMUnitNoProp"), null);
            }
            return data;
        }
    }

    class PMLeaseTarget : PMBaseTarget
    {
        protected override DataTable GetData()
        {
            DataTable data = null;
            string propIndex = PropertyIndex();
            string unitIndex = UnitIndex();
            // The four branches cover each combination of property and unit: both, property only,
            // unit only, or neither. The lease parameter is not consulted here.
            if (IsStringValid(propIndex) && IsStringValid(unitIndex))
            {
                using (WorkingSet ws = new WorkingSet())
                {
                    ws.AddValue("@prop", propIndex);
                    ws.AddValue("@unit", unitIndex);
                    data = Execute(CurrentConnectionInfo.GetAccountingInfo(), VelraZo.DMServiceManager.StoredProcsNameResolver.AccountingName("spPMLeaseComboFromPropUnit"), ws);
                }
            }
            else if (IsStringValid(propIndex) && !IsStringValid(unitIndex))
            {
                using (WorkingSet ws = new WorkingSet())
                {
                    ws.AddValue("@prop", propIndex);
                    data = Execute(CurrentConnectionInfo.GetAccountingInfo(), VelraZo.DMServiceManager.StoredProcsNameResolver.AccountingName("spPMLeaseComboFromProp"), ws);
                }
            }
            else if (!IsStringValid(propIndex) && IsStringValid(unitIndex))
            {
                using (WorkingSet ws = new WorkingSet())
                {
                    ws.AddValue("@unit", unitIndex);
                    data = Execute(CurrentConnectionInfo.GetAccountingInfo(), VelraZo.DMServiceManager.StoredProcsNameResolver.AccountingName("spPMLeaseComboFromUnit"), ws);
                }
            }
            else
            {
                data = Execute(CurrentConnectionInfo.GetAccountingInfo(), VelraZo.DMServiceManager.StoredProcsNameResolver.AccountingName("spPMLeaseCombo"), null);
            }
            // The first column is renamed LLRCMB whichever procedure ran, so callers always see
            // the same key column name.
            data.Columns[0].ColumnName = "LLRCMB";
            return data;
        }
    }

    class PMTenantTarget : PMBaseTarget
    {
        static DataTable CreateTenantTable()
        {
            // Rows are added by position from spPMTenant's ItemArray, so that result must list its
            // values in TENANT, TNAME order; a row with more than two values makes Rows.Add throw.
            DataTable target = new DataTable("PMN_TENANT_TENANT");
            target.Locale = CultureInfo.InvariantCulture;
            target.Columns.Add("TENANT", typeof(string));
            target.Columns.Add("TNAME", typeof(string));
            return target;
        }

        /// <summary>
        /// Called only when a lease is set, because a lease takes priority over property and unit.
        /// </summary>
        DataTable TenantKeyTableFromLease()
        {
            using (WorkingSet ws = new WorkingSet())
            {
                ws.AddValue("@llrcmb", LeaseIndex());
                return Execute(CurrentConnectionInfo.GetAccountingInfo(), VelraZo.DMServiceManager.StoredProcsNameResolver.AccountingName("spPMTenantKeysFromLease"), ws);
            }
        }

        /// <summary>
        /// Uses the same four-way branching as PMLeaseTarget but returns tenant key rows. It is
        /// reached only when no lease is set; when neither property nor unit is valid it falls back
        /// to all keys through spPMTenantKeys.
        /// </summary>
        DataTable TenantKeyTableFromPropUnit()
        {
            DataTable tenants = null;
            string propIndex = PropertyIndex();
            string unitIndex = UnitIndex();
            if (IsStringValid(propIndex) && IsStringValid(unitIndex))
            {
                using (WorkingSet ws = new WorkingSet())
                {
                    ws.AddValue("@prop", propIndex);
                    ws.AddValue("@unit", unitIndex);
                    tenants = Execute(CurrentConnectionInfo.GetAccountingInfo(), VelraZo.DMServiceManager.StoredProcsNameResolver.AccountingName("spPMTenantKeysFromPropUnit"), ws);
                }
            }
            else if (IsStringValid(propIndex) && !IsStringValid(unitIndex))
            {
                using (WorkingSet ws = new WorkingSet())
                {
                    ws.AddValue("@prop", propIndex);
                    tenants = Execute(CurrentConnectionInfo.GetAccountingInfo(), VelraZo.DMServiceManager.StoredProcsNameResolver.AccountingName("spPMTenantKeysFromProp"), ws);
                }
            }
            else if (!IsStringValid(propIndex) && IsStringValid(unitIndex))
            {
                using (WorkingSet ws = new WorkingSet())
                {
                    ws.AddValue("@unit", unitIndex);
                    tenants = Execute(CurrentConnectionInfo.GetAccountingInfo(), VelraZo.DMServiceManager.StoredProcsNameResolver.AccountingName("spPMTenantKeysFromUnit"), ws);
                }
            }
            else
            {
                tenants = Execute(CurrentConnectionInfo.GetAccountingInfo(), VelraZo.DMServiceManager.StoredProcsNameResolver.AccountingName("spPMTenantKeys"), null);
            }
            return tenants;
        }

        /// <summary>
        /// Looks up one tenant by the key row's PMN_TENANT_TENANT_LEASE.TENID value and returns the
        /// values of the first row; an empty result makes Rows[0] throw.
        /// </summary>
        static object[] TenantFromTenantKey(DataRow tenantKeyRow)
        {
            using (WorkingSet ws = new WorkingSet())
            {
                ws.AddValue("@tenant", tenantKeyRow["PMN_TENANT_TENANT_LEASE.TENID"]);
                DataTable dataTarget = Execute(CurrentConnectionInfo.GetAccountingInfo(), VelraZo.DMServiceManager.StoredProcsNameResolver.AccountingName("spPMTenant"), ws);
                return dataTarget.Rows[0].ItemArray;
            }
        }

        protected override DataTable GetData()
        {
            // With no filter at all, the full list comes straight from spPMAllTenants and the
            // per-key lookups are skipped. Otherwise, for example, three key rows from a lease
            // cause three spPMTenant calls and give a three-row table.
            if (HasLeaseIndex() || HasPropertyIndex() || HasUnitIndex())
            {
                DataTable tenantKeys;
                if (HasLeaseIndex())
                    tenantKeys = TenantKeyTableFromLease();
                else
                    tenantKeys = TenantKeyTableFromPropUnit();

                DataTable finalTarget = CreateTenantTable();
                foreach (DataRow tenantKeyRow in tenantKeys.Rows)
                {
                    finalTarget.Rows.Add(TenantFromTenantKey(tenantKeyRow));
                }
                return finalTarget;
            }
            else
            {
                return Execute(CurrentConnectionInfo.GetAccountingInfo(), VelraZo.DMServiceManager.StoredProcsNameResolver.AccountingName("spPMAllTenants"), null);
            }
        }
    }
}
