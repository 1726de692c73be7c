using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using Sage.Data.CRE;

namespace Sage.Business.CRE
{
	/// <summary>
	/// The format tables, each read once through the connection manager's accessors and kept until
	/// reset: the company's custom lists and sections, the system's custom lists, key fields and sections.
	/// The system tables come with the column names of the company ones (FieldCode, Id, Description,
	/// Default, Length).
	/// </summary>
	internal sealed class ReadCache : IDisposable
	{
		private readonly ConnectionManager _manager;
		private DataTable _accountingCustomLists;
		private DataTable _accountingSections;
		private DataTable _systemCustomLists;
		private DataTable _systemKeyFields;
		private DataTable _systemSections;

		internal ReadCache(ConnectionManager manager)
		{
			_manager = manager;
		}

		internal DataTable AccountingCustomListsDataTable
		{
			get { return _accountingCustomLists ?? (_accountingCustomLists = Scan(_manager.AccountingAccessor, "COMAPI_AO_CustomLists")); }
		}

		internal DataTable AccountingSectionsDataTable
		{
			get { return _accountingSections ?? (_accountingSections = Scan(_manager.AccountingAccessor, "COMAPI_AO_Sections")); }
		}

		internal DataTable SystemCustomListsDataTable
		{
			get
			{
				return _systemCustomLists ?? (_systemCustomLists = Scan(_manager.SystemAccessor, "FLD_TS_CUSTOM_LISTS",
					"FIELD_CODE", Fields.FieldCode, "LIST_INDEX", "Id", "LIST_ITEM", Fields.Description, "LIST_DEFAULT", Fields.Default));
			}
		}

		internal DataTable SystemKeyFieldsDataTable
		{
			get
			{
				return _systemKeyFields ?? (_systemKeyFields = Scan(_manager.SystemAccessor, "FLD_TS_FIELDS",
					"FIELD_CODE", Fields.FieldCode, "DESCRIPTION", Fields.Description, "LENGTH", Fields.Length));
			}
		}

		internal DataTable SystemSectionsDataTable
		{
			get { return _systemSections ?? (_systemSections = Scan(_manager.SystemAccessor, "COMAPI_AO_Sections")); }
		}

		internal void ResetAccountingCustomListsDataTable()
		{
			_accountingCustomLists = null;
		}

		internal void ResetAccountingSectionsDataTable()
		{
			_accountingSections = null;
		}

		internal void ResetSystemCustomListsDataTable()
		{
			_systemCustomLists = null;
		}

		internal void ResetSystemKeyFieldsDataTable()
		{
			_systemKeyFields = null;
		}

		internal void ResetSystemSectionsDataTable()
		{
			_systemSections = null;
		}

		internal void ResetAll()
		{
			ResetAccountingCustomListsDataTable();
			ResetAccountingSectionsDataTable();
			ResetSystemCustomListsDataTable();
			ResetSystemKeyFieldsDataTable();
			ResetSystemSectionsDataTable();
		}

		public void Dispose()
		{
			ResetAll();
		}

		/// <summary>The table's rows; with column/alias pairs, only those columns under their aliases.</summary>
		private static DataTable Scan(DataAccessor accessor, string table, params string[] columnAliases)
		{
			StringCollection columns = new StringCollection();
			Hashtable aliases = new Hashtable();
			for (int i = 0; i < columnAliases.Length; i += 2)
			{
				columns.Add(columnAliases[i]);
				aliases[columnAliases[i]] = columnAliases[i + 1];
			}
			return accessor.DataBridge.ExecuteScan(table, string.Empty, null, null, columns, aliases, LockAction.None, string.Empty);
		}
	}
}
