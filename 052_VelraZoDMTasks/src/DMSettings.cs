using System;
using System.Diagnostics.CodeAnalysis;
using Sage.UI.AppShell;

namespace VelraZo.DMTasks
{
    /// <summary>
    /// Provides access to the document management settings kept in the app shell's global data store.
    /// </summary>
    public class DMSettings
    {
        private const string DocMgmtOperatorKey = "DocumentManagement.IsOperator";
        private const string DocMgmtConfiguredKey = "DocumentManagement.IsConfigured";
        private const string DocMgmtPrivOrPowerOpKey = "DocumentManagement.IsPrivOrPowerOp";
        private const string DocMgmtSageSecurityApplied = "DocumentManagement.SageSecurityApplied";

        /// <summary>
        /// This field is static, so every DMSettings instance reads and writes the store of the
        /// most recently supplied shell.
        /// </summary>
        private static IAppShell _appshell;

        private DMSettings()
        {
        }

        /// <summary>
        /// The Constructor supports providing a client with access to the common settings.
        /// </summary>
        /// <param name="appshell">Providing access to the common settings.</param>
        public DMSettings(IAppShell appshell)
        {
            if (appshell == null)
            {
                // A null shell is rejected here, because every property dereferences _appshell
                // through the global data store.
                throw new ArgumentException(VelraZo.DMTasks.Resources.DMTasks.msgInvalidAppShellInterface);
            }

            _appshell = appshell;
        }

        /// <summary>
        ///  Sets or, gets if the document management infastructure has been configured.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public bool DocumentManagementConfigured
        {
            get
            {
                // An absent key reads as false. A stored value that is not a bool throws
                // InvalidCastException.
                object val = GetGlobalData(DocMgmtConfiguredKey);
                if (val == null)
                {
                    return false;
                }
                else
                {
                    return (bool)val;
                }
            }
            set
            {
                SetGlobalData(DocMgmtConfiguredKey, value);
            }
        }

        /// <summary>
        ///  Sets or, gets if the current user is an operator in Document Management.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public bool DocumentManagementOperator
        {
            get
            {
                // This defaults to false when the key has never been set.
                object val = GetGlobalData(DocMgmtOperatorKey);
                if (val == null)
                {
                    return false;
                }
                else
                {
                    return (bool)val;
                }
            }
            set
            {
                SetGlobalData(DocMgmtOperatorKey, value);
            }
        }

        /// <summary>
        ///  Sets or, gets if the current user is a DM privileged operator or a power operator.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public bool DocumentManagementOperatorIsPrivilegedOrPower
        {
            get
            {
                // This defaults to false when the key has never been set.
                object val = GetGlobalData(DocMgmtPrivOrPowerOpKey);
                if (val == null)
                {
                    return false;
                }
                else
                {
                    return (bool) val;
                }
            }
            set
            {
                SetGlobalData(DocMgmtPrivOrPowerOpKey, value);
            }
        }

        /// <summary>
        ///  Sets or, gets if Sage Security has been applied to DMTasks.
        /// </summary>
        public bool SageSecurityApplied
        {
            get
            {
                // This defaults to false when the key has never been set. Unlike
                // FormContentWindow, these keys are not prefixed with the shell ID.
                object val = GetGlobalData(DocMgmtSageSecurityApplied);
                if (val == null)
                {
                    return false;
                }
                else
                {
                    return (bool) val;
                }
            }
            set
            {
                SetGlobalData(DocMgmtSageSecurityApplied, value);
            }
        }


        /// <summary>
        /// Sets an object in the app shells global data store.
        /// </summary>
        /// <param name="key">The item to be set in the global data store.</param>
        /// <param name="obj">The object to store.</param>
        private static void SetGlobalData(string key, object obj)
        {
            // The store is checked first and then updated or added, so repeated sets overwrite the
            // value rather than duplicating the key.
            if (_appshell.GlobalDataStore.Contains(key))
            {
                _appshell.GlobalDataStore.UpdateData(key, obj);
            }
            else
            {
                _appshell.GlobalDataStore.AddData(key, obj);
            }
        }

        /// <summary>
        /// Retrieves the requested item from the app shells global data store.
        /// </summary>
        /// <param name="key">The item to be retrieved from the global data store.</param>
        /// <returns>The object in the store to retrieve.</returns>
        private static object GetGlobalData(string key)
        {
            // The Contains check lets a missing key return null instead of relying on what GetData
            // does for an absent key.
            if (_appshell.GlobalDataStore.Contains(key))
            {
                return _appshell.GlobalDataStore.GetData(key);
            }
            return null;
        }
    }
}
