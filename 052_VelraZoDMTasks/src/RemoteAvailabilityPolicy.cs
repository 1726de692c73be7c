using VelraZo.DMCommon;

namespace VelraZo.DMTasks
{
    /// <summary>
    /// The <code>RemoteAvailabilityPolicy</code> defines a behavior for TreeViewItems in the task
    /// navigation system.  The Policy checks whether the document vault and the document management
    /// service host are available.
    /// </summary>
    public class RemoteAvailabilityPolicy : DMBasePolicy
    {
        #region Private Members

        /// <summary>
        /// None means the policy has not been evaluated yet, so the first evaluation never fires a
        /// refresh.
        /// </summary>
        private enum RemoteState { None, Availalable, UnAvailable }

        //assign some initial value because NULL is valid value for our cache
        private static RemoteState _remoteState = RemoteState.None; 
        private string _description;
        #endregion

        #region Constructors
        /// <summary>
        /// The Default Constructor for the Policy object is for Reflection.  It should not be relied upon for
        /// anything else.
        /// </summary>
        public RemoteAvailabilityPolicy()
        {
            //This Construtor is for Reflection
        }
        #endregion

        #region Methods

        protected override bool PolicyValue()
        {
            // This is the default description when both services are reachable. The branches below
            // replace it with the first service found down.
            _description = Resources.DMTasks.msgRemotingUp;

            bool cypressRunning = false, foundEm = RemoteAvailabilityHelper.DocuVaultAvailable(ref cypressRunning);

            if (!foundEm)
            {
                // use Docuvault not available descriptor
                _description = Resources.DMTasks.msgDvDown;
            }
            else
            {
                // The service host is checked only when the vault is up, so a vault outage is the
                // description reported even if both are down.
                foundEm = RemoteAvailabilityHelper.ServiceHostAvailable();
                if (!foundEm)
                {
                    _description = Resources.DMTasks.msgServiceHostDown;
                }
            }

            // This runs on every evaluation, so the static state tracks the most recent result
            // across all policy instances.
            CachePolicyValue(foundEm);
            return foundEm;
        }

        /// <summary>
        /// Determines if the state of remote availability has changed and if DM is available - if so, FireRefreshSettingsMessage  needs to be called
        /// </summary>
        /// <param name="newValue">True if remote services are available - false otherwise.</param>
        private void CachePolicyValue(bool newValue)
        {
            // Fire a message if 1) the state is changed and 2) Remote is now available.
            if (newValue && _remoteState == RemoteState.UnAvailable)
            {
                // A refresh fires only on an unavailable-to-available transition. A first
                // evaluation from None, or repeated availability, posts nothing.
                FireRefreshSettingsMessage();
            }

            _remoteState = newValue ? RemoteState.Availalable : RemoteState.UnAvailable;
        }

        /// <summary>
        /// Fire a RefreshSettings message to get things going again.
        /// </summary>
        private void FireRefreshSettingsMessage()
        {
            if (this.AppShell != null)
            {
                Sage.Messaging.IMessageTypeDescriptor msgTypeDescriptor = new Sage.Messaging.MessageTypeDescriptor("DocumentManagement.RefreshSettings");
                AppShell.LocalMessageBoard.PostMessage(msgTypeDescriptor.Xml, null, null);
            }
        }

        public override string GetPolicyDescription(bool turnOn)
        {
            // This returns the text from the last PolicyValue call whatever turnOn is, and it is
            // null until the policy has been evaluated.
            return _description;
        }
        #endregion
               
               
    }
}
