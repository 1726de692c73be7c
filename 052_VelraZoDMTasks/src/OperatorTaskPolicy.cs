/*
 * Grants the operator task policy when DMSettings marks the current user as a document management
 * operator. If reading that setting throws ApplicationException, the policy is treated as off. The
 * description puts the current Windows user name into the on or off message.
 */
using System;
using VelraZo.DMTasks.Resources;
using System.Globalization;

namespace VelraZo.DMTasks
{
    public class OperatorTaskPolicy : DMBasePolicy
    {
        public OperatorTaskPolicy()
        {      
        }

        #region DMBasePolicy override methods
        protected override bool PolicyValue()
        {
            bool newPolicy = false;
            try
            {
                newPolicy = Settings.DocumentManagementOperator;
            }
            catch (ApplicationException)
            {
                // eat it, the policy is false
            }
            return newPolicy;
        }

        public override string GetPolicyDescription (bool turnOn)
		{ 
            if (turnOn)
            {
                return string.Format(CultureInfo.InvariantCulture, DMTasks.msgUserIsDmOperator, Environment.UserName);
            }
            else
            {
                return string.Format(CultureInfo.InvariantCulture, DMTasks.msgUserIsNotDmOperator, Environment.UserName);
            }
		}
        #endregion
    }
}
