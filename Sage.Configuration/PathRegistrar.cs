using System;
using System.IO;
using System.Reflection;

namespace Sage.Configuration
{
    /// <summary>
    /// Resolves path URLs to folders under the data root (<see cref="LibraryManager.DataRoot"/>):
    /// "tspath://name/rest" is the registered path "name" ("shared" is the shared libraries folder,
    /// any other name a folder of that name under the data root); "specialpath://librarymanager.X/rest"
    /// starts at the LibraryManager property X. Anything else is a plain path and is returned as given.
    /// </summary>
    public static class PathRegistrar
    {
        private const string TsPathScheme = "tspath://";
        private const string SpecialPathScheme = "specialpath://";
        private const string LibraryManagerPrefix = "librarymanager.";

        public static string ResolveUrl(string url)
        {
            if (url == null)
            {
                return null;
            }
            if (url.StartsWith(TsPathScheme, StringComparison.OrdinalIgnoreCase))
            {
                string rest;
                string name = SplitHead(url.Substring(TsPathScheme.Length), out rest);
                return Append(RegisteredPath(name), rest);
            }
            if (url.StartsWith(SpecialPathScheme, StringComparison.OrdinalIgnoreCase))
            {
                string rest;
                string name = SplitHead(url.Substring(SpecialPathScheme.Length), out rest);
                if (!name.StartsWith(LibraryManagerPrefix, StringComparison.OrdinalIgnoreCase))
                {
                    throw new ArgumentException("Unknown special path '" + name + "' in " + url, "url");
                }
                PropertyInfo property = typeof(LibraryManager).GetProperty(name.Substring(LibraryManagerPrefix.Length),
                    BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
                if (property == null)
                {
                    throw new ArgumentException("Unknown special path '" + name + "' in " + url, "url");
                }
                return Append((string)property.GetValue(null, null), rest);
            }
            return url;
        }

        /// <summary>
        /// Turns a folder into the "tspath://" URL of the registered path holding it; a folder outside
        /// every registered path is returned as given. <see cref="ResolveUrl"/> reverses it.
        /// </summary>
        public static string RegisteredPathFromUrl(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }
            string full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar);
            string shared = Path.GetFullPath(RegisteredPath("shared")).TrimEnd(Path.DirectorySeparatorChar);
            if (string.Equals(full, shared, StringComparison.OrdinalIgnoreCase))
            {
                return TsPathScheme + "shared";
            }
            if (full.StartsWith(shared + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
            {
                return TsPathScheme + "shared/" + full.Substring(shared.Length + 1).Replace(Path.DirectorySeparatorChar, '/');
            }
            return path;
        }

        private static string RegisteredPath(string name)
        {
            if (string.Equals(name, "shared", StringComparison.OrdinalIgnoreCase))
            {
                return LibraryManager.SharedLibrariesLocation;
            }
            return Path.Combine(LibraryManager.DataRoot, name);
        }

        private static string SplitHead(string value, out string rest)
        {
            int slash = value.IndexOfAny(new char[] { '/', '\\' });
            rest = slash < 0 ? string.Empty : value.Substring(slash + 1);
            return slash < 0 ? value : value.Substring(0, slash);
        }

        private static string Append(string folder, string rest)
        {
            foreach (string part in rest.Split(new char[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries))
            {
                folder = Path.Combine(folder, part);
            }
            return folder;
        }
    }
}
