/*
 * Grants the security-admin task policy. With STO security off the policy is on for everyone, and
 * with it on, only a Sage security administrator passes. Any exception is logged and turns the
 * policy off. The descriptions are fixed resource texts.
 */
using System;
using VelraZo.DMCommon;
using VelraZo.DMSecurityManager;
using VelraZo.DMTasks.Resources;

namespace VelraZo.DMTasks
{
    public class SageAdminTaskPolicy : DMBasePolicy  
    {
        public SageAdminTaskPolicy()
        {      
        }

        protected override bool PolicyValue()
        {
            bool newPolicy = true;
            try
            {
                if (SecurityManager.IsSTOSecurityEnabled())
                {
                    newPolicy = SecurityManager.IsCurrentUserASageSecurityAdmin();
                }
            }
            catch (Exception ex)
            {
                DMBaseException.LogError(ex.Message);
                newPolicy = false;
            }
            return newPolicy;
        }

        public override string GetPolicyDescription(bool turnOn)
        {
            if (turnOn)
            {
                return DMTasks.msgUserIsSageAdmin;
            }
            else
            {
                return DMTasks.msgUserIsNotSageAdmin;
            }
        }
    }
}
