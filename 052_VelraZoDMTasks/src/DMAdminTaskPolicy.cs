using VelraZo.DMBusiness;
using VelraZo.DMCommon;
using VelraZo.DMSecurityManager;


namespace VelraZo.DMTasks
{
	/// <summary>
	/// Task policy that checks for document management administration rights.
	/// </summary>
	public class DMAdminTaskPolicy : DMBasePolicy
	{
		#region Construction
		/// ------------------------------------------------------------
		/// <summary>
		/// Default ctor for the task policy.
		/// </summary>
		/// ------------------------------------------------------------
		public DMAdminTaskPolicy()
		{   }
		#endregion

		#region Method Overrides
		/// ------------------------------------------------------------
		/// <summary>
		/// Determine if the task is allowed to run
		/// </summary>
		/// <returns>True if the current user may administer document management.</returns>
		/// ------------------------------------------------------------
		protected override bool PolicyValue()
		{
			//
			//when the product was installed, the configuration tool was not run.
			//we will assume this means the user is a firm installation and
			//this is the first person configuring the system. we will only validate
			//if the user is a security admin
			if (Settings.DocumentManagementConfigured == false)
			{
                // With security off, any user passes. Otherwise the user must be both security
                // admin and application admin. The non-short-circuit & always evaluates both
                // checks.
                return !SecurityManager.IsSTOSecurityEnabled() || (SecurityManager.IsCurrentUserASageSecurityAdmin() & SecurityManager.IsCurrentUserASageApplicationAdmin()); 
            }

            //
            //Check that the current user is a Privileged or Power user in the OS,
            //or that the user is a security and application admin
            return Settings.DocumentManagementOperatorIsPrivilegedOrPower || (SecurityManager.IsCurrentUserASageSecurityAdmin() & SecurityManager.IsCurrentUserASageApplicationAdmin());
		}

		/// <summary>
		/// A true turnOn returns the admin text, and a false one returns the not-admin text. Every
		/// other path in this method ignores the result of PolicyValue.
		/// </summary>
		public override string GetPolicyDescription(bool turnOn)
		{
			if(turnOn)
				return Resources.DMTasks.msgUserIsStoAdmin;
			else
				return Resources.DMTasks.msgUserIsNotStoAdmin;
		}
		#endregion
	}
}
