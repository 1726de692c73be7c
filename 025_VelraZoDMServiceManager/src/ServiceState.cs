/*
 * Holds a key-to-object store split into two scopes: a local dictionary owned by each instance and
 * a static global dictionary shared by every instance in the process. Unscoped lookups check local
 * first and fall back to global, so a local key shadows a global key with the same name. Add,
 * update, get and remove each resolve the target dictionary, either from an explicit scope or by
 * searching for the key, and then read or write it under that dictionary's SyncRoot. Clearing a
 * scope disposes any IDisposable values before the entries are dropped.
 */
namespace VelraZo.DMServiceManager
{
	using System;
	using System.Collections;
    using System.Collections.Specialized;
	using System.Threading;

	using Sage.Diagnostics;
	using Sage.IO;

	/// <summary>
	/// Summary description for ServiceState.
	/// </summary>
	public sealed class ServiceState : IDisposable
    {
		/// <summary>
		/// Per-instance values, cleared and disposed by Dispose.
		/// </summary>
		private readonly HybridDictionary _localValues = new HybridDictionary();
		/// <summary>
		/// Shared by all ServiceState instances, so global entries outlive any one instance until
		/// ClearGlobal runs.
		/// </summary>
		private static readonly HybridDictionary s_globalValues = new HybridDictionary();

		#region Constructor

		public ServiceState()
        {
		}

		#endregion

		#region Indexing

