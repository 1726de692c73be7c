/*
 * Bridges desktop message boards to an AppDriver: it subscribes named handlers on the shell's
 * local and broadcast boards, and each handler turns an incoming message into a call on the
 * driver. Task start and exit messages carry an XML descriptor whose first Task element's Id
 * chooses between the configuration task, the security migration wizard task and ordinary tasks.
 * Start replies with success or error XML. When app drivers load, three policies are checked in
 * turn, and settings are refreshed only if none of them stops the chain. RegisterForMessages needs
 * AppDriver.AppShell set first, because both dispatchers are built from it on first use.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using Sage.Messaging;
using VelraZo.DMBusiness;
using VelraZo.DMCommon;
using VelraZo.DMItems;
using VelraZo.DMPresentation;
using VelraZo.DMQuery;
using VelraZo.DMServiceManager;
using VelraZo.DMTasks.Resources;
using VelraZo.DMSecurityManager;


namespace VelraZo.DMTasks
{
    /// <summary>
    /// Derives from MarshalByRefObject so it can be called across application domains;
    /// InitializeLifetimeService below controls how long it stays reachable.
    /// </summary>
    internal class AppDriverMessageTarget : MarshalByRefObject
    {
        /// <summary>
        /// Ids compared against the Task element's Id attribute; the settings and setup ids share
        /// the configuration-task handling on both start and exit, while the security migration
        /// wizard id has its own branch.
        /// </summary>
        private const string _settingsTaskId = "ANNA-BORIS-CLARA-DIEGO-ELENA-FELIX";
        private const string _setupTaskId = "DD191393-A491-42b4-A7EB-577E53FB845C";
        private const string _securityMigrationWizardTaskId = "7B259C9F-309C-483a-A43E-6CAA30DBA5AD";

        /// <summary>
        /// The driver is set once in the constructor; both dispatchers stay null until their
        /// properties first build them.
        /// </summary>
        private AppDriver _appDriver = null;
        private IMessageTargetDispatcher _desktopInstanceDispatcher = null;
        private IMessageTargetDispatcher _desktopGlobalDispatcher = null;

        public AppDriverMessageTarget(AppDriver driver)
        {
            // Rejecting a null driver here lets every handler call AppDriver without checking it.
            if (driver == null)
                throw new NullReferenceException(DMTasks.errorNullDmAppDriverPassedToTarget);

            _appDriver = driver;
        }

        private AppDriver AppDriver
        {
            get { return _appDriver; }
        }

        /// <summary>
        /// Subscribes five handlers on the local board and one on the broadcast board, and routes
        /// both DATA_FOLDER_CHANGED and DocumentManagement.RefreshSettings to OnRefreshSettings.
        /// TaskStart uses the with-return form because OnTaskStart answers with XML. Handlers are
        /// given as strings matching the private methods below, so renaming one means changing it
        /// here and in UnRegisterForMessages.
        /// </summary>
        public void RegisterForMessages()
        {
            DesktopInstanceDispatcher.RegisterMessageTargetDelegate(
                "DATA_FOLDER_CHANGED", this, "OnRefreshSettings");
            DesktopInstanceDispatcher.RegisterMessageTargetDelegate(
                "DocumentManagement.RefreshSettings", this, "OnRefreshSettings");
            DesktopInstanceDispatcher.RegisterMessageTargetWithReturnDelegate(
                "DocumentManagement.TaskStart", this, "OnTaskStart");
            DesktopInstanceDispatcher.RegisterMessageTargetDelegate(
                "DocumentManagement.TaskExit", this, "OnTaskExit");
            DesktopInstanceDispatcher.RegisterMessageTargetDelegate(
                "APP_DRIVERS_LOADED", this, "OnAppDriverLoaded");
            DesktopGlobalDispatcher.RegisterMessageTargetDelegate(
                "CustomDescriptions.Changed", this, "OnCustomDescriptionsChanged");
        }

        /// <summary>
        /// Mirrors RegisterForMessages pair for pair; message, target and handler name must match
        /// the registration so the same subscription is removed.
        /// </summary>
        public void UnRegisterForMessages()
        {
            DesktopInstanceDispatcher.UnRegisterMessageTargetDelegate(
                "DATA_FOLDER_CHANGED", this, "OnRefreshSettings");
            DesktopInstanceDispatcher.UnRegisterMessageTargetDelegate(
                "DocumentManagement.RefreshSettings", this, "OnRefreshSettings");
            DesktopInstanceDispatcher.UnRegisterMessageTargetWithReturnDelegate(
                "DocumentManagement.TaskStart", this, "OnTaskStart");
            DesktopInstanceDispatcher.UnRegisterMessageTargetDelegate(
                "DocumentManagement.TaskExit", this, "OnTaskExit");
            DesktopInstanceDispatcher.UnRegisterMessageTargetDelegate(
                "APP_DRIVERS_LOADED", this, "OnAppDriverLoaded");
            DesktopGlobalDispatcher.UnRegisterMessageTargetDelegate(
                "CustomDescriptions.Changed", this, "OnCustomDescriptionsChanged");
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters",
            MessageId = "mtd")]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void OnRefreshSettings(string mtd, object arg)
        {
            // The as cast yields null when arg is not a DocumentManager, so such a message still
            // calls RefreshSettings, passing null.
            AppDriver.RefreshSettings(arg as DocumentManager);
        }
        
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters",
            MessageId = "arg")]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private string OnTaskStart(string mtd, object arg)
        {
            // Stays empty when the descriptor has no Task element, so the caller then gets an
            // empty string instead of success or error XML.
            string resolveXml = string.Empty;
            ErrorResponse errorResponse = new ErrorResponse();
            SuccessResponse successResponse = new SuccessResponse();
            
            IMessageTypeDescriptorReader reader =
                new MessageTypeDescriptorReader(mtd);
            // Only the first Task element found is read; any later ones are ignored.
            IMessageTypeDescriptorIterator iterator = reader.Select("//Task");
            if (iterator.MoveNext())
            {
                string taskId = iterator.GetAttribute("Id");
                // A missing Id leaves taskId null, which a C# string switch sends to the default
                // case, so an ordinary task is started.
                switch (taskId)
                {
                    case _settingsTaskId:
                    case _setupTaskId:
                        // On failure the error message is filled with AppDriver.TaskUser and
                        // targeted at DocumentManagement.
                        if (AppDriver.StartConfigTask())
                        {
                            resolveXml = successResponse.Xml;
                        }
                        else
                        {
                            errorResponse.TargetId = "DocumentManagement";
                            errorResponse.Message = string.Format(
                                Thread.CurrentThread.CurrentUICulture,
                                DMTasks.msgUnableToStartSettingsTaskOtherUserInATask,
                                AppDriver.TaskUser);
                            resolveXml = errorResponse.Xml;
                        }
                        break;
                    case _securityMigrationWizardTaskId:
                        // The security check comes before any start attempt, so with STO security
                        // off the wizard is never started and the reply carries a fixed message
                        // with no user name.
                        if (!SecurityManager.IsSTOSecurityEnabled())
                        {
                            errorResponse.TargetId = "DocumentManagement";
                            errorResponse.Message = 
                                DMTasks.msgSetupSecurityTaskRequiresSTOSecurityEnabled;

                            resolveXml = errorResponse.Xml;
                        }
                        else if (AppDriver.StartSecurityMigrationWizardTask())
                        {
                            resolveXml = successResponse.Xml;
                        }
                        else
                        {
                            errorResponse.TargetId = "DocumentManagement";
                            // Reuses the settings-task message format, filled with
                            // SecurityWizardUser instead of TaskUser.
                            errorResponse.Message = string.Format(
                                Thread.CurrentThread.CurrentUICulture,
                                DMTasks.msgUnableToStartSettingsTaskOtherUserInATask,
                                AppDriver.SecurityWizardUser);
                            resolveXml = errorResponse.Xml;
                        }
                        break;
                    default:
                        // Any other id, or none, goes through StartTask; on failure the message is
                        // filled with ConfigTaskUser.
                        if (AppDriver.StartTask())
                        {
                            resolveXml = successResponse.Xml;
                        }
                        else
                        {
                            errorResponse.TargetId = "DocumentManagement";
                            errorResponse.Message = string.Format(
                                Thread.CurrentThread.CurrentUICulture,
                                DMTasks.msgUnableToStartTaskAUserInSettings,
                                AppDriver.ConfigTaskUser);
                            resolveXml = errorResponse.Xml;
                        }
                        break;
                }
            }

            return resolveXml;
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters",
            MessageId = "arg")]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void OnTaskExit(string mtd, object arg)
        {
            IMessageTypeDescriptorReader reader =
                new MessageTypeDescriptorReader(mtd);
            IMessageTypeDescriptorIterator iterator = reader.Select("//Task");

            // Without a Task element nothing is ended.
            if (iterator.MoveNext())
            {
                string taskId = iterator.GetAttribute("Id");
                // Configuration and wizard ids return early so EndTask is not also called; a null
                // or unrecognised id falls through to EndTask.
                if (taskId != null)
                {
                    switch (taskId)
                    {
                        case _settingsTaskId:
                        case _setupTaskId:
                            AppDriver.EndConfigTask();
                            return;
                        case _securityMigrationWizardTaskId:
                            AppDriver.EndSageSecurityWizardTask();
                            return;
                    }
                }
                AppDriver.EndTask();
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters",
            MessageId = "arg")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters",
            MessageId = "mtd")]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private void OnAppDriverLoaded(string mtd, object arg)
        {
            // Each later policy is built and checked only while turnPolicyOn is still true. For
            // example, if the remote policy is invalid and popups are enabled, its popup shows,
            // the result is false, and neither other policy is checked nor settings refreshed.
            RemoteAvailabilityPolicy remoteAvailabilityPolicy = new RemoteAvailabilityPolicy();
            bool turnPolicyOn = DisplayOfflinePopup(remoteAvailabilityPolicy, false, 5000, DMTasks.lblDMServicesNA);

            if (turnPolicyOn)
            {
                SageSecurityAppliedTaskPolicy securityPolicy = new SageSecurityAppliedTaskPolicy();
                // Only this policy passes true as turnOn to GetPolicyDescription; it and the
                // upgrade check use an interval of 10000, against 5000 for the remote check.
                turnPolicyOn = DisplayOfflinePopup(securityPolicy, true, 10000, DMTasks.lblDMTasksNA);
            }

            if (turnPolicyOn)
            {
                UpgradeStatusTaskPolicy upgradeStatusTaskPolicy = new UpgradeStatusTaskPolicy();
                turnPolicyOn = DisplayOfflinePopup(upgradeStatusTaskPolicy, false, 10000, DMTasks.lblDMTasksNA);
            }

            if (turnPolicyOn)
            {
                // Null means no DocumentManager is handed over, the same call OnRefreshSettings
                // makes when its message carries none.
                AppDriver.RefreshSettings(null);
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters",
            MessageId="arg")]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters",
            MessageId="mtd")]
        private void OnCustomDescriptionsChanged(string mtd, object arg)
        {
            // The only handler subscribed on the broadcast board; it ignores both arguments,
            // forwards a fixed service event and disposes the ServiceManager after sending.
            using (ServiceManager serviceManager = new ServiceManager())
            {
                serviceManager.SendServiceEvent("UpdatedCustomDescriptions");
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private bool ShowOfflinePopup()
        {
            // Defaults to showing popups: only a stored value that is exactly the string "false"
            // turns them off, while no stored state, a non-string value or any other text leaves
            // the result true.
            bool result = true;

            StateSerializer serializer =
               new StateSerializer("DM", "ShowOfflinePopup");
            object alertState = serializer.Deserialize();

            // The as cast gives null for a non-string value, and null never equals "false".
            if((alertState != null) && alertState as string == "false")
            {
                result = false;
            }

            return result;
        }

        private IMessageTargetDispatcher DesktopInstanceDispatcher
        {
            get
            {
                // Built once and cached over the shell's local board; throws DMBaseException while
                // AppShell is still null, so registration must wait until the shell is set.
                if (_desktopInstanceDispatcher == null)
                {
                    if (AppDriver.AppShell == null)
                        throw new DMBaseException(DMTasks.errorAppShellInstanceNotSet);
                    _desktopInstanceDispatcher 
                        = new MessageTargetDispatcher(AppDriver.AppShell.LocalMessageBoard);
                }

                return _desktopInstanceDispatcher;
            }
        }

        private IMessageTargetDispatcher DesktopGlobalDispatcher
        {
            get
            {
                // Same lazy pattern as DesktopInstanceDispatcher, but over the broadcast board,
                // which only the custom-descriptions subscription uses.
                if (_desktopGlobalDispatcher == null)
                {
                    if (AppDriver.AppShell == null)
                        throw new DMBaseException(DMTasks.errorAppShellInstanceNotSet);
                    _desktopGlobalDispatcher
                        = new MessageTargetDispatcher(AppDriver.AppShell.BroadcastMessageBoard);
                }

                return _desktopGlobalDispatcher;
            }
        }

        private bool DisplayOfflinePopup(DMBasePolicy policy, bool turnOn, int popupInterval, string popupHeader)
        {
            // Returns false only when the policy is invalid and popups are enabled, after showing
            // the policy description for popupInterval under popupHeader. An invalid policy with
            // popups turned off still returns true, so OnAppDriverLoaded moves on to the next
            // check and can reach RefreshSettings.
            bool turnPolicyOn = policy.IsPolicyValid;
     
            if (!turnPolicyOn && ShowOfflinePopup())
            {
                DMStatusPopup popup = new DMStatusPopup();
                popup.ShowOffline(policy.GetPolicyDescription(turnOn), popupInterval, popupHeader);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returning null gives this remoted object an infinite lifetime lease, so remoting does
        /// not disconnect it when a lease would otherwise expire.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
