using System;
using System.Threading;
using System.IO;
using System.Security.Principal;
using System.Xml.XPath;
using VelraZo.DMCommon;
using VelraZo.CypressDVAAdapters;


namespace VelraZo.DMInstaller
{
	/// <summary>
	/// Provides upgrade (patch) for the 1.3 installation that adds the DocuVault user to the Super Role
	/// </summary>
	public class OneDotTwoToOneDotThreeImpersonationSetup : IUpgrader
	{
		#region Constructor
		public OneDotTwoToOneDotThreeImpersonationSetup()
		{}
		#endregion
		
		#region IUpgrader Members
		/// <summary>
		/// Upgrade (patch) the DV Roles for impersonation abilities 
		/// </summary>
		/// <param name="navDMXml">DM Fragment</param>
		/// <param name="upgradeFilePath">File Path for the patch document</param>
		/// <param name="context"><see cref="TextWriter"/> object to which log messages will be written</param>
		public void Upgrade(IXPathNavigable navDMXml, string upgradeFilePath, TextWriter context)
		{	
			// The fragment and upgrade file are not used; this step only changes role membership
			// in the vault.
			CypressDvaAdapterRoles roleAdapter = null;
			try
			{
				roleAdapter = new CypressDvaAdapterRoles();
				roleAdapter.Connect( "DocuVault", "127.0.0.1");
				// This user object is never used; the membership check below uses its own lookup.
				CypressUser adminUser = new CypressUser(
					Environment.MachineName, 
					"DMDocuVaultUser", 
					CypressPermissionsHelper.GetSuperRolePermissions());
				//
				// get Super role 
				//
				CypressRoleCollection allRoles = roleAdapter.GetRolesFromDV();
				// This lookup depends on the role name matching exactly "Super Role".
				CypressRole superRole = allRoles["Super Role"];
				
				//
				// Is the user new to Super Role
				//			
				string fullName = DMSecurityHelper.GetFullNameForDomainAndLogon( Environment.MachineName, "DMDocuVaultUser" );
				// Membership is looked up by the machine-qualified full name, so the account is
				// added only once on reruns.
				CypressUser docVaultUser = superRole.MemberList[fullName];
				if(docVaultUser == null)
				{
					docVaultUser = new CypressUser( 
						Environment.MachineName, 
						"DMDocuVaultUser",
						CypressPermissionsHelper.GetSuperRolePermissions());
					superRole.MemberList.Add( docVaultUser.FullName, docVaultUser );
				}
				
				// The role is written back even when the user was already a member.
				roleAdapter.UpdateRoleInDV(superRole);
				if( context != null)
				{
					context.WriteLine(Resources.DMInstaller.msgUserAddedToSuperRole);
				}
			}
			catch(Exception ex)
			{
				//don't throw exception, just continue with patch
				string message = string.Format( Thread.CurrentThread.CurrentCulture,
				                                Resources.DMInstaller.errorExcDuringImpersonation,
				                                ex.Message);
				// Every failure is logged and swallowed, so the rest of the patch continues
				// without this user in the role.
				if( context != null)
				{
					context.WriteLine(message);
				}
			}
			finally
			{
				// Disconnect runs whether or not the update succeeded.
				if( roleAdapter != null)
				{
					roleAdapter.Disconnect();
				}
			}
		}
		#endregion
	}
}
