/*
 * Implements each accounting stored procedure as a static method, which its attributes tie to a
 * call string, an equivalent query, result columns and a source table. Most methods pass a table,
 * the columns to return, an order column and column/value pairs to Scan. Scan reads the table
 * through IDataBridge.ExecuteScan, keeps matching rows in memory, and projects them into a new
 * one-table DataSet whose row count becomes recordsaffected. Tenant-key procedures scan the link
 * table directly or go through TenantKeysOfLeases, and TenantKeys renames their key column.
 * spJCJobExists and spAccountingTableName build their own result tables.
 */
namespace VelraZo.DMData
{
	using System;
	using System.Data;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.Globalization;
	using Sage.Data.CRE;

	/// <summary>
	/// The accounting stored procedures that 023's pick-list targets and the PJ query providers call,
	/// shaped as 024's system procedures: each scans one table of the company data folder through the
	/// data bridge. Parameter values are compared with the rows' values, never written into a filter.
	/// </summary>
	public class AccountingSP
	{
		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.Accounting.dll;VelraZo.DMData.AccountingSP;spPJJob")]
		[StoredProcedureOriginalQuery("create procedure spPJJob() as select JOB, DESCRIPTION from PJM_JOB order by JOB")]
		[StoredProcedureColumns( new string[] { "JOB", "DESCRIPTION" } )]
		[StoredProcedureTableName("PJM_JOB")]
		public static DataSet spPJJob( IDataBridge dbconnection, out int recordsaffected )
		{
			// The JOB order is requested from the bridge. Scan copies matching rows in the order
			// the scan returns them, so the order survives filtering.
			return Scan( dbconnection, "PJM_JOB", new string[] { "JOB", "DESCRIPTION" }, "JOB", out recordsaffected );
		}

		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.Accounting.dll;VelraZo.DMData.AccountingSP;spPJJobNum [!String:@id]")]
		[StoredProcedureOriginalQuery("create procedure spPJJobNum(@id) as select JOB from PJM_JOB where JOB_ID = @id")]
		[StoredProcedureColumns( new string[] { "JOB" } )]
		[StoredProcedureTableName("PJM_JOB")]
		public static DataSet spPJJobNum( IDataBridge dbconnection, string __paramid, out int recordsaffected )
		{
			// An empty order argument asks for no sort, so duplicate ids all come back in scan
			// order. Values are compared as invariant text: a stored 42 matches "42" but not
			// "042", and a null id returns an empty table.
			return Scan( dbconnection, "PJM_JOB", new string[] { "JOB" }, "", out recordsaffected, "JOB_ID", __paramid );
		}

		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.Accounting.dll;VelraZo.DMData.AccountingSP;spJCJob")]
		[StoredProcedureOriginalQuery("create procedure spJCJob() as select JOB, DESCRIPTION from JCM_JOB order by JOB")]
		[StoredProcedureColumns( new string[] { "JOB", "DESCRIPTION" } )]
		[StoredProcedureTableName("JCM_JOB")]
		public static DataSet spJCJob( IDataBridge dbconnection, out int recordsaffected )
		{
			return Scan( dbconnection, "JCM_JOB", new string[] { "JOB", "DESCRIPTION" }, "JOB", out recordsaffected );
		}

		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.Accounting.dll;VelraZo.DMData.AccountingSP;spJCTrackingExtras")]
		[StoredProcedureOriginalQuery("create procedure spJCTrackingExtras() as select TRACKING_EXTRAS from JCM_SETTINGS")]
		[StoredProcedureColumns( new string[] { "TRACKING_EXTRAS" } )]
		[StoredProcedureTableName("JCM_SETTINGS")]
		public static DataSet spJCTrackingExtras( IDataBridge dbconnection, out int recordsaffected )
		{
			// With no filter pairs, every JCM_SETTINGS row is returned unsorted, holding only
			// TRACKING_EXTRAS.
			return Scan( dbconnection, "JCM_SETTINGS", new string[] { "TRACKING_EXTRAS" }, "", out recordsaffected );
		}

		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.Accounting.dll;VelraZo.DMData.AccountingSP;spJCUsingCategories")]
		[StoredProcedureOriginalQuery("create procedure spJCUsingCategories() as select USING_CATEGORIES from JCM_SETTINGS")]
		[StoredProcedureColumns( new string[] { "USING_CATEGORIES" } )]
		[StoredProcedureTableName("JCM_SETTINGS")]
		public static DataSet spJCUsingCategories( IDataBridge dbconnection, out int recordsaffected )
		{
			return Scan( dbconnection, "JCM_SETTINGS", new string[] { "USING_CATEGORIES" }, "", out recordsaffected );
		}

		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.Accounting.dll;VelraZo.DMData.AccountingSP;spJCExtra [!String:@job]")]
		[StoredProcedureOriginalQuery("create procedure spJCExtra(@job) as select EXTRA, DESCRIPTION from JCM_EXTRA where JOB = @job order by EXTRA")]
		[StoredProcedureColumns( new string[] { "EXTRA", "DESCRIPTION" } )]
		[StoredProcedureTableName("JCM_EXTRA")]
		public static DataSet spJCExtra( IDataBridge dbconnection, string __paramjob, out int recordsaffected )
		{
			// A null job yields no rows rather than every extra. spJCExtraNoJob is the unfiltered
			// variant.
			return Scan( dbconnection, "JCM_EXTRA", new string[] { "EXTRA", "DESCRIPTION" }, "EXTRA", out recordsaffected, "JOB", __paramjob );
		}

		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.Accounting.dll;VelraZo.DMData.AccountingSP;spJCExtraNoJob")]
		[StoredProcedureOriginalQuery("create procedure spJCExtraNoJob() as select EXTRA, DESCRIPTION from JCM_EXTRA order by EXTRA")]
		[StoredProcedureColumns( new string[] { "EXTRA", "DESCRIPTION" } )]
		[StoredProcedureTableName("JCM_EXTRA")]
		public static DataSet spJCExtraNoJob( IDataBridge dbconnection, out int recordsaffected )
		{
			return Scan( dbconnection, "JCM_EXTRA", new string[] { "EXTRA", "DESCRIPTION" }, "EXTRA", out recordsaffected );
		}

		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.Accounting.dll;VelraZo.DMData.AccountingSP;spJCCostCode [!String:@job] [!String:@extra]")]
		[StoredProcedureOriginalQuery("create procedure spJCCostCode(@job, @extra) as select COST_CODE, DESCRIPTION from JCM_COST_CODE where JOB = @job and EXTRA = @extra order by COST_CODE")]
		[StoredProcedureColumns( new string[] { "COST_CODE", "DESCRIPTION" } )]
		[StoredProcedureTableName("JCM_COST_CODE")]
		public static DataSet spJCCostCode( IDataBridge dbconnection, string __paramjob, string __paramextra, out int recordsaffected )
		{
			// Both pairs must match. With job "100" and extra "A", a row (100, A) is kept; (100,
			// B) fails at the second pair; (200, A) stops at the first.
			return Scan( dbconnection, "JCM_COST_CODE", new string[] { "COST_CODE", "DESCRIPTION" }, "COST_CODE", out recordsaffected, "JOB", __paramjob, "EXTRA", __paramextra );
		}

		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.Accounting.dll;VelraZo.DMData.AccountingSP;spJCCostCodeNoExtra [!String:@job]")]
		[StoredProcedureOriginalQuery("create procedure spJCCostCodeNoExtra(@job) as select COST_CODE, DESCRIPTION from JCM_COST_CODE where JOB = @job and EXTRA = '' order by COST_CODE")]
		[StoredProcedureColumns( new string[] { "COST_CODE", "DESCRIPTION" } )]
		[StoredProcedureTableName("JCM_COST_CODE")]
		public static DataSet spJCCostCodeNoExtra( IDataBridge dbconnection, string __paramjob, out int recordsaffected )
		{
			// string.Empty is a value, not a missing one, so it does not trigger the null rule in
			// Scan. Only a null job empties the result.
			return Scan( dbconnection, "JCM_COST_CODE", new string[] { "COST_CODE", "DESCRIPTION" }, "COST_CODE", out recordsaffected, "JOB", __paramjob, "EXTRA", string.Empty );
		}

		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.Accounting.dll;VelraZo.DMData.AccountingSP;spJCCostCodeWJob [!String:@job]")]
		[StoredProcedureOriginalQuery("create procedure spJCCostCodeWJob(@job) as select COST_CODE, DESCRIPTION from JCM_COST_CODE where JOB = @job order by COST_CODE")]
		[StoredProcedureColumns( new string[] { "COST_CODE", "DESCRIPTION" } )]
		[StoredProcedureTableName("JCM_COST_CODE")]
		public static DataSet spJCCostCodeWJob( IDataBridge dbconnection, string __paramjob, out int recordsaffected )
		{
			// Without the extra pair, cost codes from every extra of the job come back. A code
			// present under two extras appears twice, because the projection keeps duplicates.
			return Scan( dbconnection, "JCM_COST_CODE", new string[] { "COST_CODE", "DESCRIPTION" }, "COST_CODE", out recordsaffected, "JOB", __paramjob );
		}

		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.Accounting.dll;VelraZo.DMData.AccountingSP;spJCStandardCostCode")]
		[StoredProcedureOriginalQuery("create procedure spJCStandardCostCode() as select COST_CODE, DESCRIPTION from JCM_STANDARD_COST_CODE order by COST_CODE")]
		[StoredProcedureColumns( new string[] { "COST_CODE", "DESCRIPTION" } )]
		[StoredProcedureTableName("JCM_STANDARD_COST_CODE")]
		public static DataSet spJCStandardCostCode( IDataBridge dbconnection, out int recordsaffected )
		{
			return Scan( dbconnection, "JCM_STANDARD_COST_CODE", new string[] { "COST_CODE", "DESCRIPTION" }, "COST_CODE", out recordsaffected );
		}

		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.Accounting.dll;VelraZo.DMData.AccountingSP;spJCCategory [!String:@job] [!String:@extra] [!String:@costcode]")]
		[StoredProcedureOriginalQuery("create procedure spJCCategory(@job, @extra, @costcode) as select CATEGORY, DESCRIPTION from JCM_CATEGORY where JOB = @job and EXTRA = @extra and COST_CODE = @costcode order by CATEGORY")]
		[StoredProcedureColumns( new string[] { "CATEGORY", "DESCRIPTION" } )]
		[StoredProcedureTableName("JCM_CATEGORY")]
		public static DataSet spJCCategory( IDataBridge dbconnection, string __paramjob, string __paramextra, string __paramcostcode, out int recordsaffected )
		{
			// The three pairs are checked in this order, and the loop stops at the first mismatch.
			// A row is kept only if job, extra and cost code all equal the parameters as text.
			return Scan( dbconnection, "JCM_CATEGORY", new string[] { "CATEGORY", "DESCRIPTION" }, "CATEGORY", out recordsaffected, "JOB", __paramjob, "EXTRA", __paramextra, "COST_CODE", __paramcostcode );
		}

		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.Accounting.dll;VelraZo.DMData.AccountingSP;spJCCategoryNoExtra [!String:@job] [!String:@costcode]")]
		[StoredProcedureOriginalQuery("create procedure spJCCategoryNoExtra(@job, @costcode) as select CATEGORY, DESCRIPTION from JCM_CATEGORY where JOB = @job and EXTRA = '' and COST_CODE = @costcode order by CATEGORY")]
		[StoredProcedureColumns( new string[] { "CATEGORY", "DESCRIPTION" } )]
		[StoredProcedureTableName("JCM_CATEGORY")]
		public static DataSet spJCCategoryNoExtra( IDataBridge dbconnection, string __paramjob, string __paramcostcode, out int recordsaffected )
		{
			// The empty extra keeps the middle position, so the pair order matches spJCCategory.
			return Scan( dbconnection, "JCM_CATEGORY", new string[] { "CATEGORY", "DESCRIPTION" }, "CATEGORY", out recordsaffected, "JOB", __paramjob, "EXTRA", string.Empty, "COST_CODE", __paramcostcode );
		}

		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.Accounting.dll;VelraZo.DMData.AccountingSP;spJCStandardCategory")]
		[StoredProcedureOriginalQuery("create procedure spJCStandardCategory() as select CATEGORY, DESCRIPTION from JCM_STANDARD_CATEGORY order by CATEGORY")]
		[StoredProcedureColumns( new string[] { "CATEGORY", "DESCRIPTION" } )]
		[StoredProcedureTableName("JCM_STANDARD_CATEGORY")]
		public static DataSet spJCStandardCategory( IDataBridge dbconnection, out int recordsaffected )
		{
			return Scan( dbconnection, "JCM_STANDARD_CATEGORY", new string[] { "CATEGORY", "DESCRIPTION" }, "CATEGORY", out recordsaffected );
		}

		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.Accounting.dll;VelraZo.DMData.AccountingSP;spJCCommitment [!String:@job]")]
		[StoredProcedureOriginalQuery("create procedure spJCCommitment(@job) as select COMMITMENT, DESCRIPTION from JCM_COMMITMENT where JOB = @job order by COMMITMENT")]
		[StoredProcedureColumns( new string[] { "COMMITMENT", "DESCRIPTION" } )]
		[StoredProcedureTableName("JCM_COMMITMENT")]
		public static DataSet spJCCommitment( IDataBridge dbconnection, string __paramjob, out int recordsaffected )
		{
			return Scan( dbconnection, "JCM_COMMITMENT", new string[] { "COMMITMENT", "DESCRIPTION" }, "COMMITMENT", out recordsaffected, "JOB", __paramjob );
		}

		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.Accounting.dll;VelraZo.DMData.AccountingSP;spJCStandardCommitment")]
		[StoredProcedureOriginalQuery("create procedure spJCStandardCommitment() as select COMMITMENT, DESCRIPTION from JCM_COMMITMENT order by COMMITMENT")]
		[StoredProcedureColumns( new string[] { "COMMITMENT", "DESCRIPTION" } )]
		[StoredProcedureTableName("JCM_COMMITMENT")]
		public static DataSet spJCStandardCommitment( IDataBridge dbconnection, out int recordsaffected )
		{
			// This reads the same JCM_COMMITMENT table as spJCCommitment, but without the job
			// pair, so commitments of every job are listed together.
			return Scan( dbconnection, "JCM_COMMITMENT", new string[] { "COMMITMENT", "DESCRIPTION" }, "COMMITMENT", out recordsaffected );
		}

		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.Accounting.dll;VelraZo.DMData.AccountingSP;spEQCostCode [!String:@eq]")]
		[StoredProcedureOriginalQuery("create procedure spEQCostCode(@eq) as select COST_CODE, DESCRIPTION from EQM_COST_CODE where EQUIPMENT = @eq order by COST_CODE")]
		[StoredProcedureColumns( new string[] { "COST_CODE", "DESCRIPTION" } )]
		[StoredProcedureTableName("EQM_COST_CODE")]
		public static DataSet spEQCostCode( IDataBridge dbconnection, string __parameq, out int recordsaffected )
		{
			// A null equipment value returns no rows, by the null rule in Scan.
			return Scan( dbconnection, "EQM_COST_CODE", new string[] { "COST_CODE", "DESCRIPTION" }, "COST_CODE", out recordsaffected, "EQUIPMENT", __parameq );
		}

		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.Accounting.dll;VelraZo.DMData.AccountingSP;spEQStandardCostCode")]
		[StoredProcedureOriginalQuery("create procedure spEQStandardCostCode() as select COST_CODE, DESCRIPTION from EQM_STANDARD_COST_CODE order by COST_CODE")]
		[StoredProcedureColumns( new string[] { "COST_CODE", "DESCRIPTION" } )]
		[StoredProcedureTableName("EQM_STANDARD_COST_CODE")]
		public static DataSet spEQStandardCostCode( IDataBridge dbconnection, out int recordsaffected )
		{
			return Scan( dbconnection, "EQM_STANDARD_COST_CODE", new string[] { "COST_CODE", "DESCRIPTION" }, "COST_CODE", out recordsaffected );
		}

		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.Accounting.dll;VelraZo.DMData.AccountingSP;spPMUnit [!String:@prop]")]
		[StoredProcedureOriginalQuery("create procedure spPMUnit(@prop) as select UNIT, DESCRIPTION from PMM_UNIT where PROPERTY = @prop order by UNIT")]
		[StoredProcedureColumns( new string[] { "UNIT", "DESCRIPTION" } )]
		[StoredProcedureTableName("PMM_UNIT")]
		public static DataSet spPMUnit( IDataBridge dbconnection, string __paramprop, out int recordsaffected )
		{
			return Scan( dbconnection, "PMM_UNIT", new string[] { "UNIT", "DESCRIPTION" }, "UNIT", out recordsaffected, "PROPERTY", __paramprop );
		}

		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.Accounting.dll;VelraZo.DMData.AccountingSP;spPMUnitNoProp")]
		[StoredProcedureOriginalQuery("create procedure spPMUnitNoProp() as select UNIT, DESCRIPTION from PMM_UNIT order by UNIT")]
		[StoredProcedureColumns( new string[] { "UNIT", "DESCRIPTION" } )]
		[StoredProcedureTableName("PMM_UNIT")]
		public static DataSet spPMUnitNoProp( IDataBridge dbconnection, out int recordsaffected )
		{
			// Lists units across all properties, so a unit number used under two properties
			// appears twice.
			return Scan( dbconnection, "PMM_UNIT", new string[] { "UNIT", "DESCRIPTION" }, "UNIT", out recordsaffected );
		}

		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.Accounting.dll;VelraZo.DMData.AccountingSP;spPMLeaseComboFromPropUnit [!String:@prop] [!String:@unit]")]
		[StoredProcedureOriginalQuery("create procedure spPMLeaseComboFromPropUnit(@prop, @unit) as select LEASE, DESCRIPTION from PMM_LEASE where PROPERTY = @prop and UNIT = @unit order by LEASE")]
		[StoredProcedureColumns( new string[] { "LEASE", "DESCRIPTION" } )]
		[StoredProcedureTableName("PMM_LEASE")]
		public static DataSet spPMLeaseComboFromPropUnit( IDataBridge dbconnection, string __paramprop, string __paramunit, out int recordsaffected )
		{
			// Both the property and the unit must match, in that order. A null for either returns
			// an empty table.
			return Scan( dbconnection, "PMM_LEASE", new string[] { "LEASE", "DESCRIPTION" }, "LEASE", out recordsaffected, "PROPERTY", __paramprop, "UNIT", __paramunit );
		}

		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.Accounting.dll;VelraZo.DMData.AccountingSP;spPMLeaseComboFromProp [!String:@prop]")]
		[StoredProcedureOriginalQuery("create procedure spPMLeaseComboFromProp(@prop) as select LEASE, DESCRIPTION from PMM_LEASE where PROPERTY = @prop order by LEASE")]
		[StoredProcedureColumns( new string[] { "LEASE", "DESCRIPTION" } )]
		[StoredProcedureTableName("PMM_LEASE")]
		public static DataSet spPMLeaseComboFromProp( IDataBridge dbconnection, string __paramprop, out int recordsaffected )
		{
			return Scan( dbconnection, "PMM_LEASE", new string[] { "LEASE", "DESCRIPTION" }, "LEASE", out recordsaffected, "PROPERTY", __paramprop );
		}

		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.Accounting.dll;VelraZo.DMData.AccountingSP;spPMLeaseComboFromUnit [!String:@unit]")]
		[StoredProcedureOriginalQuery("create procedure spPMLeaseComboFromUnit(@unit) as select LEASE, DESCRIPTION from PMM_LEASE where UNIT = @unit order by LEASE")]
		[StoredProcedureColumns( new string[] { "LEASE", "DESCRIPTION" } )]
		[StoredProcedureTableName("PMM_LEASE")]
		public static DataSet spPMLeaseComboFromUnit( IDataBridge dbconnection, string __paramunit, out int recordsaffected )
		{
			// Filters on UNIT alone, so a unit number shared by several properties returns the
			// leases of all of them.
			return Scan( dbconnection, "PMM_LEASE", new string[] { "LEASE", "DESCRIPTION" }, "LEASE", out recordsaffected, "UNIT", __paramunit );
		}

		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.Accounting.dll;VelraZo.DMData.AccountingSP;spPMLeaseCombo")]
		[StoredProcedureOriginalQuery("create procedure spPMLeaseCombo() as select LEASE, DESCRIPTION from PMM_LEASE order by LEASE")]
		[StoredProcedureColumns( new string[] { "LEASE", "DESCRIPTION" } )]
		[StoredProcedureTableName("PMM_LEASE")]
		public static DataSet spPMLeaseCombo( IDataBridge dbconnection, out int recordsaffected )
		{
			return Scan( dbconnection, "PMM_LEASE", new string[] { "LEASE", "DESCRIPTION" }, "LEASE", out recordsaffected );
		}

		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.Accounting.dll;VelraZo.DMData.AccountingSP;spPMTenant [!String:@tenant]")]
		[StoredProcedureOriginalQuery("create procedure spPMTenant(@tenant) as select TENANT, TNAME from PMN_TENANT where TENANT = @tenant")]
		[StoredProcedureColumns( new string[] { "TENANT", "TNAME" } )]
		[StoredProcedureTableName("PMN_TENANT")]
		public static DataSet spPMTenant( IDataBridge dbconnection, string __paramtenant, out int recordsaffected )
		{
			// Looks one tenant up without sorting. recordsaffected is 0 when the key is null or
			// unknown, and counts every row if the key occurs more than once.
			return Scan( dbconnection, "PMN_TENANT", new string[] { "TENANT", "TNAME" }, "", out recordsaffected, "TENANT", __paramtenant );
		}

		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.Accounting.dll;VelraZo.DMData.AccountingSP;spPMAllTenants")]
		[StoredProcedureOriginalQuery("create procedure spPMAllTenants() as select TENANT, TNAME from PMN_TENANT order by TENANT")]
		[StoredProcedureColumns( new string[] { "TENANT", "TNAME" } )]
		[StoredProcedureTableName("PMN_TENANT")]
		public static DataSet spPMAllTenants( IDataBridge dbconnection, out int recordsaffected )
		{
			return Scan( dbconnection, "PMN_TENANT", new string[] { "TENANT", "TNAME" }, "TENANT", out recordsaffected );
		}

		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.Accounting.dll;VelraZo.DMData.AccountingSP;spJCJobExists [!String:@job]")]
		[StoredProcedureOriginalQuery("create procedure spJCJobExists(@job) as select count(*) from JCM_JOB where JOB = @job")]
		[StoredProcedureColumns( new string[] { "JOB_EXISTS" } )]
		[StoredProcedureTableName("JCM_JOB")]
		public static DataSet spJCJobExists( IDataBridge dbconnection, string __paramjob, out int recordsaffected )
		{
			int count;
			// Scan runs only for its count. The DataSet it returns is discarded, and count ends up
			// as the number of JCM_JOB rows whose JOB equals the parameter, for example 0 for an
			// unknown or null job.
			Scan( dbconnection, "JCM_JOB", new string[] { "JOB" }, "", out count, "JOB", __paramjob );
			DataSet temp__dsResult__ = new DataSet();
			// The result is built by hand, so it carries the JOB_EXISTS column named in the
			// columns attribute under the table name JCM_JOB.
			DataTable exists = temp__dsResult__.Tables.Add( "JCM_JOB" );
			exists.Columns.Add( "JOB_EXISTS", typeof( int ) );
			exists.Rows.Add( count );
			// Exactly one row is always returned, holding the count, so recordsaffected is 1 even
			// when the job does not exist. Callers must read JOB_EXISTS, not the row count.
			recordsaffected = 1;
			return temp__dsResult__;
		}

