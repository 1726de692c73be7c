/*
 * Connects document management to the application shell and controls when its tasks may run.
 * Initialize stores the shell, registers an AppDriverMessageTarget and sets a static flag. Until
 * that flag is set, RefreshSettings computes the current Windows user's operator and configuration
 * status but never broadcasts a change. The start and end methods route configuration,
 * security-wizard and ordinary task locking through one TaskMonitor created with the driver, so
 * each successful start must be matched by its end call. Close unregisters the message target and
 * globally disposes DocumentManager, while Dispose releases only the TaskMonitor.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Xml;

using Sage.Activation;
using Sage.Data.AOF;
using Sage.Diagnostics;
using Sage.Messaging;
using VelraZo.DMBusiness;
using VelraZo.DMCommon;
using VelraZo.DMData;
using VelraZo.DMItems;
using VelraZo.DMPresentation.Utils;
using VelraZo.DMTasks.Resources;
using Sage.UI.AppShell;

namespace VelraZo.DMTasks
{
    public class AppDriver : IAppDriver
    {
        #region Public Static Constants

        /// <summary>
        /// Message type names used on the shell's local message board: DMSettingsChanged is sent by
        /// OnSettingsChanged, DMTaskStart by DMTask before it opens a window, and DMRefreshSettings
        /// is posted by UpgradeStatusTaskPolicy.
        /// </summary>
        public const string DMRefreshSettings                               = "DocumentManagement.RefreshSettings";
        public const string DMSettingsChanged                               = "DocumentManagement.SettingsChanged";
        public const string DMTaskStart                                     = "DocumentManagement.TaskStart";
        public const string DMTaskExit                                      = "DocumentManagement.TaskExit";
        public const string AppDriversLoaded                                = "APP_DRIVERS_LOADED";
        public const string CustomDescriptionsChanged                       = "CustomDescriptions.Changed";
       
        #endregion

        #region Constructors

        public AppDriver()
        {
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Releases only the TaskMonitor and its shared counters; the message target is released by
        /// Close, not here.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_taskMonitor != null)
                {
                    _taskMonitor.Dispose();
                    _taskMonitor = null;
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Null until Initialize succeeds, so SendLocalMessage and anything that reads AppShell
        /// need Initialize to have run first.
        /// </summary>
        public IAppShell AppShell
        {
            get
            {
                return _appShell;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Recomputes the operator and configuration flags for the current Windows domain and user
        /// and writes them into DMSettings when they differ. Passing null makes the method build
        /// and later dispose its own DocumentManager.
        /// </summary>
        public void RefreshSettings(DocumentManager dm)
        {
            bool disposeDM = false;
            bool isDMConfigured = false;
            bool isDMOperator = false;

            // With no caller-supplied manager, the static configuration instance is cleared first
            // so the new DocumentManager does not reuse stale configuration.
            if (dm == null)
            {
                ConfigurationMediator.ClearStaticInstance();
                dm = DocumentManager.Make();
                disposeDM = true;
            }

            // When the settings were canceled nothing is computed, written or sent.
            if (!dm.Settings.ConfigurationSettings.SettingsCanceled)
            {
                DMOperator dmOp = dm.Settings.OperatorList.GetDMOperatorForCredentials(Environment.UserDomainName, Environment.UserName);

                isDMOperator = (dmOp != null);
                isDMConfigured = !dm.Settings.ConfigurationSettings.SetupMode;

                // Starts as true and becomes false only when all three checks below agree. For
                // example, an operator on a configured system whose DMSettings already hold true
                // and true, with security not upgraded, leads to no write and no message.
                bool valuesHaveChanged = true;

                DMSettings appSettings = new DMSettings(AppShell);
                appSettings.SageSecurityApplied = dm.Settings.ConfigurationSettings.SageSecurityUpgraded;

                // If reading the stored DMSettings values throws ApplicationException,
                // valuesHaveChanged stays true and the values are rewritten.
                try
                {
                    // An upgraded security state alone counts as a change, even when both flags
                    // already match.
                    if (appSettings.SageSecurityApplied == false &&
                        isDMOperator == appSettings.DocumentManagementOperator &&
                        isDMConfigured == appSettings.DocumentManagementConfigured)
                    {
                        valuesHaveChanged = false;
                    }
                }
                catch (ApplicationException)
                {
                }

                // _initialized is static, so this gate depends on whether any AppDriver instance
                // completed Initialize.
                if (_initialized)
                {
                    if (valuesHaveChanged)
                    {
                        appSettings.DocumentManagementConfigured = isDMConfigured;
                        appSettings.DocumentManagementOperator = isDMOperator;
                        // dmOp is read only when isDMOperator is true, and the && short-circuit
                        // keeps the null operator from being dereferenced.
                        appSettings.DocumentManagementOperatorIsPrivilegedOrPower = isDMOperator && (dmOp.IsPrivileged || dmOp.IsPowerOp);

                        OnSettingsChanged();
                    }
                }

                if (disposeDM)
                {
                    dm.Dispose();
                }
            }
        }

        private void OnSettingsChanged()
        {
            SendLocalMessage(AppDriver.DMSettingsChanged, null);
        }

        private void SendLocalMessage(string messageID, object attachment)
        {
            IMessageTypeDescriptor messageTypeDescriptor = new MessageTypeDescriptor(messageID);

            AppShell.LocalMessageBoard.SendMessage(messageTypeDescriptor.Xml, attachment);
        }

        /// <summary>
        /// Grants the configuration task only when no DM task is counted and settings are not
        /// already locked, then takes the settings lock. EndConfigTask must follow a true result.
        /// </summary>
        public bool StartConfigTask()
        {
            bool startOkay = _taskMonitor.IsSettingsTaskAllowed;

            if (startOkay)
            {
                _taskMonitor.LockSettings();
            }

            return startOkay;
        }

        /// <summary>
        /// Takes the security-wizard lock only if no other wizard holds it. A true result must be
        /// paired with EndSageSecurityWizardTask.
        /// </summary>
        public bool StartSecurityMigrationWizardTask()
        {
            bool startOkay = _taskMonitor.IsSecurityMigrationWizardAllowed;

            if (startOkay)
            {
                _taskMonitor.LockSecurityWizard();
            }

            return startOkay;
        }

        public string ConfigTaskUser
        {
            get
            {
                return _taskMonitor.SettingsUser;
            }
        }

        public string SecurityWizardUser
        {
            get
            {
                return _taskMonitor.SecurityWizardUser;
            }
        }

        /// <summary>
        /// Prefers the user holding the settings lock and falls back to the first user counted as
        /// running a DM task. It is empty when neither has one.
        /// </summary>
        public string TaskUser
        {
            get
            {
                string userName = ConfigTaskUser;
                if (userName.Length == 0)
                {
                    userName = _taskMonitor.TaskUser;
                }
                return userName;
            }
        }

        public void EndConfigTask()
        {
            _taskMonitor.UnlockSettings();
        }

        public void EndSageSecurityWizardTask()
        {
            _taskMonitor.UnlockSecurityWizard();
        }

        /// <summary>
        /// Only a held settings lock blocks an ordinary task; any number of tasks may run together.
        /// Each true result adds one to the shared count and must be matched by EndTask.
        /// </summary>
        public bool StartTask()
        {
            bool startOkay = false;

            if (_taskMonitor.IsDMTaskAllowed)
            {
                _taskMonitor.IncrementTaskCount();
                startOkay = true;
            }

            return startOkay;
        }

        public void EndTask()
        {
            _taskMonitor.DecrementTaskCount();
        }

        #region IAppDriver Members

        public bool CanClose()
        {
            // Always return true so taskbuilder can shutdown
            return true;
        }

        /// <summary>
        /// Assumes Initialize succeeded, because _messageTarget is only assigned there.
        /// </summary>
        public void Close()
        {
            _messageTarget.UnRegisterForMessages();
            _messageTarget = null;
            DocumentManager.GlobalDispose();
        }

        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public bool Initialize(IAppShell appshell)
        {
            // Any exception, including a null appshell rejected by the validator, is shown in a
            // message box and turns the result into false, leaving _initialized unchanged.
            bool initializedCorrectly = true;

            try
            {
                ArgumentValidator.ValidateNonNullReference(appshell, "appshell", "AppDriver.Initialize");

                appshell.StatusBar.Visible = true;

                appshell.StatusBar.Text = DMTasks.msgInitDM;
                // Pumps pending window messages so the status text is painted before message
                // registration runs.
                Application.DoEvents();

                _appShell = appshell;

                _messageTarget = new AppDriverMessageTarget(this);
                _messageTarget.RegisterForMessages();

                appshell.StatusBar.Visible = false;

                _initialized = true;
            }
            catch (Exception ex)
            {
                CommonUIFunctions.DMMessageBox(null, ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                initializedCorrectly = false;
            }

            return initializedCorrectly;
        }

        [SuppressMessage("Microsoft.Naming", "CA1706:ShortAcronymsShouldBeUppercase", MessageId = "Member")]
        public string ID
        {
            //Please do not change the value of this constant
            get { return "4044F668-7FB0-45d4-B4A1-DF5344E0A9B7"; }
        }

        public string Name
        {
            get { return "Document Management"; }
        }

        public string Xml => null;
       

        public void InitializeFromXml(string xml)
        {
            //Not Implemeneted
        }

        #endregion

        #endregion

        #region Data

        private IAppShell _appShell;
        private TaskMonitor _taskMonitor = new TaskMonitor();
        private AppDriverMessageTarget _messageTarget;
        /// <summary>
        /// Static, so it is shared by every AppDriver in the process rather than held per instance.
        /// </summary>
        private static bool _initialized = false;

        #endregion
    }
}
