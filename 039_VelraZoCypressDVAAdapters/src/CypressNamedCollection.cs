using System.Collections;
using System.Xml;
using VelraZo.DMCommon;

namespace VelraZo.CypressDVAAdapters
{
    /// <summary>
    /// Base of the adapters' name-keyed collections (keys compare without case): a typed indexer
    /// that gives null for an unknown name, and enumeration over the items (not the keys).
    /// </summary>
    public class CypressNamedCollection<T> : DMNameObjectBaseCollection where T : class
    {
        public new T this[string name]
        {
            get { return (T)BaseGet(name); }
        }

        public new T this[int index]
        {
            get { return (T)BaseGet(index); }
        }

        public override IEnumerator GetEnumerator()
        {
            return BaseGetAllValues().GetEnumerator();
        }

        /// <summary>The elements named childName directly under the document element of xml.</summary>
        internal static XmlNodeList SelectChildren(string xml, string childName)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            return doc.DocumentElement.SelectNodes(childName);
        }
    }
}
