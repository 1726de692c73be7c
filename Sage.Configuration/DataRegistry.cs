/*
 * Stores string values by section and key in one XML file per keyed value set under the data root.
 * OpenKeyedValueSet maps a scope, a set name and a value-set name to that file and returns an
 * IKeyedValues over it. Every operation reloads the file, so nothing is cached and separate
 * instances see each other's saved changes. A missing file reads as an empty KeyedValues root. A
 * write saves the whole document.
 */
using System.IO;
using System.Xml;

namespace Sage.Configuration
{
    /// <summary>
    /// Scope of a keyed value set.
    /// </summary>
    public enum DataScope
    {
        /// <summary>
        /// Member names are used verbatim as folder names, so renaming a member moves where its
        /// data is stored.
        /// </summary>
        LocalMachine,
        Machine
    }

    /// <summary>
    /// Values stored by section and key.
    /// </summary>
    public interface IKeyedValues
    {
        bool Contains(string section, string key);
        string GetValue(string section, string key);
        void SetValue(string section, string key, string value);
        void RemoveKey(string section, string key);
    }

    /// <summary>
    /// The data registry: each keyed value set is an XML file
    /// {data root}/DataRegistry/{scope}/{set}/{name}.xml holding
    /// &lt;KeyedValues&gt;&lt;Section Name=".."&gt;&lt;Value Key=".."&gt;text&lt;/Value&gt;&lt;/Section&gt;&lt;/KeyedValues&gt;.
    /// </summary>
    public static class DataRegistry
    {
        public static IKeyedValues OpenKeyedValueSet(DataScope scope, string setName, string name)
        {
            string folder = Path.Combine(Path.Combine(LibraryManager.DataRoot, "DataRegistry"), scope.ToString());
            // Each slash- or backslash-separated part becomes a nested folder. For example, scope
            // Machine, set "A/B" and name "N" give {data root}/DataRegistry/Machine/A/B/N.xml.
            foreach (string part in setName.Split('\\', '/'))
            {
                folder = Path.Combine(folder, part);
            }
            return new XmlKeyedValues(Path.Combine(folder, name + ".xml"));
        }

        private sealed class XmlKeyedValues : IKeyedValues
        {
            private readonly string _file;

            internal XmlKeyedValues(string file)
            {
                _file = file;
            }

            public bool Contains(string section, string key)
            {
                return Find(Load(), section, key) != null;
            }

            public string GetValue(string section, string key)
            {
                XmlElement value = Find(Load(), section, key);
                // A missing key gives null, while a key stored with an empty value gives an empty
                // string.
                return value == null ? null : value.InnerText;
            }

            public void SetValue(string section, string key, string value)
            {
                XmlDocument doc = Load();
                XmlElement element = Find(doc, section, key);
                if (element == null)
                {
                    // An existing section of this name is reused, so a new key joins it rather
                    // than creating a second section.
                    XmlElement sectionElement = (XmlElement)doc.DocumentElement.SelectSingleNode(SectionPath(section));
                    if (sectionElement == null)
                    {
                        sectionElement = doc.CreateElement("Section");
                        sectionElement.SetAttribute("Name", section);
                        doc.DocumentElement.AppendChild(sectionElement);
                    }
                    element = doc.CreateElement("Value");
                    element.SetAttribute("Key", key);
                    sectionElement.AppendChild(element);
                }
                element.InnerText = value;
                // A new set's folder may not exist yet; SetValue is the only method that creates
                // it.
                Directory.CreateDirectory(Path.GetDirectoryName(_file));
                doc.Save(_file);
            }

            public void RemoveKey(string section, string key)
            {
                XmlDocument doc = Load();
                XmlElement element = Find(doc, section, key);
                // Removing a key that is absent writes nothing and never creates the file. A
                // section emptied by the removal stays in the file.
                if (element != null)
                {
                    element.ParentNode.RemoveChild(element);
                    doc.Save(_file);
                }
            }

            private XmlDocument Load()
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, loading cannot fetch external DTDs or entities.
                doc.XmlResolver = null;
                if (File.Exists(_file))
                {
                    doc.Load(_file);
                }
                else
                {
                    doc.LoadXml("<KeyedValues/>");
                }
                return doc;
            }

            private static XmlElement Find(XmlDocument doc, string section, string key)
            {
                // Every section with the name is searched, and the first Value whose Key matches
                // exactly, with case sensitivity, is returned.
                foreach (XmlElement value in doc.DocumentElement.SelectNodes(SectionPath(section) + "/Value"))
                {
                    if (value.GetAttribute("Key") == key)
                    {
                        return value;
                    }
                }
                return null;
            }

            private static string SectionPath(string section)
            {
                // Quotes the name for XPath: a name containing an apostrophe goes in double
                // quotes, and any other name goes in single quotes. For example, O'Hara gives
                // Section[@Name="O'Hara"].
                return "Section[@Name=" + (section.Contains("'") ? "\"" + section + "\"" : "'" + section + "'") + "]";
            }
        }
    }
}
