using System;
using System.Diagnostics;

namespace VelraZo.DMTasks
{
	/// <summary>
	/// Task policy that checks whether document management has been configured.
	/// </summary>
	public class ConfiguredTaskPolicy : DMBasePolicy
	{
		/// ------------------------------------------------------------
		/// <summary>
		/// default ctor for the task policy.
		/// </summary>
		/// ------------------------------------------------------------
		public ConfiguredTaskPolicy()
		{   }

		#region Method Overrides
		/// ------------------------------------------------------------
		/// <summary>
		/// Determine if the task is allowed to run
		/// </summary>
		/// <returns>True if document management has been configured, false if not.</returns>
		/// ------------------------------------------------------------
		protected override bool PolicyValue()
		{
			bool docConfig = false;
			// Only ApplicationException is caught. It is traced, and the policy then reads as not
			// configured. Other exceptions propagate.
			try
			{
				docConfig = Settings.DocumentManagementConfigured;
			}
			catch (ApplicationException except)
			{
				Trace.WriteLine(except.Message);
			}

			return docConfig;
		}

		public override string GetPolicyDescription(bool turnOn)
		{
			// A true turnOn returns the not-set-up text, and a false one returns the set-up text.
			if (turnOn)
				return Resources.DMTasks.msgDmNotSetup;
			return Resources.DMTasks.msgDmSetup;
		}
		#endregion
	}
}
