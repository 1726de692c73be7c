/*
 * Grants a task policy only while the DV upgrade is reported as successful, and remembers the
 * outcome in a static field shared by every instance. When a check succeeds after an earlier check
 * failed, the policy posts a refresh-settings message to the shell. The description is the
 * upgrade-failed text, set only when a check fails.
 */
using VelraZo.DMCommon;
using VelraZo.DMTasks.Resources;
using Sage.Messaging;

namespace VelraZo.DMTasks
{
    public class UpgradeStatusTaskPolicy : DMBasePolicy
    {
        #region Private enum
        
        private enum UpgradeStatus
        {
            None            = 0,
            Availalable     = 1,
            UnAvailable     = 2
        }

        #endregion

        #region Constructors

        public UpgradeStatusTaskPolicy()
        {      
        }

        #endregion
      
        #region Overridden methods

        public override string GetPolicyDescription (bool turnOn)
		{ 
            // Stays null until a check fails; a later successful check does not change it.
            return _description;
        }

        #endregion

        #region Protected methods

        protected override bool PolicyValue()
        {
            bool currentUpgradeStatus = DvaMessageHelper.DidDVUpgradeSucceed();
            
            if (!currentUpgradeStatus)
            {
                _description = DMTasks.msgDVUpgradeFailed;
            }
            // The status is cached on every evaluation, so the next evaluation compares against
            // this one.
            CachePolicyValue(currentUpgradeStatus);

            
            return currentUpgradeStatus;
        }

        #endregion

        #region Private methods

        private void CachePolicyValue(bool newValue)
        {
            // The message is posted only on a change from UnAvailable to success. A failure
            // followed by a success posts once, while a first success from None posts nothing.
            if (newValue == true && _UpgradeStatus == UpgradeStatus.UnAvailable)
            {
                FireRefreshSettingsMessage();
            }

            _UpgradeStatus = (newValue) ? UpgradeStatus.Availalable : UpgradeStatus.UnAvailable;
        }

        private void FireRefreshSettingsMessage()
        {
            // With no shell the message is skipped, but the status below is still updated.
            if (AppShell != null)
            {
                IMessageTypeDescriptor refreshSettings = new MessageTypeDescriptor(AppDriver.DMRefreshSettings);

                AppShell.LocalMessageBoard.PostMessage(refreshSettings.Xml, null, null);
            }
        }

        #endregion

        #region Data

        private string _description; 
        static private UpgradeStatus _UpgradeStatus;

        #endregion
    }
}
