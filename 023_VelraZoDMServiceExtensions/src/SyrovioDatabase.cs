/*
 * Reads the RM SQL connection string from the registry and builds the quoted list of the user and
 * their groups used in RM security queries. ConnectionString prefers the current user's key when
 * the machine key's DatabaseByUser value is the string 1, and otherwise uses the machine key.
 * UserCriteria joins Environment.UserName and SecurityUtils.GetGroups into a comma-separated list
 * of single-quoted names with quotes escaped.
 */
using System;
using System.Text;

using Microsoft.Win32;

using Sage.Diagnostics;
using System.Globalization;

namespace VelraZo.DMServiceExtensions
{
    static class SyrovioDatabase
    {
        const string RMSKey = @"SOFTWARE\Solvinor\Residential Management";
        const string CSVal = "ConnectionString";

        /// <summary>
        /// The connection string to RM used by tSStats
        /// </summary>
        public static string ConnectionString
        {
            get
            {
                try
                {
                    string connectionString = null; 
                    // Find SYROVIO DB
                    using (RegistryKey rms = Registry.LocalMachine.OpenSubKey(RMSKey))
                    {
                        // Without the machine key the result is null, even if a per-user key
                        // exists.
                        if (rms == null)
                            return connectionString;
                        bool dbByUser = DatabaseByUser(rms);
                        if (dbByUser)
                        {
                            using (RegistryKey user = Registry.CurrentUser.OpenSubKey(RMSKey))
                            {
                                if (user != null)
                                    connectionString = user.GetValue(CSVal) as string;
                            }
                        }
                        // A user key that lacks the value, or holds a non-string, falls back to
                        // the machine value; a missing machine value yields an empty string
                        // instead of null.
                        if (connectionString == null) // If not found get value using local machine key
                            connectionString = rms.GetValue(CSVal, string.Empty) as string;

                        return connectionString;
                    }
                }
                catch (Exception e)
                {
                    // Registry errors are logged and returned as null, which
                    // CacheServiceEventTarget treats the same as no RM database.
                    EventLogger.LogException(e);
                    return null;
                }
            }
        }

        static bool DatabaseByUser(RegistryKey rms)
        {
            string value = rms.GetValue("DatabaseByUser") as string;
            // Only a string value of 1 counts; a numeric 1 reads as null through the as cast and
            // so means false.
            return value != null && value == "1";
        }

        static string EscapeQuotes(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// String in SQL search format - 'criteria','criteria', etc
        /// </summary>
        public static string UserCriteria
        {
            get
            {
                StringBuilder criteria = new StringBuilder();
                // The user always comes first, so the list is never empty. For example, user1 in
                // groups Admins and Ops'Team gives 'user1','Admins','Ops''Team'.
                criteria.AppendFormat(CultureInfo.InvariantCulture, "'{0}'", EscapeQuotes(Environment.UserName));
                string[] groups = SecurityUtils.GetGroups();

                if (groups.Length > 0)
                {
                    foreach (string group in groups)
                    {
                        criteria.AppendFormat(CultureInfo.InvariantCulture, ",'{0}'", EscapeQuotes(group));
                    }
                }

                return criteria.ToString();
            }
        }
    }
}
