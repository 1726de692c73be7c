using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using System.Xml.Serialization;

using Sage.Messaging;
using Sage.Diagnostics;

namespace Sage.AOF
{
    /// <summary>
    /// Key/value store with two scopes. Local values belong to this instance, while AppDomain
    /// values sit in a static table shared by every WorkingSet in the application domain. Machine
    /// scope is rejected everywhere.
    /// </summary>
    public class WorkingSet : MarshalByRefObject, IComponent
    {
        private readonly Hashtable _localValues = new Hashtable();
        /// <summary>
        /// Static, so every instance sees the same entries. The Contains methods lock on this
        /// table.
        /// </summary>
        private static readonly Hashtable _AppDomainValues = new Hashtable();

        private IMessageBoard _localMessageBoard;
        /// <summary>
        /// Static, so every WorkingSet hands out the same AppDomain message board.
        /// </summary>
        private static IMessageBoard _appDomainMessageBoard;

        private ISite _site;

        public WorkingSet()
        { }

        /// <summary>
        /// True if the key is in either scope. The key must be a non-empty string.
        /// </summary>
        public bool Contains(string key)
        {
            // should not allow empty keys
            ArgumentValidator.ValidateNonEmptyString(key, "key", "WorkingSet");

            bool returnValue = false;

            lock (_AppDomainValues)
            {
                returnValue = (_localValues.Contains(key) || _AppDomainValues.Contains(key));
            }

            return returnValue;
        }

