/*
 * Serializes index and queue collections to and from the vault's import and export XML, and reads
 * and writes an index's folder mask. Each collection's ToXml wraps its items' own XML in a list
 * element. FromXml selects the list's child elements under the document element through the base
 * SelectChildren, builds each item from its outer XML and adds it keyed by its name.
 */
using System.Globalization;
using System.Text;
using System.Xml;
using VelraZo.DMCommon;

namespace VelraZo.CypressDVAAdapters
{
    /// <summary>Index definitions keyed by name.</summary>
    public class CypressIndexCollection : CypressNamedCollection<CypressIndex>
    {
        public string ToXml()
        {
            StringBuilder sb = new StringBuilder("<" + CypressImportXmlHelper.ElemIndexList + ">");
            foreach (CypressIndex index in this)
                sb.Append(index.ToXml());
            return sb.Append("</" + CypressImportXmlHelper.ElemIndexList + ">").ToString();
        }

        /// <summary>Adds the indexes of every index_list under the document element of xml (an index export).</summary>
        public void FromXml(string xml)
        {
            Sage.Diagnostics.ArgumentValidator.ValidateNonEmptyString(xml, "xml", "CypressIndexCollection.FromXml");
            foreach (XmlElement element in SelectChildren(xml, CypressImportXmlHelper.ElemIndexList + "/index"))
            {
                // Each index parses its own element from the outer XML, so the collection needs no
                // knowledge of index attributes.
                CypressIndex index = new CypressIndex(element.OuterXml);
                Add(index.Name, index);
            }
        }
    }

    /// <summary>Queues keyed by name.</summary>
    public class CypressQueueCollection : CypressNamedCollection<CypressQueue>
    {
        public string ToXml()
        {
            StringBuilder sb = new StringBuilder("<queue_list>");
            foreach (CypressQueue queue in this)
                sb.Append(queue.ToXml());
            return sb.Append("</queue_list>").ToString();
        }

        /// <summary>Adds the queues of every queue_list under the document element of xml (an imaging export).</summary>
        public void FromXml(string xml)
        {
            Sage.Diagnostics.ArgumentValidator.ValidateNonEmptyString(xml, "xml", "CypressQueueCollection.FromXml");
            foreach (XmlElement element in SelectChildren(xml, "queue_list/queue"))
            {
                CypressQueue queue = new CypressQueue(element.OuterXml);
                Add(queue.Name, queue);
            }
        }
    }

    /// <summary>
    /// How the vault shows an index as a folder: &lt;folder_mask display_as_kb_folder=".."
    /// display_value_as_subfolders=".." /&gt;; both off unless read otherwise.
    /// </summary>
    public class CypressFolderMask
    {
        private bool _displayAsKBFolder;
        private bool _displayValueAsSubfolders;

        public string ToXml()
        {
            // XmlConvert writes booleans as lowercase true or false, and the invariant culture
            // keeps the output the same on every machine.
            return string.Format(CultureInfo.InvariantCulture, "<{0} {1}=\"{2}\" {3}=\"{4}\" />", CypressImportXmlHelper.ElemIdxFolderMask,
                CypressImportXmlHelper.AttrIdxDisplayValAsKB, XmlConvert.ToString(_displayAsKBFolder),
                CypressImportXmlHelper.AttrIdxDisplayValAsSub, XmlConvert.ToString(_displayValueAsSubfolders));
        }

        public void FromXml(string xml)
        {
            Sage.Diagnostics.ArgumentValidator.ValidateNonEmptyString(xml, "xml", "CypressFolderMask.FromXml");
            XmlDocument doc = new XmlDocument();
            // With no resolver, no external DTDs or entities are fetched. Malformed XML throws
            // XmlException from LoadXml, which is not caught here.
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            string kb = doc.DocumentElement.GetAttribute(CypressImportXmlHelper.AttrIdxDisplayValAsKB);
            string sub = doc.DocumentElement.GetAttribute(CypressImportXmlHelper.AttrIdxDisplayValAsSub);
            // A missing attribute gives an empty string from GetAttribute, and so false. A present
            // one must be a value XmlConvert.ToBoolean accepts, such as true, false, 1 or 0, or
            // FormatException is thrown. For example, display_as_kb_folder="1" sets the first flag
            // to true.
            _displayAsKBFolder = kb.Length > 0 && XmlConvert.ToBoolean(kb);
            _displayValueAsSubfolders = sub.Length > 0 && XmlConvert.ToBoolean(sub);
        }
    }
}
