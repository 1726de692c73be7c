using System.Data;
using System.IO;

using Sage.Configuration;

namespace Sage.Business.AOF
{
    /// <summary>
    /// The metadata tables of the entity layer: one DataSet XML file per table (with an inline
    /// schema where columns need a type) in tspath://MetaData, that is &lt;data root&gt;/MetaData.
    /// </summary>
    internal static class MetaDataTables
    {
        internal static DataTable Read(string tableName)
        {
            DataSet dataSet = new DataSet();
            dataSet.ReadXml(Path.Combine(PathRegistrar.ResolveUrl("tspath://MetaData"), tableName + ".xml"));
            return dataSet.Tables.Count > 0 ? dataSet.Tables[0] : new DataTable(tableName);
        }

        /// <summary>
        /// The first row whose column holds the value; null when there is none or no such table.
        /// </summary>
        internal static DataRow Find(string tableName, string column, string value)
        {
            if (!File.Exists(Path.Combine(PathRegistrar.ResolveUrl("tspath://MetaData"), tableName + ".xml")))
            {
                return null;
            }
            DataTable table = Read(tableName);
            foreach (DataRow row in table.Rows)
            {
                if (table.Columns.Contains(column) && row[column].ToString() == value)
                {
                    return row;
                }
            }
            return null;
        }
    }
}
