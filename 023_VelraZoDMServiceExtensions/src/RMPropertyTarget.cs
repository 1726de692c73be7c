using System.Globalization;

namespace VelraZo.DMServiceExtensions
{
    class RMPropertyTarget : RMDataTargetBase
    {
        /// <summary>
        /// The {0} placeholder takes SyrovioDatabase.UserCriteria, whose values are already quoted
        /// and escaped. DISTINCT merges duplicate rows, such as a property granted both to the user
        /// and to a group.
        /// </summary>
        const string QueryFormat =
            "SELECT DISTINCT sec.Item as 'Property', prop.Name as 'Property Name' " +
            "FROM tblSecurity sec, tblProperty prop " +
            "WHERE sec.UserName IN ({0}) AND sec.Type = 'Property' AND sec.Item = prop.Property";

        protected override string Query
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, QueryFormat, SyrovioDatabase.UserCriteria);
            }
        }
    }
}
