/*
 * Keeps a process-wide cache from service name to location string. Locate answers from the cache
 * or, on a miss, reads the machine-level ServiceLocations data registry set and stores the result,
 * null included. SetServiceLocation overrides an entry, and RemoveFromCache or ClearCache makes
 * the next Locate read the registry again. Every access locks the static table.
 */
using System;
using System.Collections;
using System.Globalization;
using Sage.Configuration;
using Sage.Diagnostics;

namespace Sage.AOF
{
	public sealed class ServiceLocator
    {
        /// <summary>
        ///	We do not create instances of this type.
        /// </summary>
        private ServiceLocator()
		{
		}

        /// <summary>
        /// Returns the location it replaced, or null when the name was new; a null location can be
        /// stored.
        /// </summary>
        public static string SetServiceLocation(string serviceName, string location)
        {
            ArgumentValidator.ValidateNonEmptyString(serviceName, "ServiceName", "ServiceLocator");

            string returnValue = null;

            // The lock is taken on the static table itself, so all four public methods exclude
            // each other.
            lock(_serviceList)
            {
                // see if the service exists
                if (_serviceList.Contains(serviceName))
                {
                    // replace the value
                    returnValue = (string)_serviceList[serviceName];
                    _serviceList[serviceName] = location;
                }
                else
                {
                    // add the value
                    _serviceList.Add(serviceName, location);
                }
            }

            return returnValue;
        }

        public static void RemoveFromCache(string serviceName)
        {
            ArgumentValidator.ValidateNonEmptyString(serviceName, "ServiceName", "ServiceLocator");

            lock(_serviceList)
            {
                // see if the service exists
                if (_serviceList.Contains(serviceName))
                {
                    _serviceList.Remove(serviceName);
                }
            }
        }

        public static void ClearCache()
        {
            lock(_serviceList)
            {
                _serviceList.Clear();
            }
        }

        public static string Locate(string serviceName)
		{
             string returnValue = null;

            lock(_serviceList)
            {
                if (_serviceList.Contains(serviceName))
                {
                    returnValue = (string)_serviceList[serviceName];
                }
                else
                {
                    returnValue = LookupServiceLocation(serviceName);
                    // A null result is cached as well, so a name without a registry entry is not
                    // looked up again until it is removed or the cache is cleared.
                    _serviceList.Add(serviceName, returnValue);
                }
            }

            return returnValue;
        }

        private static string LookupServiceLocation(string serviceName)
        {
            string returnValue = null;

            // Reads the Locations section at local machine scope, once per cache miss.
            IKeyedValues keyedValues = DataRegistry.OpenKeyedValueSet(DataScope.LocalMachine, "Services", "ServiceLocations");

            if (keyedValues.Contains("Locations", serviceName))
            {
                returnValue = keyedValues.GetValue("Locations", serviceName);

                // The compare ignores case, so "LocalHost" also yields null, the same result as a
                // missing entry.
                if (string.Compare(returnValue, "localhost", true, CultureInfo.CurrentCulture) == 0)
                {
                    returnValue = null;
                }
            }

            return returnValue;
        }

        private static Hashtable _serviceList = new Hashtable();
    }
}
