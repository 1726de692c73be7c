using System;
using System.IO;
using System.Reflection;
using System.Xml.XPath;
using Sage.Configuration;

namespace Sage.Activation
{
    /// <summary>
    /// Describes a type to activate: its name, its assembly, the folder the assembly lies in (a
    /// path or path URL, optionally in square brackets) and, for a remote object, its URL. Made from
    /// XML, it holds named types: elements with TypeLookup="name" Assembly=".." Type=".." [Codebase=".."].
    /// </summary>
    public class TypeReader
    {
        private readonly string _typeName;
        private readonly string _assemblyName;
        private readonly string _codebase;
        private readonly string _url;
        private readonly XPathNavigator _types;

        public TypeReader(XPathNavigator types)
        {
            _types = types;
        }

        public TypeReader(string typeName, string assemblyName, string codebase, string url)
        {
            _typeName = typeName;
            _assemblyName = assemblyName;
            _codebase = codebase;
            _url = url;
        }

        /// <summary>
        /// True when the XML names the type with a non-empty Assembly and Type.
        /// </summary>
        public bool IsValidTypeLookup(string lookup)
        {
            XPathNavigator entry = FindLookup(lookup);
            return entry != null && entry.GetAttribute("Assembly", string.Empty).Length > 0
                && entry.GetAttribute("Type", string.Empty).Length > 0;
        }

        /// <summary>
        /// The reader of the type the XML names.
        /// </summary>
        internal TypeReader ForLookup(string lookup)
        {
            if (!IsValidTypeLookup(lookup))
            {
                throw new TypeFactoryException(string.Format("No type is configured for '{0}'.", lookup));
            }
            XPathNavigator entry = FindLookup(lookup);
            return new TypeReader(entry.GetAttribute("Type", string.Empty), entry.GetAttribute("Assembly", string.Empty),
                entry.GetAttribute("Codebase", string.Empty), null);
        }

        private XPathNavigator FindLookup(string lookup)
        {
            if (_types == null)
            {
                return null;
            }
            foreach (XPathNavigator entry in _types.Select("descendant-or-self::*[@TypeLookup]"))
            {
                if (entry.GetAttribute("TypeLookup", string.Empty) == lookup)
                {
                    return entry;
                }
            }
            return null;
        }

        public string TypeName
        {
            get { return _typeName; }
        }

        public string AssemblyName
        {
            get { return _assemblyName; }
        }

        public string Codebase
        {
            get { return _codebase; }
        }

        public string Url
        {
            get { return _url; }
        }

        /// <summary>
        /// Loads the assembly (from the codebase folder when one is given) and returns the type.
        /// </summary>
        public Type GetActivationType()
        {
            if (string.IsNullOrEmpty(_typeName) || string.IsNullOrEmpty(_assemblyName))
            {
                throw new TypeFactoryException("A type name and an assembly name are needed to create a component.");
            }
            Type type = LoadAssembly().GetType(_typeName, false);
            if (type == null)
            {
                throw new TypeFactoryException(string.Format("The type '{0}' was not found in '{1}'.", _typeName, _assemblyName));
            }
            return type;
        }

        private Assembly LoadAssembly()
        {
            AssemblyName name = new AssemblyName(_assemblyName);
            string folder = CodebaseFolder;
            if (folder != null)
            {
                foreach (string extension in new string[] { ".dll", ".exe" })
                {
                    string file = Path.Combine(folder, name.Name + extension);
                    if (File.Exists(file))
                    {
                        return Assembly.LoadFrom(file);
                    }
                }
            }
            foreach (Assembly loaded in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (string.Equals(loaded.GetName().Name, name.Name, StringComparison.OrdinalIgnoreCase))
                {
                    return loaded;
                }
            }
            try
            {
                return Assembly.Load(name);
            }
            catch (Exception e)
            {
                if (name.GetPublicKeyToken() == null && name.Version == null)
                {
                    throw new TypeFactoryException(string.Format("The assembly '{0}' could not be loaded.", _assemblyName), e);
                }
                // A strong name this build does not carry (own builds are unsigned): load by simple name.
                return Assembly.Load(name.Name);
            }
        }

        private string CodebaseFolder
        {
            get
            {
                if (string.IsNullOrEmpty(_codebase))
                {
                    return null;
                }
                return PathRegistrar.ResolveUrl(_codebase.Trim().TrimStart('[').TrimEnd(']'));
            }
        }
    }
}
