#define STANDALONE
namespace VelraZo.DMData
{
	using System.Data;
	using System.Collections;
	using System.Collections.Specialized;
	using Sage.Data.CRE;

	public class SystemSP
	{
		#if STANDALONE
		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.System.dll;VelraZo.DMData.SystemSP;spFields ")]
		[StoredProcedureOriginalQuery("create procedure spFields() as select FIELD_CODE, DESCRIPTION, FIELD_TYPE, LENGTH, MAX_LENGTH from FLD_TS_FIELDS")]
		[StoredProcedureAliasInformation( new string[] { "FIELD_CODE", "DESCRIPTION", "FIELD_TYPE", "LENGTH", "MAX_LENGTH"  }
			, new string[] { "FIELD_CODE", "DESCRIPTION", "FIELD_TYPE", "LENGTH", "MAX_LENGTH"  }
			, new string[] { "FLD_TS_FIELDS"  }
			, new string[] { "FLD_TS_FIELDS"  } )]
		#endif
		[StoredProcedureColumns( new string[] { "FIELD_CODE", "DESCRIPTION", "FIELD_TYPE", "LENGTH", "MAX_LENGTH"  } )]
		[StoredProcedureTableName("FLD_TS_FIELDS")]
		public static DataSet spFields( IDataBridge dbconnection, out int recordsaffected )
		{
			if( dbconnection == null )
			{
				throw new StoredProcedureException("Bad Connection");
			}
			DataSet temp__dsResult__ = new DataSet();
			System.Collections.Specialized.StringCollection vcolumns = new System.Collections.Specialized.StringCollection();
			vcolumns.Add( "FIELD_CODE");
			vcolumns.Add( "DESCRIPTION");
			vcolumns.Add( "FIELD_TYPE");
			vcolumns.Add( "LENGTH");
			vcolumns.Add( "MAX_LENGTH");
			Hashtable aggregatefunctionlist = new Hashtable();
			Hashtable havingparameters = new Hashtable();
			Hashtable aliaslist = new Hashtable();
			recordsaffected = 0;
			DataTable tb1Columns;

			tb1Columns = dbconnection.ExecuteScan( "FLD_TS_FIELDS", "", aggregatefunctionlist, havingparameters, vcolumns, aliaslist, LockAction.None, "") as DataTable;
			temp__dsResult__.Tables.Add( tb1Columns );
			if( tb1Columns != null )
			{
                temp__dsResult__.Tables[0].DefaultView.Sort = "";
				recordsaffected = temp__dsResult__.Tables[ 0 ].Rows.Count;
			}
			return temp__dsResult__;
		}
		#if STANDALONE
		[StoredProcedureCall("call tspath://shared/DM.StoredProcedures.System.dll;VelraZo.DMData.SystemSP;spCustomLists ")]
		[StoredProcedureOriginalQuery("create procedure spCustomLists() as select FIELD_CODE, LIST_INDEX, LIST_ITEM, LIST_DEFAULT from FLD_TS_CUSTOM_LISTS")]
		[StoredProcedureAliasInformation( new string[] { "FIELD_CODE", "LIST_INDEX", "LIST_ITEM", "LIST_DEFAULT"  }
			, new string[] { "FIELD_CODE", "LIST_INDEX", "LIST_ITEM", "LIST_DEFAULT"  }
			, new string[] { "FLD_TS_CUSTOM_LISTS"  }
			, new string[] { "FLD_TS_CUSTOM_LISTS"  } )]
		#endif
		[StoredProcedureColumns( new string[] { "FIELD_CODE", "LIST_INDEX", "LIST_ITEM", "LIST_DEFAULT"  } )]
		[StoredProcedureTableName("FLD_TS_CUSTOM_LISTS")]
		public static DataSet spCustomLists( IDataBridge dbconnection, out int recordsaffected )
		{
			if( dbconnection == null )
			{
				throw new StoredProcedureException("Bad Connection");
			}
			DataSet temp__dsResult__ = new DataSet();
			System.Collections.Specialized.StringCollection vcolumns = new System.Collections.Specialized.StringCollection();
			vcolumns.Add( "FIELD_CODE");
			vcolumns.Add( "LIST_INDEX");
			vcolumns.Add( "LIST_ITEM");
			vcolumns.Add( "LIST_DEFAULT");
			Hashtable aggregatefunctionlist = new Hashtable();
			Hashtable havingparameters = new Hashtable();
			Hashtable aliaslist = new Hashtable();
			recordsaffected = 0;
			DataTable tb1Columns;

			tb1Columns = dbconnection.ExecuteScan( "FLD_TS_CUSTOM_LISTS", "", aggregatefunctionlist, havingparameters, vcolumns, aliaslist, LockAction.None, "") as DataTable;
			temp__dsResult__.Tables.Add( tb1Columns );
			if( tb1Columns != null )
			{
                temp__dsResult__.Tables[0].DefaultView.Sort = "";
				recordsaffected = temp__dsResult__.Tables[ 0 ].Rows.Count;
			}
			return temp__dsResult__;
		}
	}
}
