using System;
using System.Data;
using System.Globalization;
using Sage.Diagnostics;
using VelraZo.DMCommon;
using VelraZo.DMItemLists;

namespace VelraZo.DMBusiness
{
    /// <summary>Reads the index values of DM documents from the accounting records they are linked to.</summary>
    public abstract class EntityHelperBase
    {
        /// <summary>
        /// The index values an accounting record gives a document of type docType: each active
        /// index mapped to a data field (DBTableName, FieldName) takes that field of the first row
        /// of its table in tsData. Null when tsData holds no row for any mapped index.
        /// </summary>
        public static DMIndexesCollection GetDMIndexesForTSData(DataSet tsData, DocumentType docType)
        {
            ArgumentValidator.ValidateNonNullReference(docType, "docType", "EntityHelperBase.GetDMIndexesForTSData");
            if (tsData == null)
                return null;
            DMIndexesCollection idxs = new DMIndexesCollection();
            bool found = false;
            foreach (ActiveIndex activeIndex in docType.ActiveIndexes)
            {
                if (string.IsNullOrEmpty(activeIndex.FieldName) || string.IsNullOrEmpty(activeIndex.DBTableName))
                    continue;
                DataTable table = tsData.Tables[activeIndex.DBTableName];
                if (table == null || table.Rows.Count == 0 || !table.Columns.Contains(activeIndex.FieldName))
                    continue;
                found = true;
                object value = table.Rows[0][activeIndex.FieldName];
                if (value != DBNull.Value && value != null)
                    idxs.Add(activeIndex.IndexId, ToIndexValue(value));
            }
            return found ? idxs : null;
        }

        /// <summary>A field value as the vault keeps index values: dates as OLE date numbers, numbers as doubles, the rest as text.</summary>
        private static object ToIndexValue(object value)
        {
            if (value is DateTime)
                return ((DateTime)value).ToOADate();
            if (value is bool)
                return (bool)value ? 1.0 : 0.0;
            if (value is IConvertible && !(value is string) && !(value is char))
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
