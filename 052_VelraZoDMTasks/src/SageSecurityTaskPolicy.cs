using System;
using VelraZo.DMSecurityManager;

namespace VelraZo.DMTasks
{
    /// <summary>
    /// Determines if the current user has been approved to use the current task. 
    /// </summary>
    public class SageSecurityTaskPolicy : DMBasePolicy
    {
        /// <summary>
        /// Resturns true if the current user has access to the current task, in this PDocument Management task tree; false otherwise.
        /// </summary>
        /// <returns>True if the current user has access to the current task; false otherwise.</returns>
        protected override bool PolicyValue()
        {
            // Security entries are keyed by the task's long name, not its ID.
            string taskName = Task.LongName;

            //When doing queries the settings file contain an entry for the query folder only.
            if (Task.ID.IndexOf("DM-Query-") != -1)
            {
                // Every query task (its ID contains "DM-Query-") is checked against the single
                // entry for the query folder. For example, ID "DM-Query-42" is looked up as "DM >
                // Queries".
                taskName = "DM > Queries";
            }

            return SecurityManager.IsTaskAllowedForCurrentUser(taskName);
        }

        /// <summary>
        /// Returns user descriptin when the policy is on/off.
        /// </summary>
        /// <param name="turnOn">true if policy is on, false otherwise</param>
        /// <returns>User descriptin when the policy is on/off.</returns>
        public override string GetPolicyDescription(bool turnOn)
        {
            if (turnOn)
            {
                return Resources.DMTasks.msgUserIsAllowedPerSageSecurity;
            }
            else
            {
                return Resources.DMTasks.msgUserIsNotAllowedPerSageSecurity;
            }
        }
    }
}
