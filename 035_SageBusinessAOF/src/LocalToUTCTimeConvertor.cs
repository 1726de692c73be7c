using System;
using System.Collections.Generic;
using System.Data;

using Sage.AOF;

namespace Sage.Business.AOF
{
	/// <summary>
	/// An agent that converts any local DateTime columns into UTC date times.
	/// </summary>
	public class LocalToUTCTimeConvertor
		: EntityRulesAgent
	{
		/// <summary>
		/// Sets the time on any datetimecolumns.
		/// </summary>
		protected override void OnActivate()
		{
			// Ordinals are collected once so each row is checked only against DateTime columns.
			List<int> dateTimeColumnList = new List<int>();
			foreach (DataColumn column in dataTable.Columns)
			{
				if (column.DataType == typeof(System.DateTime))
				{
					dateTimeColumnList.Add(column.Ordinal);
				}
			}
			foreach (DataRow row in dataTable.Rows)
			{
				foreach (int ordinal in dateTimeColumnList)
				{
					// Null cells are skipped because DBNull cannot be cast to DateTime.
					if (row[ordinal] == DBNull.Value) continue;
					DateTime current = (DateTime)row[ordinal];
					// ToUniversalTime treats Unspecified values as local, and running this twice
					// on the same rows would shift them twice.
					row[ordinal] = current.ToUniversalTime();
				}
			}
		}
	}
}
