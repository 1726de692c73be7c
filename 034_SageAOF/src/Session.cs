using System;
using System.Collections.Generic;

namespace Sage.AOF
{
    /// <summary>
    /// Holds named session values in memory. Getters return null for a missing name, and setters
    /// overwrite an existing name.
    /// </summary>
    public class Session : ISession
    {
        /// <summary>
        /// This will store the variable in the session dictionary.  If the the string already exists
        /// it will get overwritten.
        /// </summary>
        /// <param name="name">Secure String name</param>
        /// <param name="value">What name will be set to</param>
        public void SetSecuredString(string name, string value)
        {
            // Secured strings share one dictionary with plain strings and objects, so the same
            // name in any of them refers to the same entry.
            if (_sessionVariables.ContainsKey(name))
            {
                _sessionVariables[name] = value;
            }
            else
            {
                _sessionVariables.Add(name, value);
            }
        }

        /// <summary>
        /// This will return the requested Secure String
        /// </summary>
        /// <param name="name">SecureString to retreive</param>
        /// <returns>return the string</returns>
        public string GetSecuredString(string name)
        {
            // A value stored with SetObject is returned here through ToString.
            if (_sessionVariables.ContainsKey(name) && _sessionVariables[name] != null)
            {
                return _sessionVariables[name].ToString();
            }
            return null;
        }

        /// <summary>
        /// This will store the variable in the session dictionary.  If the the string already exists
        /// it will get overwritten.
        /// </summary>
        /// <param name="name">String name</param>
        /// <param name="value">Value of string</param>
        public void SetString(string name, string value)
        {
            if (_sessionVariables.ContainsKey(name))
            {
                _sessionVariables[name] = value;
            }
            else
            {
                _sessionVariables.Add(name, value);
            }
        }

        /// <summary>
        /// This will return the requested string
        /// </summary>
        /// <param name="name">Name of string to retreive</param>
        /// <returns>String object</returns>
        public string GetString(string name)
        {
            if (_sessionVariables.ContainsKey(name) && _sessionVariables[name] != null)
            {
                return _sessionVariables[name].ToString();
            }
            return null;
        }

        /// <summary>
        /// Generic mechanism for setting and getting Session properties
        /// </summary>
        /// <param name="name">A string that identifies your property</param>
        public object GetObject(string name)
        {
            if (_sessionVariables.ContainsKey(name))
            {
                return _sessionVariables[name];
            }
            return null;
        }

        public void SetObject(string name, object value)
        {
            if (_sessionVariables.ContainsKey(name))
            {
                _sessionVariables[name] = value;
            }
            else
            {
                _sessionVariables.Add(name, value);
            }
        }

        private Dictionary<string, object> _sessionVariables = new Dictionary<string, object>();
    }
}
