/*
 * Base class for COM-visible launchers that open Document Management queries with
 * DocumentManager.HostedInDesktop set to false. A subclass stores connection details through
 * Initialize, then reads DMManager to get a DocumentManager, and can call the Verify checks, each
 * of which throws DMBaseException with a culture-formatted message when its condition fails. The
 * TaskMonitor is shared state: OnFormClosed decrements its task count and unregisters the closed
 * form, while BaseUninitialize and Dispose release the service manager, the form manager and the
 * monitor.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Sage.Diagnostics;
using VelraZo.DMBusiness;
using VelraZo.DMCommon;
using VelraZo.DMItems;
using VelraZo.DMServiceManager;
using VelraZo.DMTasks;

namespace VelraZo.DMServiceExtensions
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class DMQueryLauncherBase : IDisposable
    {
        #region Fields

        // delegates
        public _ProcessExitDelegate _ProcessExitHandler;

        // product configuration info establised at initialization
        private string _dataFolder;
        private string _userId;
        private string _pwd;
        /// <summary>
        /// Created on the first DMManager read and reused by later reads; BaseUninitialize disposes
        /// its ServiceManager.
        /// </summary>
        private ConfigurationMediator _configurationMediator;
        /// <summary>
        /// Created with the instance and set to null by Dispose(true), so a second Dispose call
        /// skips it.
        /// </summary>
        private TaskMonitor _taskMonitor = new VelraZo.DMTasks.TaskMonitor();

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The task monitor is released only when disposing is true; with false this method does
        /// nothing.
        /// </summary>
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

        protected TaskMonitor TaskMonitorInstance
        {
            get
            {
                return _taskMonitor;
            }
        }
        public delegate void _ProcessExitDelegate();

        #endregion Properties

        /// <summary>
        /// Only stores the folder and credentials; nothing is opened until DMManager is read, so
        /// this must run first.
        /// </summary>
        protected void Initialize(string dataFolder, string userId, string pwd, int nop)
        {
            this._dataFolder = dataFolder;
            this._userId = userId;
            this._pwd = pwd;
        }

        protected void BaseUninitialize()
        {
            if (_configurationMediator != null)
            {
                ServiceManager sm = _configurationMediator.ServiceManager;
                //Dispose of the service manager used by the configuration mediator for this instance, 
                //which also releases the tscore thread used by EDM running within this extension assembly.
                if (sm != null)
                {
                    sm.Dispose();
                }
            }

            // Runs whether or not a configuration mediator was ever created.
            FormManager.Dispose();

            // Force the release of referenced classes going out of scope.
            GC.Collect();
            // Waiting for finalizers between the two collections lets objects freed by finalizers
            // be reclaimed by the second pass.
            GC.WaitForPendingFinalizers();
            GC.Collect();   // Second call, some object s are not released with first call.
        }

        /// <summary>
        /// Every read calls DocumentManager.Make with the stored values and reloads Settings, so
        /// each read returns a separately built manager.
        /// </summary>
        protected DocumentManager DMManager
        {
            get
            {
                if (_configurationMediator == null)
                {
                    _configurationMediator = ConfigurationMediator.Instance();
                }

                DocumentManager dm = DocumentManager.Make(_dataFolder, _userId, _pwd, _configurationMediator);
                dm.HostedInDesktop = false;
                dm.Settings.Load();

                return dm;
            }
        }

        protected static void VerifyRtsAvailable()
        {
            RemoteAvailabilityPolicy policy = new RemoteAvailabilityPolicy();
            // The thrown message appends the policy's own description after the fixed text.
            if (!policy.IsPolicyValid)
            {
                CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                string resource = "Document Management services are not available.\n\n{0}";
                string error = string.Format(culture, resource, policy.GetPolicyDescription(false));
                throw new DMBaseException(error);
            }
        }

        protected void VerifyTaskAllowed()
        {
            // The message names the user reported by SettingsUser as the one holding the settings
            // task.
            if (!_taskMonitor.IsDMTaskAllowed)
            {
                CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                string resource = "Cannot launch selected query.\n{0} is in Document Management settings task.";
                string error = string.Format(culture, resource, _taskMonitor.SettingsUser);
                throw new DMBaseException(error);
            }
        }

        protected static void VerifyDMOperator(DocumentManager dm)
        {
            // A null dm is rejected here, before Settings is dereferenced.
            ArgumentValidator.ValidateNonNullReference(dm, "dm", "QueryLauncherBase.VerifyDMOperator");

            // The current operator is set by the DocumentManager when
            // the Settings.Operator property is initialzed.
            DMOperator op = dm.Settings.OperatorList.CurrentUser;
            if (op == null)
            {
                CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                string resource = "Cannot start Document Management query.\n\nUser {0} is not a Document Management operator.";
                // The message uses the Windows account name from Environment.UserName, not the
                // stored _userId.
                string error = string.Format(culture, resource, Environment.UserName);
                throw new DMBaseException(error);
            }
        }

        protected void OnFormClosed(object sender, EventArgs args)
        {
            // Call delegate registered to perform process reset.
            if (_ProcessExitHandler != null)
            {
                _ProcessExitHandler();
            }

            // Runs after the exit handler whether or not one is registered.
            _taskMonitor.DecrementTaskCount();
            // Unregistering is skipped while FormManager reports that it is disposing.
            if (!FormManager.Disposing)
            {
                // The cast requires the sender of this event to be a Form.
                FormManager.UnRegister((Form)sender);
            }
        }
    }
}
