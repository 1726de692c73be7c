using System.Xml;

namespace Sage.Xml
{
    /// <summary>
    /// Sets attributes on the elements of an XML string chosen by XPath; ToString gives the XML back.
    /// </summary>
    public class XmlAttributeWriter
    {
        private readonly XmlDocument _doc = new XmlDocument();

        public XmlAttributeWriter(string xml)
        {
            _doc.LoadXml(xml);
        }

        public void WriteAttribute(string xpath, string name, string value)
        {
            foreach (XmlElement element in _doc.SelectNodes(xpath))
            {
                element.SetAttribute(name, value);
            }
        }

        public override string ToString()
        {
            return _doc.OuterXml;
        }
    }
}
