/*
 * Lets the runtime find assemblies in extra folders. AddResolvePath turns a path URL into a folder
 * through PathRegistrar and records it once. Setting Enabled to true hooks Resolve into the
 * current AppDomain's AssemblyResolve event. When a load fails, Resolve tries name.dll and then
 * name.exe in each folder, in the order the folders were added, and loads the first file that
 * exists.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Sage.Configuration;

namespace Sage.Activation
{
    /// <summary>
    /// While enabled, an assembly the runtime cannot find is looked for in the added folders
    /// (paths or path URLs such as "tspath://shared").
    /// </summary>
    public static class AssemblyResolver
    {
        /// <summary>
        /// Holds the folders in the order added, and is also the lock shared by AddResolvePath and
        /// Resolve.
        /// </summary>
        private static readonly ArrayList _paths = new ArrayList();
        private static bool _enabled;

        public static void AddResolvePath(string pathUrl)
        {
            lock (_paths)
            {
                string path = PathRegistrar.ResolveUrl(pathUrl);
                if (!_paths.Contains(path))
                {
                    _paths.Add(path);
                }
            }
        }

        public static bool Enabled
        {
            get { return _enabled; }
            set
            {
                // Acting only on a change of state keeps Resolve from being subscribed twice;
                // setting the current value again does nothing.
                if (value && !_enabled)
                {
                    AppDomain.CurrentDomain.AssemblyResolve += Resolve;
                }
                else if (!value && _enabled)
                {
                    AppDomain.CurrentDomain.AssemblyResolve -= Resolve;
                }
                _enabled = value;
            }
        }

        private static Assembly Resolve(object sender, ResolveEventArgs args)
        {
            string name = new AssemblyName(args.Name).Name;
            lock (_paths)
            {
                foreach (string path in _paths)
                {
                    foreach (string extension in new string[] { ".dll", ".exe" })
                    {
                        string file = Path.Combine(path, name + extension);
                        if (File.Exists(file))
                        {
                            return Assembly.LoadFrom(file);
                        }
                    }
                }
            }
            // Null means this handler found nothing, so the load fails unless another handler
            // supplies the assembly.
            return null;
        }
    }
}
