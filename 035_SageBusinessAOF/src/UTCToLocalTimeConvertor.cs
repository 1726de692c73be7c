/*
 * On activation, converts every DateTime value in the agent's data table from UTC to local time,
 * in place. It first collects the ordinals of DateTime columns, then rewrites each row's values in
 * those columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Sage.AOF;
using Sage.Data.AOF;
using Sage.LS1.Core;

namespace Sage.Business.AOF
{
    /// <summary>
    /// This agent converts all date/time values of the entity table from UTC to local time
    /// </summary>
    public class UTCToLocalTimeConvertor : EntityRulesAgent
    {
        #region Overriden Functions
        protected override void OnActivate()
        {
            List<int> dateColumns = new List<int>();
            foreach (DataColumn column in dataTable.Columns)
            {
                if (column.DataType == typeof(DateTime))
                    dateColumns.Add(column.Ordinal);
            }

            foreach (DataRow row in dataTable.Rows)
            {
                foreach (int ordinal in dateColumns)
                {
                    // The is-check skips DBNull entries. ToLocalTime leaves values of Local kind
                    // unchanged and treats Unspecified values as UTC.
                    if (row[ordinal] is DateTime)
                        row[ordinal] = ((DateTime)row[ordinal]).ToLocalTime();
                }
            }
        }
        #endregion
    }
}
