using System.Xml;
using System.Xml.XPath;

namespace Sage.Xml
{
    /// <summary>
    /// Attribute reads on the current node of an XPath iterator.
    /// </summary>
    public static class XPathHelper
    {
        public static bool AttributeExists(XPathNodeIterator iterator, string attributeName)
        {
            return iterator.Current.Clone().MoveToAttribute(attributeName, string.Empty);
        }

        /// <summary>
        /// Returns the attribute's value; throws an XmlException when the current node lacks it.
        /// </summary>
        public static string GetRequiredAttribute(XPathNodeIterator iterator, string attributeName)
        {
            if (!AttributeExists(iterator, attributeName))
            {
                throw new XmlException(string.Format("The element '{0}' has no required attribute '{1}'.", iterator.Current.Name, attributeName));
            }
            return iterator.Current.GetAttribute(attributeName, string.Empty);
        }
    }
}
