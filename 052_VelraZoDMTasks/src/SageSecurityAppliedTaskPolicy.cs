using System;
using VelraZo.DMCommon;

namespace VelraZo.DMTasks
{
	/// <summary>
	/// Task policy that checks whether security has been applied.
	/// </summary>
	public class SageSecurityAppliedTaskPolicy : DMBasePolicy
	{
		/// ------------------------------------------------------------
		/// <summary>
		/// Constructor
		/// </summary>
		/// ------------------------------------------------------------
		public SageSecurityAppliedTaskPolicy()
		{
		}

		/// ------------------------------------------------------------
		/// <summary>
		/// Actually determines the policy's state. Returns true or false 
		/// if it is enabled or not.
		/// </summary>
		/// <returns>True if the condition has been met, false otherwise.</returns>
		/// ------------------------------------------------------------
		protected override bool PolicyValue()
		{
			// Starts as true, so a check that throws leaves the policy met. The error is logged
			// and not rethrown.
			bool result = true;
			try
			{
				result = VelraZo.DMCommon.DvaMessageHelper.IsSageSecurityApplied();
			}
			catch (Exception except)
			{
				DMBaseException.LogError(except.Message);
			}
			return result;
		}

		public override string GetPolicyDescription(bool turnOn)
		{
			// When turnOn is true, the text returned says security is not applied.
			if(turnOn)
				return Resources.DMTasks.msgSageSecurityNotAppliedSTOSecEnabled;
			else
				return Resources.DMTasks.msgSageSecurityApplied;
		}	
	}
}
