using System.Xml;

namespace Sage.Xml
{
    /// <summary>
    /// Attribute reads on an XmlNode (the XmlNode forms of XPathHelper's).
    /// </summary>
    public static class XmlHelper
    {
        public static bool AttributeExists(XmlNode node, string attributeName)
        {
            return node.Attributes != null && node.Attributes[attributeName] != null;
        }

        /// <summary>
        /// Returns the attribute's value; throws an XmlException when the node lacks it.
        /// </summary>
        public static string GetRequiredAttribute(XmlNode node, string attributeName)
        {
            if (!AttributeExists(node, attributeName))
            {
                throw new XmlException(string.Format("The element '{0}' has no required attribute '{1}'.", node.Name, attributeName));
            }
            return node.Attributes[attributeName].Value;
        }
    }
}
