/*
 * Base for RM lists that fill a DataTable from a subclass's SQL Query on the SqlConnection that RM
 * returns. DataListActive and GetData are sealed, so subclasses supply only the query text.
 */
using System.Data;
using System.Data.SqlClient;
using System.Globalization;

namespace VelraZo.DMServiceExtensions
{
    abstract class RMDataTargetBase : TSCustomDataTarget
    {
        protected abstract string Query { get; }

        protected sealed override bool DataListActive()
        {
            SqlConnection RMConnection = RM;
            // The list is active only when the base allows it and RM gives an open connection.
            return base.DataListActive() && RMConnection != null && RMConnection.State == ConnectionState.Open;
        }

        protected sealed override DataTable GetData()
        {
            SqlDataAdapter adapter = new SqlDataAdapter(Query, RM);
            DataTable data = new DataTable("Table");
            data.Locale = CultureInfo.InvariantCulture;
            adapter.Fill(data);
            return data;
        }
    }
}
