using System;
using Sage.Diagnostics;
using System.Globalization;

namespace VelraZo.CypressDVAAdapters
{
    public static class CypressPermissionsHelper
    {
        /// <summary>
        /// Just a helper constant.
        /// </summary>
        public const string PermsNone = "";

        /// <summary>
        /// This converts a cypress permission enum to a string that represents the hexadecimal value.
        /// </summary>
        /// <param name="perms"></param>
        /// <returns></returns>
        public static string GetPermissions(CypressPermissions perms)
        {
            if (perms == CypressPermissions.None)
                return CypressPermissionsHelper.PermsNone;

            // Converts the flag enum to its underlying integer so it can be written as hex.
            int asInt = System.Convert.ToInt32(perms, CultureInfo.InvariantCulture);

            // Writes at least four uppercase hex digits with no prefix; for example 0x4000 becomes
            // "4000" and 0x12 becomes "0012".
            return String.Format(CultureInfo.InvariantCulture, "{0:X4}", asInt); 
        }

        /// <summary>
        /// This turns the string from XML into the equivalent Cypress permission enum.
        /// </summary>
        /// <param name="perms"></param>
        /// <returns></returns>
        public static CypressPermissions GetPermissions(string perms)
        {
            // The validator runs first, so empty input is rejected here and the None branch below
            // is only reached if the validator lets it through.
            ArgumentValidator.ValidateNonEmptyString(perms, "perms", "CypressPermissionHelper.GetPermissions");

            if (String.IsNullOrEmpty(perms))
                return CypressPermissions.None;
            // This has to be a hex conversion from the fugly hex string.
            return (CypressPermissions)Int32.Parse(perms, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }

        public static int GetPermissionsAsInt(CypressPermissions perms)
        {
            if (perms == CypressPermissions.None)
                return 0;

            return System.Convert.ToInt32(perms, CultureInfo.InvariantCulture);
        }

        public static CypressPermissions GetPermissionsFromInt(int perms)
        {
            if (perms == 0)
                return CypressPermissions.None;

            return (CypressPermissions)perms;
        }


        /// <summary>
        /// This API will get the cypress "super user" permissions for a role.
        /// </summary>
        /// <returns></returns>
        public static CypressPermissions GetSuperRolePermissions()
        {
            // Holds the same flags as GetRealCypressRoleOwnerPermissions; the two stay identical
            // unless one is changed by itself.
            return CypressPermissions.ReadRole | CypressPermissions.WriteRole | CypressPermissions.DeleteRole | CypressPermissions.CopyRole | CypressPermissions.ControlRole | CypressPermissions.AppendRole | CypressPermissions.ExecuteRole | CypressPermissions.OwnerSecurity;
        }
        /// <summary>
        /// This is the set of permissions for the cypress owner who is not the cypress admin.  It does not
        /// include the admin permissions - "copy role", "control role", or "append role".
        /// </summary>
        /// <returns></returns>
        public static CypressPermissions GetRealCypressOwnerPermissions()
        {
            return CypressPermissions.ReadRole | CypressPermissions.WriteRole | CypressPermissions.DeleteRole | CypressPermissions.ExecuteRole | CypressPermissions.OwnerSecurity;
        }
        /// <summary>
        /// Sometimes useful to get all the permissions including role/sub-admin permissions.
        /// </summary>
        /// <returns></returns>
        public static CypressPermissions GetRealCypressRoleOwnerPermissions()
        {
            return CypressPermissions.ReadRole | CypressPermissions.WriteRole | CypressPermissions.DeleteRole | CypressPermissions.CopyRole | CypressPermissions.ControlRole | CypressPermissions.AppendRole | CypressPermissions.ExecuteRole | CypressPermissions.OwnerSecurity; 
        }
        /// <summary>
        /// This checks if the 16384 bit is set in the permissions - which in Cypress means it is an override.
        /// </summary>
        /// <param name="cypPerms"></param>
        /// <returns></returns>
        public static bool IsCypressPermissionAnOverride(CypressPermissions cypPerms)
        {
            // Tests only bit 0x4000 (16384) and ignores all other flags.
            return (((int)cypPerms & 0x4000) == 0x4000);
        }
    }
}
