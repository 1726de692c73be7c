/*
 * Lists the units of one RM property, taken from TS_RM_Property, on which the current user or any
 * of their groups holds property security.
 */
using System.Globalization;
using Sage.Diagnostics;
using System.Data.SqlClient;

namespace VelraZo.DMServiceExtensions
{
    class RMUnitTarget : RMDataTargetBase
    {
        const string QueryFormat =
            "SELECT DISTINCT unit.Unit FROM tblSecurity sec, tblProp_Unit unit WHERE unit.Property = '{0}' AND sec.UserName IN ({1}) AND sec.Type = 'Property' AND sec.Item = unit.Property";

        protected override string Query
        {
            get
            {
                string propIndex = GetParameterValue("TS_RM_Property") as string;
                if (string.IsNullOrEmpty(propIndex))
                    propIndex = string.Empty;

                // Single quotes in the property are doubled so the SQL literal stays intact; a
                // missing property becomes '' in the query.
                return string.Format(CultureInfo.InvariantCulture, QueryFormat, propIndex.Replace("'", "''"), SyrovioDatabase.UserCriteria);
            }
        }
    }
}
