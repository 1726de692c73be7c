using System.IO;
using System.Xml;
using Sage.Xml;
using VelraZo.DMCommon;

namespace VelraZo.CypressDVAAdapters
{
    /// <summary>Import documents and exported files as the resource adapters build and read them.</summary>
    internal static class AdapterXml
    {
        /// <summary>&lt;docuvault_settings docuvault_name="dvName"&gt;innerXml&lt;/docuvault_settings&gt;.</summary>
        public static XmlDocument ImportDocument(string dvName, string innerXml)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            XmlDocumentBuilder builder = new XmlDocumentBuilder(doc);
            XmlNode root = (XmlNode)CypressImportXmlHelper.CreateDVRoot(builder, dvName);
            builder.AddElementsFromXml(root, innerXml);
            return doc;
        }

        /// <summary>Reads an exported file and removes it, whether it could be read or not.</summary>
        public static string ReadAndDelete(string exportedFile)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(exportedFile);
                return doc.OuterXml;
            }
            finally
            {
                if (File.Exists(exportedFile))
                    File.Delete(exportedFile);
            }
        }
    }
}
