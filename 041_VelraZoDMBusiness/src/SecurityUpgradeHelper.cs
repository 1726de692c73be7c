using System;
using System.Globalization;
using VelraZo.DMSecurityManager;

namespace VelraZo.DMBusiness
{
    /// <summary>Helps move DM operators to Sage security users.</summary>
    public static class SecurityUpgradeHelper
    {
        /// <summary>
        /// A Sage user name for the operator: its name cut to maxLength, or, when that name is
        /// taken, the name cut shorter and followed by the first free number.
        /// </summary>
        public static string GetUniqueSageUserNameForDmOperator(string operatorName, SageUserCollection users, int maxLength)
        {
            string name = operatorName.Length > maxLength ? operatorName.Substring(0, maxLength) : operatorName;
            for (int i = 1; users.GetSageUserIdForSageUserName(name) != null; i++)
            {
                string suffix = i.ToString(CultureInfo.InvariantCulture);
                name = operatorName.Substring(0, Math.Min(operatorName.Length, Math.Max(0, maxLength - suffix.Length))) + suffix;
            }
            return name;
        }
    }
}
