/*
 * Wraps three named shared reference counters for settings, ordinary tasks and the security
 * wizard. Each counter is created with the client lease interval. The settings lock and ordinary
 * tasks exclude each other: settings are allowed only with zero tasks and no settings lock, and
 * tasks are allowed whenever settings are unlocked. The wizard needs only its own count to be
 * zero. Each AddRef made through a lock or increment call must be balanced by its release call.
 */
using System;

using VelraZo.DMData;

namespace VelraZo.DMTasks
{
	/// <summary>
    /// Accesses DM Service Manager to get reference counts for Document Management 
    /// tasks and configuration tasks
    /// </summary>
	public class TaskMonitor : IDisposable
	{
        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Each proxy is disposed and set to null, so any lock, count or user call made after
        /// Dispose finds a null field.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_settingsRefCount != null)
                {
                    _settingsRefCount.Dispose();
                    _settingsRefCount = null;
                }

                if (_taskRefCount != null)
                {
                    _taskRefCount.Dispose();
                    _taskRefCount = null;
                }

                if (_securityWizardCount != null)
                {
                    _securityWizardCount.Dispose();
                    _securityWizardCount = null;
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// For example, with one task running the count is 1 and this returns false, and a held
        /// settings lock also makes it false.
        /// </summary>
        public bool IsSettingsTaskAllowed
        {
            get
            {
                // Only allow settings task if no tasks are running and no setting task is running
                return (TaskCount == 0 && !IsSettingsLocked);
            }
        }

        public bool IsSecurityMigrationWizardAllowed
        {
            get
            { 
                // Only allow the SMW if no other SMW instance is running
                return (!IsSecurityWizardLocked);
            }
        }

        public bool IsDMTaskAllowed
        {
            get
            {
                // Dont allow any tasks to run if the setting task is running
                return (!IsSettingsLocked);
            }
        }

        #endregion

        #region Methods

        public void LockSettings()
        {
            _settingsRefCount.AddRef();
        }

        public void LockSecurityWizard()
        {
            _securityWizardCount.AddRef(); 
        }

        public void UnlockSettings()
        {
            _settingsRefCount.Release();
        }

        public void UnlockSecurityWizard()
        {
           _securityWizardCount.Release();
        }

        public string SettingsUser
        {
            get 
            {
                return GetActiveTaskUserName(_settingsRefCount);
            }
        }

        public string SecurityWizardUser
        {
            get 
            {
                return GetActiveTaskUserName(_securityWizardCount);
            }
        }

        public void IncrementTaskCount()
        {
            _taskRefCount.AddRef();
        }

        public void DecrementTaskCount()
        {
            _taskRefCount.Release();
        }

        /// <summary>
        /// Uses the same first-name rule as GetActiveTaskUserName, applied to the task counter.
        /// </summary>
        public string TaskUser
        {
            get
            {
                string userName = string.Empty;
                
                string[] userNames = _taskRefCount.GetUserNames();
                if (userNames.Length > 0)
                {
                    userName = userNames[0];
                }

                return userName;
            }
        }
        #endregion

        #region Private Methods

        private int TaskCount
        {
            get
            {
                return _taskRefCount.Count;
            }
        }

        /// <summary>
        /// Any count of 1 or more reads as locked.
        /// </summary>
        private bool IsSettingsLocked
        {
            get
            {
                int refCount = _settingsRefCount.Count;
                return (refCount >= 1);
            }
        }

        /// <summary>
        /// Any count of 1 or more reads as locked, the same threshold as the settings lock.
        /// </summary>
        private bool IsSecurityWizardLocked
        {
            get 
            {
                int refcount = _securityWizardCount.Count;
                return (refcount >= 1);
            }
        }

        /// <summary>
        /// Returns the first user name the counter reports, or an empty string when it reports
        /// none.
        /// </summary>
        private string GetActiveTaskUserName(RefCountClientProxy refCount)
        {
            string userName = string.Empty;

            string[] userNames = refCount.GetUserNames();
            if (userNames.Length > 0)
            {
                userName = userNames[0];
            }

            return userName;
        }

        #endregion

        #region Data

        /// <summary>
        /// The quoted names select which shared counter each proxy reads, so the settings, task and
        /// wizard counts stay separate.
        /// </summary>
        RefCountClientProxy _settingsRefCount = new RefCountClientProxy(VelraZo.DMCommon.ClientLocator.LeaseInterval, "DmSettingsRefCount");
        RefCountClientProxy _taskRefCount = new RefCountClientProxy(VelraZo.DMCommon.ClientLocator.LeaseInterval, "DmTaskRefCount");
        RefCountClientProxy _securityWizardCount = new RefCountClientProxy(VelraZo.DMCommon.ClientLocator.LeaseInterval, "DmSecurityWizardTaskCount");

        #endregion
    }
}