		/// <summary>
		/// Unlike GetValue, a missing key yields null here instead of an exception.
		/// </summary>
		public object this[string key] 
		{
			get 
			{
				if (Contains(key))
				{
					return GetValue(key);
				}

				return null;
			}
			set 
			{
				// Assigning null deletes the key, so null can never be stored as a value.
				if (value == null) 
				{
					RemoveValue(key);
				}
				else
				{
					// A new key goes to local scope; an existing key is updated where it was
					// found, e.g. a key present only in global scope has its global value
					// replaced.
					IDictionary list = GetListWithKey(key);

					if (list == null)
					{
						AddValue(key, value);
					}
					else
					{
						InternalUpdateValue(key, value, list);
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Reports true if either scope holds the key, checking local first.
		/// </summary>
		public bool Contains(string key)
		{
			ArgumentValidator.ValidateNonEmptyString(key, "key", "ServiceState.Contains");

			bool found = false;

			lock (_localValues.SyncRoot)
			{
				found = _localValues.Contains(key);
			}

			if (!found)
			{
				lock (s_globalValues.SyncRoot)
				{
					found = s_globalValues.Contains(key);
				}
			}

			return found;
		}

		/// <summary>
		/// Any scope other than Local, including None, checks the global dictionary.
		/// </summary>
		public bool Contains(string key, ServiceStateScope scope)
		{
			ArgumentValidator.ValidateNonEmptyString(key, "key", "ServiceState.Contains");

			bool found = false;

			if (scope == ServiceStateScope.Local)
			{
				lock (_localValues.SyncRoot)
				{
					found = _localValues.Contains(key);
				}
			}
			else
			{
				lock (s_globalValues.SyncRoot)
				{
					found = s_globalValues.Contains(key);
				}
			}

			return found;
		}

		/// <summary>
		/// Throws ArgumentException, after logging, if the key already exists in the chosen scope;
		/// the other scope is not checked.
		/// </summary>
		public void AddValue(string key, object newValue, ServiceStateScope scope)
		{
            ValidateInsertParameters(key, newValue, scope);

			if (scope == ServiceStateScope.Local)
			{
				lock (_localValues.SyncRoot)
				{
					_localValues.Add(key, newValue);
				}
			}
			else
			{
				lock (s_globalValues.SyncRoot)
				{
					s_globalValues.Add(key, newValue);
				}
			}
		}

		public void AddValue(string key, object newValue)
		{
			AddValue(key, newValue, ServiceStateScope.Local);
		}

		/// <summary>
		/// Returns the replaced value and throws if the key is in neither scope.
		/// </summary>
		public object UpdateValue(string key, object newValue)
		{
            return InternalUpdateValue(key, newValue, null);
		}

		public object UpdateValue(string key, object newValue, ServiceStateScope scope)
		{
			return InternalUpdateValue(key, newValue, GetList(scope));
		}

		/// <summary>
		/// Returns the previous value when updating, or null when the key was newly added.
		/// </summary>
		public object AddOrUpdateValue(string key, object newValue, ServiceStateScope scope)
		{
			object retVal = null;

			ArgumentValidator.ValidateNonEmptyString(key, "key", "ServiceState");
			ArgumentValidator.ValidateNonNullReference(newValue, "newValue", "ServiceState");

			IDictionary target = (scope == ServiceStateScope.Local) ? (IDictionary)_localValues : s_globalValues;

			lock (target.SyncRoot)
			{
				if (Contains(key, scope))
				{
					retVal = InternalUpdateValue(key, newValue, GetList(scope));
				}
				else
				{
					AddValue(key, newValue, scope);
				}
			}

			return retVal;
		}

		/// <summary>
		/// Returns the removed value, or null without throwing if the key is absent.
		/// </summary>
		public object RemoveValue(string key)
		{
			return InternalRemoveValue(key, null);
		}

		public object RemoveValue(string key, ServiceStateScope scope)
		{
			return InternalRemoveValue(key, GetList(scope));
		}

		public object GetValue(string key)
		{
			return InternalGetValue(key, null);
		}

		public object GetValue(string key, ServiceStateScope scope)
		{
			return InternalGetValue(key, GetList(scope));
		}

		/// <summary>
		/// None falls into the global branch.
		/// </summary>
		public void Clear(ServiceStateScope scope)
		{
			if (scope == ServiceStateScope.Local)
			{
				ClearLocal();
			}
			else
			{
				ClearGlobal();
			}
		}

		private void ClearLocal()
		{
			lock (_localValues.SyncRoot)
			{
				foreach (DictionaryEntry de in _localValues)
				{
					// Stored values are treated as owned: disposable ones are disposed before
					// being dropped.
					IDisposable ser = de.Value as IDisposable;
					if (ser != null)
						ser.Dispose();
				}
				_localValues.Clear();
			}
		}

		/// <summary>
		/// Static, so it empties global state for every instance at once.
		/// </summary>
		public static void ClearGlobal()
		{
			lock (s_globalValues)
            {
                foreach (DictionaryEntry de in s_globalValues)
                {
                    IDisposable ser = de.Value as IDisposable;
                    if (ser != null)
                        ser.Dispose();
                }
				s_globalValues.Clear();
			}
		}

		public void ClearAll()
		{
            Dispose();
			ClearGlobal();
		}

		/// <summary>
		/// Clears only local values; the global values stay for other instances.
		/// </summary>
		public void Dispose()
		{
			ClearLocal();
		}

        private void ValidateInsertParameters(string key, object newValue, ServiceStateScope scope)
        {
            ArgumentValidator.ValidateNonEmptyString(key, "key", "ServiceState.ValidateInsertParameters");
            ArgumentValidator.ValidateNonNullReference(newValue, "newValue", "ServiceState.ValidateInsertParameters");

            // Duplicate keys are rejected so that AddValue never overwrites silently.
            if (Contains(key, scope))
            {
                string msg = String.Format(System.Threading.Thread.CurrentThread.CurrentCulture,
                    Resources.msgKeyAlreadyInServiceState, key);

                EventLogger.WriteMessage("ServiceState", msg, MessageType.Error);
                throw new ArgumentException(msg, "key");
            }
        }

		private object InternalUpdateValue(string key, object newValue, IDictionary list)
		{
			ArgumentValidator.ValidateNonEmptyString(key, "key", "ServiceState.InternalUpdateValue");
			ArgumentValidator.ValidateNonNullReference(newValue, "newValue", "ServiceState.InternalUpdateValue");

			// With no list given, local is searched before global; with a list, it must already
			// hold the key or the call fails.
			if (list == null)
			{
				list = GetListWithKey(key);
			}
			else
			{
				lock (list.SyncRoot)
				{
					if (!list.Contains(key))
					{
						list = null;
					}
				}
			}

			if (list == null)
			{
				string msg = String.Format(System.Threading.Thread.CurrentThread.CurrentCulture,
					Resources.msgKeyNotInServiceState, key);

				EventLogger.WriteMessage("ServiceState", msg, MessageType.Error);
				throw new ArgumentException(msg, "key");
			}

			object retVal = null;

			// Reading the old value and writing the new one happen under the same lock, so the
			// returned value is the one that was replaced.
			lock (list.SyncRoot)
			{
				retVal = list[key];
				list[key] = newValue;
			}

			return retVal;
		}

		private object InternalRemoveValue(string key, IDictionary list)
		{
			ArgumentValidator.ValidateNonEmptyString(key, "key", "ServiceState.InternalRemoveValue");

			object retVal = null;

			if (list == null)
			{
				list = GetListWithKey(key);
			}

			// A null list means the key was found in neither scope, so nothing is removed.
			if (list != null)
			{
				lock (list.SyncRoot)
				{
					retVal = list[key];
					list.Remove(key);
				}
			}

			return retVal;
		}

		/// <summary>
		/// Throws ArgumentException if the key is missing, so callers that may miss should use
		/// Contains or the indexer first.
		/// </summary>
		private object InternalGetValue(string key, IDictionary list)
		{
			ArgumentValidator.ValidateNonEmptyString(key, "key", "ServiceState.InternalGetValue");

			if (list == null)
			{
				list = GetListWithKey(key);
			}
			else
			{
				lock (list.SyncRoot)
				{
					if (!list.Contains(key))
					{
						list = null;
					}
				}
			}

			if (list == null)
			{
				string msg = String.Format(System.Threading.Thread.CurrentThread.CurrentCulture,
					Resources.msgKeyNotInServiceState, key);

				EventLogger.WriteMessage("ServiceState", msg, MessageType.Error);
				throw new ArgumentException(msg, "key");
			}

			object retVal = null;

			lock (list.SyncRoot)
			{
				retVal = list[key];
			}

			return retVal;
		}

		/// <summary>
		/// For None this returns null, which makes the scoped overloads fall back to searching both
		/// scopes by key.
		/// </summary>
		private IDictionary GetList(ServiceStateScope scope)
		{
			// This method is internally used; the ServiceStateScope parameter will always
			// be Local or Global, so we don't have to worry about ServiceStateScope.None.
			IDictionary retVal = null;

			if (scope == ServiceStateScope.Local)
			{
				retVal = _localValues;
			}
			else if (scope == ServiceStateScope.Global)
			{
				retVal = s_globalValues;
			}

			return retVal;
		}

		/// <summary>
		/// Returns the dictionary that holds the key, preferring local, or null if neither does.
		/// </summary>
		private IDictionary GetListWithKey(string key)
		{
			if (_localValues.Contains(key))
			{
				return _localValues;
			}
			else
			{
				lock (s_globalValues.SyncRoot)
				{
					if (s_globalValues.Contains(key))
					{
						return s_globalValues;
					}
				}
			}

			return null;
		}
	}
}