		/// <summary>The table's name when the company data holds it, else no row.</summary>
		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.Accounting.dll;VelraZo.DMData.AccountingSP;spAccountingTableName [!String:@tableName]")]
		[StoredProcedureOriginalQuery("create procedure spAccountingTableName(@tableName) as select TABLE_NAME from the data dictionary's tables where TABLE_NAME = @tableName")]
		[StoredProcedureColumns( new string[] { "TABLE_NAME" } )]
		public static DataSet spAccountingTableName( IDataBridge dbconnection, string __paramtableName, out int recordsaffected )
		{
			if( dbconnection == null )
			{
				// Checked here because this method calls ExecuteScan directly instead of going
				// through Scan.
				throw new StoredProcedureException("Bad Connection");
			}
			DataSet temp__dsResult__ = new DataSet();
			// This result table is named TABLES, and the method carries no table-name attribute.
			DataTable names = temp__dsResult__.Tables.Add( "TABLES" );
			names.Columns.Add( "TABLE_NAME", typeof( string ) );
			try
			{
				// The scan only probes for the table. Its rows are ignored, and reaching the next
				// line shows that the table could be read.
				dbconnection.ExecuteScan( __paramtableName, "", new Hashtable(), new Hashtable(), new StringCollection(), new Hashtable(), LockAction.None, "" );
				names.Rows.Add( __paramtableName );
			}
			catch( StoredProcedureException )
			{
				// no such table
			}
			// 1 when the probe succeeded, 0 when a StoredProcedureException was caught. Any other
			// exception from the bridge passes to the caller.
			recordsaffected = names.Rows.Count;
			return temp__dsResult__;
		}

		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.Accounting.dll;VelraZo.DMData.AccountingSP;spPMTenantKeysFromLease [!String:@llrcmb]")]
		[StoredProcedureOriginalQuery("create procedure spPMTenantKeysFromLease(@llrcmb) as select PMN_TENANT_TENANT_LEASE.TENID from PMN_TENANT_TENANT_LEASE where LLRCMB = @llrcmb")]
		[StoredProcedureColumns( new string[] { "PMN_TENANT_TENANT_LEASE.TENID" } )]
		[StoredProcedureTableName("PMN_TENANT_TENANT_LEASE")]
		public static DataSet spPMTenantKeysFromLease( IDataBridge dbconnection, string __paramllrcmb, out int recordsaffected )
		{
			// Filters the link table directly by lease, ordered by TENID. It then renames TENID to
			// the qualified name listed in the columns attribute.
			return TenantKeys( Scan( dbconnection, "PMN_TENANT_TENANT_LEASE", new string[] { "TENID" }, "TENID", out recordsaffected, "LLRCMB", __paramllrcmb ) );
		}

		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.Accounting.dll;VelraZo.DMData.AccountingSP;spPMTenantKeysFromPropUnit [!String:@prop] [!String:@unit]")]
		[StoredProcedureOriginalQuery("create procedure spPMTenantKeysFromPropUnit(@prop, @unit) as select PMN_TENANT_TENANT_LEASE.TENID from PMN_TENANT_TENANT_LEASE, PMM_LEASE where PMN_TENANT_TENANT_LEASE.LLRCMB = PMM_LEASE.LEASE and PROPERTY = @prop and UNIT = @unit")]
		[StoredProcedureColumns( new string[] { "PMN_TENANT_TENANT_LEASE.TENID" } )]
		public static DataSet spPMTenantKeysFromPropUnit( IDataBridge dbconnection, string __paramprop, string __paramunit, out int recordsaffected )
		{
			// PROPERTY and UNIT belong to PMM_LEASE, not to the link table. TenantKeysOfLeases
			// therefore finds the matching leases first and then keeps the links pointing at them,
			// in place of the join the query attribute shows.
			return TenantKeysOfLeases( dbconnection, out recordsaffected, "PROPERTY", __paramprop, "UNIT", __paramunit );
		}

		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.Accounting.dll;VelraZo.DMData.AccountingSP;spPMTenantKeysFromProp [!String:@prop]")]
		[StoredProcedureOriginalQuery("create procedure spPMTenantKeysFromProp(@prop) as select PMN_TENANT_TENANT_LEASE.TENID from PMN_TENANT_TENANT_LEASE, PMM_LEASE where PMN_TENANT_TENANT_LEASE.LLRCMB = PMM_LEASE.LEASE and PROPERTY = @prop")]
		[StoredProcedureColumns( new string[] { "PMN_TENANT_TENANT_LEASE.TENID" } )]
		public static DataSet spPMTenantKeysFromProp( IDataBridge dbconnection, string __paramprop, out int recordsaffected )
		{
			// Same path with the property pair only, so the tenants of every unit of the property
			// come back.
			return TenantKeysOfLeases( dbconnection, out recordsaffected, "PROPERTY", __paramprop );
		}

		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.Accounting.dll;VelraZo.DMData.AccountingSP;spPMTenantKeysFromUnit [!String:@unit]")]
		[StoredProcedureOriginalQuery("create procedure spPMTenantKeysFromUnit(@unit) as select PMN_TENANT_TENANT_LEASE.TENID from PMN_TENANT_TENANT_LEASE, PMM_LEASE where PMN_TENANT_TENANT_LEASE.LLRCMB = PMM_LEASE.LEASE and UNIT = @unit")]
		[StoredProcedureColumns( new string[] { "PMN_TENANT_TENANT_LEASE.TENID" } )]
		public static DataSet spPMTenantKeysFromUnit( IDataBridge dbconnection, string __paramunit, out int recordsaffected )
		{
			return TenantKeysOfLeases( dbconnection, out recordsaffected, "UNIT", __paramunit );
		}

		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.Accounting.dll;VelraZo.DMData.AccountingSP;spPMTenantKeys")]
		[StoredProcedureOriginalQuery("create procedure spPMTenantKeys() as select PMN_TENANT_TENANT_LEASE.TENID from PMN_TENANT_TENANT_LEASE")]
		[StoredProcedureColumns( new string[] { "PMN_TENANT_TENANT_LEASE.TENID" } )]
		[StoredProcedureTableName("PMN_TENANT_TENANT_LEASE")]
		public static DataSet spPMTenantKeys( IDataBridge dbconnection, out int recordsaffected )
		{
			// Returns every link row's TENID ordered by TENID, so a tenant linked to several
			// leases appears once per lease.
			return TenantKeys( Scan( dbconnection, "PMN_TENANT_TENANT_LEASE", new string[] { "TENID" }, "TENID", out recordsaffected ) );
		}

