/*
 * Adds two accounts to the DV role named "Super Role": the local service account "DMDocuVaultUser"
 * and the account running the installer, both built with the super-role permission set. A role
 * adapter is connected to the local machine and the role collection is read once, then passed to
 * both add calls. Any exception is written to the context writer and not rethrown, so the caller
 * sees the step finish either way. The xml arguments are never read.
 */
using System;
using System.Globalization;
using System.IO;

using Cypress.DVA;

using VelraZo.CypressDVAAdapters;
using VelraZo.DMCommon;
using VelraZo.DMInstaller.Resources;

namespace VelraZo.DMInstaller
{
    public class OneDotOneToOneDotTwoImpersonationSetup : IUpgrader
    {
        #region constructors...

        public OneDotOneToOneDotTwoImpersonationSetup()
        {
        }

        #endregion

        #region IUpgrader Members...

        public void Upgrade(System.Xml.XPath.IXPathNavigable navDMXml, string upgradeFilePath, TextWriter context)
        {
            // Starts as null so the finally block disconnects only when construction got that far.
            CypressDvaAdapterRoles adapterRole = null;
            try
            {
                adapterRole = new CypressDvaAdapterRoles();
                adapterRole.Connect("DocuVault", "127.0.0.1");

                // There are two user accounts which we wish to grant super powers to:
                //      1) The local DM service account
                //      2) The user account of the user running the installer

                // DM Service Account
                CypressUser dvServiceUser = new CypressUser(".", 
                                                            "DMDocuVaultUser", 
                                                            CypressPermissionsHelper.GetSuperRolePermissions());

                // Installer user account
                CypressUser installerUser = 
                    new CypressUser(DMSecurityHelper.GetCurrentDomain(),
                                    DMSecurityHelper.GetCurrentUserName(),
                                    CypressPermissionsHelper.GetSuperRolePermissions());

                // Add users to Super Role
                CypressRoleCollection roles = adapterRole.GetRolesFromDV();
                // Both calls share the roles collection fetched just above, so it is read from DV
                // only once.
                adapterRole.AddUserToRoleInDV(roles, "Super Role", dvServiceUser);
                adapterRole.AddUserToRoleInDV(roles, "Super Role", installerUser);
                // Reached only after both adds return; a failure in either skips this message and
                // goes to the catch.
                if (context != null)
                {
                    context.WriteLine(Resources.DMInstaller.msgUserAddedToSuperRole);
                }
            }
            catch (Exception exc)
            {
                // Connection, lookup and add failures all end here; the message embeds only the
                // exception text.
                string message =
                    string.Format(CultureInfo.CurrentCulture, Resources.DMInstaller.errorExcDuringImpersonation, exc.Message);
                if (context != null)
                {
                    context.WriteLine(message);
                }
            }
            finally
            {
                if (adapterRole != null)
                {
                    adapterRole.Disconnect();
                }
            }
        }

        #endregion
    }
}