        public bool Contains(string key, WorkingSetScope scope)
        {
            // should not allow empty keys
            ArgumentValidator.ValidateNonEmptyString(key, "key", "WorkingSet");

            // validate the scope value
            ValidateScope(scope);

            bool returnValue = false;

            if (scope == WorkingSetScope.Local)
            {
                returnValue = _localValues.Contains(key);
            }
            else
            {
                lock (_AppDomainValues)
                {
                    returnValue = _AppDomainValues.Contains(key);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Throws if the key is empty, the value is null, the key already exists in that scope, the
        /// value is a transparent proxy, or the scope is Machine. Use SetValue or UpdateValue to
        /// overwrite.
        /// </summary>
        public void AddValue(string key, object newValue, WorkingSetScope scope)
        {
            ValidateInsertParameters(key, newValue, scope);

            // Make sure the value is not a transparent proxy.  If it is we
            // pretty much destabilize the agent and the host..  so
            // this should never happen.
            //
            MakeSureTheValueIsNotATrasparentProxy(newValue);

            // validate the scope value
            ValidateScope(scope);

            // determine which list to use, Local or in App Domain
            Hashtable list = (scope == WorkingSetScope.Local) ? _localValues : _AppDomainValues;

            // insert the new value.
            lock (_AppDomainValues)
            {
                list.Add(key, newValue);
            }
        }

        /// <summary>
        /// Defaults to Local scope.
        /// </summary>
        public void AddValue(string key, object newValue)
        {
            AddValue(key, newValue, WorkingSetScope.Local);
        }

        /// <summary>
        /// Insert-or-replace within the named scope only.
        /// </summary>
        public void SetValue(string key, object newValue, WorkingSetScope scope)
        {
            if (Contains(key, scope))
            {
                UpdateValue(key, newValue, scope);
            }
            else
            {
                AddValue(key, newValue, scope);
            }
        }

        /// <summary>
        /// If the key exists in either scope it is replaced where it lives, with Local checked
        /// first. Otherwise a new Local entry is added.
        /// </summary>
        public void SetValue(string key, object newValue)
        {
            if (Contains(key))
            {
                UpdateValue(key, newValue);
            }
            else
            {
                AddValue(key, newValue);
            }
        }

        /// <summary>
        /// Searches Local first and then AppDomain, and returns the old value. Throws
        /// ArgumentException when the key is in neither scope.
        /// </summary>
        public object UpdateValue(string key, object newValue)
        {
            return InternalUpdateValue(key, newValue, null);
        }

        /// <summary>
        /// Only the named scope is searched, so a key held in the other scope counts as missing.
        /// </summary>
        public object UpdateValue(string key, object newValue, WorkingSetScope scope)
        {
            // get the list to update
            Hashtable list = GetList(scope);

            // update the item
            return InternalUpdateValue(key, newValue, list);
        }

        /// <summary>
        /// Removes from Local if present there, otherwise from AppDomain, and returns the removed
        /// value.
        /// </summary>
        public object RemoveValue(string key)
        {
            return InternalRemoveValue(key, null);
        }

        public object RemoveValue(string key, WorkingSetScope scope)
        {
            // get the list to update
            Hashtable list = GetList(scope);

            // remove the value
            return InternalRemoveValue(key, list);
        }

        /// <summary>
        /// Local wins when the same key exists in both scopes.
        /// </summary>
        public object GetValue(string key)
        {
            return InternalGetValue(key, null);
        }

        public object GetValue(string key, WorkingSetScope scope)
        {
            // get the list
            Hashtable list = GetList(scope);

            // return the item
            return InternalGetValue(key, list);
        }

        /// <summary>
        /// Copies the listed values into a new table, looking each key up Local first. A missing
        /// key throws. A key listed twice makes Hashtable.Add throw. An empty array gives an empty
        /// table.
        /// </summary>
        public Hashtable ExportValues(string[] keys)
        {
            // validate the behavior
            ArgumentValidator.ValidateNonNullReference(keys, "keys", "WorkingSet");

            // this is where we cache the return values
            Hashtable returnValue = new Hashtable();

            foreach (string key in keys)
            {
                // validate the key
                if (!Contains(key))
                {
                    // prepare an error message
                    string errorMsg;
                    errorMsg = string.Format(CultureInfo.CurrentCulture, "Invalid export request. The key: {0} does not exxist in the WorkingSet", key);

                    // write a message to the event log
                    EventLogger.WriteMessage(this.GetType().Name, errorMsg, MessageType.Error);

                    // throw an exception
                    throw new ArgumentException(errorMsg, "keys");
                }

                // add the value to the return list
                returnValue.Add(key, GetValue(key));
            }

            // we are done, just return the hashtable
            return returnValue;
        }

        /// <summary>
        /// Every imported value lands in Local scope and overwrites any Local entry with that key.
        /// An AppDomain entry with the same key is kept, but unscoped reads then return the Local
        /// copy. Keys must be strings, or the loop cast throws.
        /// </summary>
        public void ImportValues(Hashtable values)
        {
            // validate the behavior
            ArgumentValidator.ValidateNonNullReference(values, "values", "WorkingSet");

            // this is the Key for each value
            // we add the key lists
            foreach (string key in values.Keys)
            {
                // keys should be added to the Local store
                if (Contains(key, WorkingSetScope.Local))
                {
                    // overwrite the exsisting object
                    UpdateValue(key, values[key], WorkingSetScope.Local);
                }
                else
                {
                    // add the value
                    AddValue(key, values[key], WorkingSetScope.Local);
                }
            }
        }

        /// <summary>
        /// Clearing AppDomain scope empties the shared table for every WorkingSet in the domain.
        /// </summary>
        public void Clear(WorkingSetScope scope)
        {
            // Valid scope values
            // - Local
            // - AppDomain
            //
            ValidateScope(scope);

            if (scope == WorkingSetScope.Local)
            {
                _localValues.Clear();
            }
            else
            {
                lock (_AppDomainValues)
                {
                    _AppDomainValues.Clear();
                }
            }
        }

        /// <summary>
        /// Also empties the shared AppDomain table, affecting all instances.
        /// </summary>
        public void ClearAll()
        {
            _localValues.Clear();
            lock (_AppDomainValues)
            {
                _AppDomainValues.Clear();
            }
        }

        /// <summary>
        /// Boards are created on first request and reused afterwards. The Local board is per
        /// instance and the AppDomain board is shared. Any other scope throws
        /// InvalidOperationException.
        /// </summary>
        public IMessageBoard MessageBoard(WorkingSetScope scope)
        {
            IMessageBoard messageBoard = null;

            if (scope == WorkingSetScope.Local)
            {
                // create a working set local messageboard
                if (_localMessageBoard == null)
                {
                    _localMessageBoard = MessageBoardFactory.Make();
                }

                messageBoard = _localMessageBoard;
            }
            else if (scope == WorkingSetScope.AppDomain)
            {
                // create a working set shared messageboard
                if (_appDomainMessageBoard == null)
                {
                    _appDomainMessageBoard = MessageBoardFactory.Make();
                }

                messageBoard = _appDomainMessageBoard;
            }
            else
            {
                throw new InvalidOperationException(StringTable.GetString("MachineMessageboardNotSupported"));
            }

            return messageBoard;
        }

        #region IComponent Members

        public event EventHandler Disposed;

        [Browsable(false), XmlIgnore()]
		public ISite Site
        {
            get
            {
                return _site;
            }

            set
            {
                _site = value;
            }
        }

        /// <summary>
        /// Only Local values are cleared. AppDomain values and both message boards survive
        /// disposal.
        /// </summary>
        public void Dispose()
        {
            Clear(WorkingSetScope.Local);

            if (Disposed != null)
            {
                Disposed(this, new EventArgs());
            }
        }

        #endregion

        #region Private interface

        private void ValidateInsertParameters(string key, object newValue, WorkingSetScope scope)
        {
            // should not allow null keys
            ArgumentValidator.ValidateNonEmptyString(key, "key", "WorkingSet");

            // cannot support null values
            ArgumentValidator.ValidateNonNullReference(newValue, "newValue", "WorkingSet");

            // The duplicate check looks only at the target scope, so the same key may exist in
            // both scopes at once.
            if (Contains(key, scope))
            {
                string errorMsg;
                errorMsg = string.Format(CultureInfo.CurrentCulture, StringTable.GetString("WorkingSetKeyExistsErrorFormat"), key);

                // write a message to the event log
                EventLogger.WriteMessage(GetType().Name, errorMsg, MessageType.Error);

                // throw an exception
                throw new ArgumentException(errorMsg, "key");
            }
        }

        private void ValidateScope(WorkingSetScope scope)
        {
            if (scope == WorkingSetScope.Machine)
            {
                string errorMsg = StringTable.GetString("MachineLevelScopeNotSupported");
                EventLogger.WriteMessage(GetType().Name, errorMsg, MessageType.Error);
                throw new ArgumentException(errorMsg, "scope");
            }
        }

        /// <summary>
        /// Rejects remoting proxies, so stored values are always objects in this context rather
        /// than references to another one.
        /// </summary>
        private void MakeSureTheValueIsNotATrasparentProxy(object newValue)
        {
            if (System.Runtime.Remoting.RemotingServices.IsTransparentProxy(newValue))
            {
                string errorMsg = StringTable.GetString("WorkingSetTransparentProxyError");
                EventLogger.WriteMessage(GetType().Name, errorMsg, MessageType.Error);
                throw new ArgumentException(errorMsg, "newValue");
            }
        }

        /// <summary>
        /// A null list means searching both scopes, Local first. A given list must itself contain
        /// the key. Either way a missing key throws ArgumentException. Returns the replaced value.
        /// </summary>
        private object InternalUpdateValue(string key, object newValue, Hashtable list)
        {
            // make sure the key is not empty
            ArgumentValidator.ValidateNonEmptyString(key, "key", "WorkingSet");

            // null values are not supported
            ArgumentValidator.ValidateNonNullReference(newValue, "newValue", "WorkingSet");

            // Make sure the value is not a transparent proxy.  If it is we
            // pretty much destabilize the agent and the host..  so
            // this should never happen.
            //
            MakeSureTheValueIsNotATrasparentProxy(newValue);

            // lookup the list that contains the value
            if (list == null)
            {
                list = GetListWithKey(key);
            }
            else
            {
                if (!list.Contains(key))
                {
                    list = null;
                }
            }

            if (list == null)
            {
                string errorMsg;
                errorMsg = string.Format(CultureInfo.CurrentCulture, "The key: {0}, does not exist in the WorkingSet", key);

                // write a message to the event log
                EventLogger.WriteMessage(GetType().Name, errorMsg, MessageType.Error);

                // throw an exception
                throw new ArgumentException(errorMsg, "key");
            }

            // cache the old value
            object returnValue;

            lock (_AppDomainValues)
            {
                returnValue = list[key];

                // replace the value
                list[key] = newValue;
            }

            // return the old value
            return returnValue;
        }

        /// <summary>
        /// Same lookup rules as InternalUpdateValue. Returns the removed value.
        /// </summary>
        private object InternalRemoveValue(string key, Hashtable list)
        {
            // validate the parameters
            ArgumentValidator.ValidateNonEmptyString(key, "key", "WorkingSet");

            // lookup the list that contains the value
            if (list == null)
            {
                list = GetListWithKey(key);
            }
            else
            {
                if (!list.Contains(key))
                {
                    list = null;
                }
            }

            if (list == null)
            {
                string errorMsg;
                errorMsg = string.Format(CultureInfo.CurrentCulture, "The key: {0}, does not exist in the WorkingSet", key);

                // write a message to the event log
                EventLogger.WriteMessage(GetType().Name, errorMsg, MessageType.Error);

                // throw an exception
                throw new ArgumentException(errorMsg, "key");
            }

            // cache the old value
            object returnValue;

            lock (_AppDomainValues)
            {
                returnValue = list[key];

                // remove the value
                list.Remove(key);
            }

            // return the old value
            return returnValue;
        }

        /// <summary>
        /// Same lookup rules as InternalUpdateValue.
        /// </summary>
        private object InternalGetValue(string key, Hashtable list)
        {
            ArgumentValidator.ValidateNonEmptyString(key, "key", "WorkingSet");

            // lookup the list that contains the value
            if (list == null)
            {
                list = GetListWithKey(key);
            }
            else
            {
                if (!list.Contains(key))
                {
                    list = null;
                }
            }

            if (list == null)
            {
                string errorMsg;
                errorMsg = string.Format(CultureInfo.CurrentCulture, "The key: {0}, does not exist in the WorkingSet", key);

                // write a message to the event log
                EventLogger.WriteMessage(GetType().Name, errorMsg, MessageType.Error);

                // throw an exception
                throw new ArgumentException(errorMsg, "key");
            }

            return list[key];
        }

        /// <summary>
        /// Machine throws here. An enum value matching no scope returns null, which the Internal
        /// methods treat as "search both scopes".
        /// </summary>
        private Hashtable GetList(WorkingSetScope scope)
        {
            ValidateScope(scope);

            // select the list to update
            Hashtable list = null;

            if (scope == WorkingSetScope.Local)
            {
                list = _localValues;
            }
            else if (scope == WorkingSetScope.AppDomain)
            {
                list = _AppDomainValues;
            }

            return list;
        }

        /// <summary>
        /// Local is checked first, so it wins when a key is in both scopes. Returns null when the
        /// key is in neither.
        /// </summary>
        private Hashtable GetListWithKey(string key)
        {
            Hashtable list = null;

            // find the list
            if (_localValues.Contains(key))
            {
                list = _localValues;
            }
            else if (_AppDomainValues.Contains(key))
            {
                list = _AppDomainValues;
            }

            // return the value
            return list;
        }
        #endregion

    }
}