		/// <summary>
		/// Scans the table, keeps the rows whose filter columns (pairs of column and value) hold the
		/// given values, and returns the named columns. A missing (null) value matches no row.
		/// </summary>
		private static DataSet Scan( IDataBridge dbconnection, string table, string[] columns, string orderBy, out int recordsaffected, params object[] filter )
		{
			// Fails before any scan, so callers never receive a partly built DataSet.
			if( dbconnection == null )
			{
				throw new StoredProcedureException("Bad Connection");
			}
			// The bridge receives only the table and the order column; the other arguments are
			// empty. All filtering happens below in memory, so the whole table is read however few
			// rows match.
			DataTable scanned = dbconnection.ExecuteScan( table, "", new Hashtable(), new Hashtable(), new StringCollection(), new Hashtable(), LockAction.None, orderBy );
			// Clone copies the columns without rows, giving ImportRow a table of the same shape to
			// copy matches into.
			DataTable kept = scanned.Clone();
			foreach( DataRow row in scanned.Rows )
			{
				bool matches = true;
				// Values sit at odd positions after their column names. With filter {"JOB", "100",
				// "EXTRA", "A"}, i = 0 tests JOB and i = 2 tests EXTRA. The loop stops at the
				// first false.
				for( int i = 0; matches && i < filter.Length; i += 2 )
				{
					// The null test comes first, so a null value never matches. Both sides are
					// turned into invariant-culture text and compared with ==, which is ordinal
					// and case-sensitive. A decimal 1.5 reads "1.5" under any UI culture, and
					// "abc" does not match "ABC".
					matches = filter[ i + 1 ] != null && Convert.ToString( row[ (string)filter[ i ] ], CultureInfo.InvariantCulture ) == Convert.ToString( filter[ i + 1 ], CultureInfo.InvariantCulture );
				}
				if( matches )
				{
					kept.ImportRow( row );
				}
			}
			DataSet temp__dsResult__ = new DataSet();
			// ToTable with distinct set to false projects only the requested columns in the given
			// order, keeps duplicate rows, and names the table after the source table. The result
			// is always a single table at index 0.
			temp__dsResult__.Tables.Add( new DataView( kept ).ToTable( table, false, columns ) );
			// Counts the kept rows, not the scanned ones; for example, 3 matches out of 50 rows
			// gives 3.
			recordsaffected = temp__dsResult__.Tables[ 0 ].Rows.Count;
			return temp__dsResult__;
		}

