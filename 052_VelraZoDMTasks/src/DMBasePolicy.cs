using Sage.Messaging;
using Sage.UI.AppShell;
using System.Diagnostics.CodeAnalysis;

namespace VelraZo.DMTasks
{
    /// <summary>
    /// Can be inherited from in order to simpliy the process of creating a policy. It exposes the document
    /// management settings and reapplies the policy when the settings change.
    /// </summary>
    public abstract class DMBasePolicy : BasicPolicy, ITaskFolderPolicy
    {
        private DMSettings _settings;

        protected DMBasePolicy()
        {
        }

        /// <summary>
        /// Allows access to the document management settings.
        /// </summary>
        protected DMSettings Settings
        {
            get { return _settings; }
        }

        public override void DoInitialize(IAppShell appshell)
        {
            base.DoInitialize(appshell);
            // Settings must exist before the handlers are registered, because a SettingsChanged
            // message reapplies the policy, and the policy may read Settings.
            _settings = new DMSettings(appshell);

            RegisterMessageHandlers();
        }

        /// <summary>
        /// Returns the state of the policy.
        /// </summary>
        public bool IsPolicyValid
        {
            get { return PolicyValue(); }
        }

        /// <summary>
        /// Initializes the policy using XML.
        /// </summary>
        public override void DoInitializeFromXml(IAppShell appshell, string xmlInfo)
        {
            base.DoInitializeFromXml(appshell, xmlInfo);
            // This is the XML path's counterpart to DoInitialize. It has to build the settings and
            // register the handlers in the same way, or policies created from XML never refresh.
            _settings = new DMSettings(appshell);
            RegisterMessageHandlers();
        }

        /// <summary>
        /// Registers any required message targets with the dispatcher.
        /// </summary>
        private void RegisterMessageHandlers()
        {
            // The handler is bound by method name, so renaming OnDMConfigChanged silently stops
            // the policy from being reapplied when the settings change.
            LocalMessageDispatcher.RegisterMessageTargetDelegate("DocumentManagement.SettingsChanged", this, "OnDMConfigChanged");
        }

        /// <summary>
        /// Recalculates the policy when the document management configuration changes.
        /// </summary>
        /// <param name="xmlTypeDescriptor">The message descriptor.</param>
        /// <param name="argument">The argument for the periodic event.</param>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "xmlTypeDescriptor")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "argument")]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void OnDMConfigChanged(string xmlTypeDescriptor, object argument)
        {
            // The message arguments are ignored; any settings change triggers a full
            // recalculation.
            ApplyTaskPolicy();
        }

        #region ITaskFolderPolicy Members
        /// <summary>
        /// Gets the value of this policy when it is applied to a folder.
        /// </summary>
        public bool ValueForFolder
        {
            get
            {
                // The same value is used whether the policy is applied to a task or to a folder.
                return PolicyValue();
            }
        }
        #endregion
    }
}
