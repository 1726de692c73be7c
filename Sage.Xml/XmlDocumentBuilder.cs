using System.Xml;

namespace Sage.Xml
{
    /// <summary>
    /// Builds elements and attributes into an XmlDocument.
    /// </summary>
    public class XmlDocumentBuilder
    {
        private readonly XmlDocument _document;

        public XmlDocumentBuilder(XmlDocument document)
        {
            _document = document;
        }

        public XmlDocument Document
        {
            get { return _document; }
        }

        /// <summary>
        /// Creates an element named name and appends it to parent; a null parent makes it the
        /// document element.
        /// </summary>
        public XmlNode CreateElement(XmlNode parent, string name)
        {
            XmlNode element = _document.CreateElement(name);
            (parent ?? _document).AppendChild(element);
            return element;
        }

        /// <summary>
        /// Sets the attribute name of node to value (the value is stored as given and escaped on output).
        /// </summary>
        public XmlAttribute AddAttribute(XmlNode node, string name, string value)
        {
            XmlAttribute attribute = _document.CreateAttribute(name);
            attribute.Value = value;
            node.Attributes.SetNamedItem(attribute);
            return attribute;
        }

        /// <summary>
        /// Parses xml (one or more elements) and appends its nodes to parent.
        /// </summary>
        public void AddElementsFromXml(XmlNode parent, string xml)
        {
            XmlDocumentFragment fragment = _document.CreateDocumentFragment();
            fragment.InnerXml = xml;
            parent.AppendChild(fragment);
        }
    }
}