		/// <summary>The tenant keys of the leases whose columns hold the given values.</summary>
		private static DataSet TenantKeysOfLeases( IDataBridge dbconnection, out int recordsaffected, params object[] filter )
		{
			int count;
			List<string> leases = new List<string>();
			// The first pass collects the keys of the leases that match the filter pairs,
			// unsorted. The count from both scans is discarded.
			foreach( DataRow lease in Scan( dbconnection, "PMM_LEASE", new string[] { "LEASE" }, "", out count, filter ).Tables[ 0 ].Rows )
			{
				// Stored as invariant text, so the Contains test below compares the same
				// representation that Scan uses.
				leases.Add( Convert.ToString( lease[ 0 ], CultureInfo.InvariantCulture ) );
			}
			// Reads every link, ordered by TENID. LLRCMB is projected only so that each link can
			// be matched to a lease.
			DataSet links = Scan( dbconnection, "PMN_TENANT_TENANT_LEASE", new string[] { "TENID", "LLRCMB" }, "TENID", out count );
			DataTable keys = links.Tables[ 0 ];
			// Select() returns an array, so rows can be deleted while iterating. Example: with
			// leases L1 and L2 matching, the links (T1, L1), (T2, L3) and (T3, L2) leave T1 and
			// T3.
			foreach( DataRow link in keys.Select() )
			{
				if( !leases.Contains( Convert.ToString( link[ "LLRCMB" ], CultureInfo.InvariantCulture ) ) )
				{
					link.Delete();
				}
			}
			// Deleted rows stay in Rows, and are counted, until AcceptChanges removes them.
			// Without this call, recordsaffected would include the removed links.
			keys.AcceptChanges();
			// LLRCMB is dropped only after the match, leaving TENID alone for TenantKeys to
			// rename.
			keys.Columns.Remove( "LLRCMB" );
			recordsaffected = keys.Rows.Count;
			return TenantKeys( links );
		}

		/// <summary>The key column under the qualified name the tenant target reads.</summary>
		private static DataSet TenantKeys( DataSet keys )
		{
			// Renames the column in place and returns the same DataSet. The first table must have
			// a TENID column, which every caller's projection includes, to match the qualified
			// name in the columns attributes.
			keys.Tables[ 0 ].Columns[ "TENID" ].ColumnName = "PMN_TENANT_TENANT_LEASE.TENID";
			return keys;
		}
	}
}
