using Sage.Data.MetaData;

namespace Sage.Business.CRE
{
	/// <summary>
	/// Runs the format stored procedures of the accounting database and reads its data dictionary.
	/// </summary>
	internal class StoredProcBase
	{
		/// <summary>Names of the format stored procedures.</summary>
		internal static class StoredProcs
		{
			internal const string FormatText = "FormatText";
			internal const string FormatTextWithSection = "FormatTextWithSection";
			internal const string FormatTextByCode = "FormatTextByCode";
			internal const string UnformatText = "UnformatText";
			internal const string UnformatTextByCode = "UnformatTextByCode";
			internal const string GetSection = "GetSection";
			internal const string GetSectionCount = "GetSectionCount";
			internal const string GetSectionByFieldCodeAndSectionNumber = "GetSectionByFieldCodeAndSectionNumber";
			internal const string DelayCacheFlush = "DelayCacheFlush";
			internal const string FlushCache = "FlushCache";
		}

		/// <summary>Parameter names of the format stored procedures.</summary>
		internal static class ParamNames
		{
			internal const string TableName = "@TableName";
			internal const string FieldName = "@FieldName";
			internal const string Text = "@Text";
			internal const string Section = "@Section";
			internal const string FieldCode = "@FieldCode";
			internal const string SectionNumber = "@SectionNumber";
			internal const string Delay = "@Delay";
		}

		private readonly ConnectionManager _manager;

		protected StoredProcBase()
		{
		}

		internal StoredProcBase(ConnectionManager manager)
		{
			_manager = manager;
		}

		internal object ExecuteScalar(string storedProc)
		{
			return ExecuteScalar(storedProc, new string[0], new object[0]);
		}

		/// <summary>Runs the procedure on the accounting connection.</summary>
		internal object ExecuteScalar(string storedProc, string[] paramNames, object[] values)
		{
			return _manager.AccountingAccessor.ExecuteScalarCommand(storedProc, paramNames, values);
		}

		/// <summary>The dictionary's description of a field; null for an unknown table or field.</summary>
		internal IDataField GetMetaField(string tableName, string fieldName)
		{
			return _manager.AccountingAccessor.GetDataField(tableName, fieldName);
		}

		internal bool IsFormatted(string tableName, string fieldName)
		{
			IDataField field = GetMetaField(tableName, fieldName);
			return field != null && field.Formatted;
		}
	}
}
