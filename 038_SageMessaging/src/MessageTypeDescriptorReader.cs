/*
 * Parses a message type descriptor once and answers questions about it. It reads fixed attributes
 * by name, returns the extended XML content, walks XPath node selections through an iterator, and
 * runs the XPath tests the routing catalog uses to filter targets. The XML must be set before any
 * other member is used; until then Root throws. A failed parse keeps the previously loaded
 * document, because a new document is stored only after it passes every check.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.XPath;

namespace Sage.Messaging
{
    /// <summary>
    /// Reads a message type descriptor written by <see cref="MessageTypeDescriptor"/>.
    /// </summary>
    [ComVisible(false)]
    public class MessageTypeDescriptorReader : IMessageTypeDescriptorReader
    {
        private XmlDocument _document;

        public MessageTypeDescriptorReader()
        {
        }

        public MessageTypeDescriptorReader(string xml)
        {
            Xml = xml;
        }

        public string Xml
        {
            get { return Root.OuterXml; }
            set
            {
                if (value == null || value.Length == 0)
                {
                    throw new MessageTypeDescriptorParseException(Strings.MessageTypeDescriptorIsEmptyOrNull);
                }
                XmlDocument document = new XmlDocument();
                // With a null resolver, external DTDs and entities are not fetched while parsing.
                document.XmlResolver = null;
                try
                {
                    document.LoadXml(value);
                }
                catch (XmlException e)
                {
                    throw new MessageTypeDescriptorParseException(e.Message, e);
                }
                // Well-formed XML with any other root element is rejected, with the same message
                // as empty input.
                if (document.DocumentElement.Name != MessageTypeDescriptor.RootElement)
                {
                    throw new MessageTypeDescriptorParseException(Strings.MessageTypeDescriptorIsEmptyOrNull);
                }
                _document = document;
            }
        }

        /// <summary>
        /// A custom attribute of the descriptor, or null when it has none of that name.
        /// </summary>
        public string this[string attributeName]
        {
            get
            {
                XmlAttribute attribute = Root.GetAttributeNode(attributeName);
                // An absent attribute gives null, while one that is present but empty gives the
                // empty string.
                return attribute == null ? null : attribute.Value;
            }
        }

        public string MessageId
        {
            get
            {
                string messageId = this["MessageId"];
                // Absent and empty both throw, so any value returned is non-empty.
                if (messageId == null || messageId.Length == 0)
                {
                    throw new MessageTypeDescriptorParseException(Strings.CannotFindMessageIdInMessageTypeDescriptor);
                }
                return messageId;
            }
        }

        public string LastSender
        {
            get { return this["LastSender"]; }
        }

        public string Originator
        {
            get { return this["Originator"]; }
        }

        public bool MustHaveTarget
        {
            // Only the exact lowercase "true" counts; "True" or "1" read as false.
            get { return this["MustHaveTarget"] == "true"; }
        }

        public string OriginationTime
        {
            get { return this["OriginationTime"]; }
        }

        public string SentTime
        {
            get { return this["SentTime"]; }
        }

        public string ExtendedXml
        {
            get { return Root.InnerXml; }
        }

        public IMessageTypeDescriptorIterator Select(string xpathExpr)
        {
            // The expression is evaluated relative to the root element, so "@Originator" and
            // "Order/Line" name its own attribute and children.
            return new MessageTypeDescriptorIterator(Root.SelectNodes(xpathExpr));
        }

        /// <summary>
        /// True when the XPath expression holds for the descriptor (a non-empty node set, true,
        /// a non-empty string or a non-zero number).
        /// </summary>
        internal bool Matches(string xpathExpr)
        {
            // Evaluate returns a node iterator, a bool, a double or a string, depending on the
            // expression. For example, "@Priority > 2" yields a bool, "count(Line)" a double that
            // matches when not 0, and "@Region" a node set that matches when the attribute exists.
            object result = Root.CreateNavigator().Evaluate(xpathExpr);
            XPathNodeIterator nodes = result as XPathNodeIterator;
            if (nodes != null)
            {
                return nodes.MoveNext();
            }
            if (result is bool)
            {
                return (bool)result;
            }
            if (result is double)
            {
                return (double)result != 0;
            }
            return !string.IsNullOrEmpty(result as string);
        }

        internal XmlElement Root
        {
            get
            {
                if (_document == null)
                {
                    throw new MessageTypeDescriptorParseException(Strings.ErrorXmlNotSetOnMessageTypeDescriptorReader);
                }
                return _document.DocumentElement;
            }
        }
    }

    /// <summary>
    /// Walks the nodes selected from a message type descriptor.
    /// </summary>
    [ComVisible(false)]
    internal sealed class MessageTypeDescriptorIterator : IMessageTypeDescriptorIterator
    {
        private readonly XmlNodeList _nodes;
        /// <summary>
        /// Starts before the first node, so MoveNext must be called before anything is read.
        /// </summary>
        private int _index = -1;

        internal MessageTypeDescriptorIterator(XmlNodeList nodes)
        {
            _nodes = nodes;
        }

        public bool MoveNext()
        {
            // The index stops at Count, so calls past the end keep returning false without growing
            // the index further.
            if (_index < _nodes.Count)
            {
                _index++;
            }
            return _index < _nodes.Count;
        }

        public string Value
        {
            // Attribute and text nodes have a Value. Elements have none, so their InnerText is
            // used instead.
            get { return Current.Value ?? Current.InnerText; }
        }

        public string GetAttribute(string attrName)
        {
            XmlElement element = Current as XmlElement;
            // Non-element nodes, such as an attribute selected by "@Region", give an empty string
            // for any name.
            return element == null ? string.Empty : element.GetAttribute(attrName);
        }

        public string OuterXml
        {
            get { return Current.OuterXml; }
        }

        public string InnerXml
        {
            get { return Current.InnerXml; }
        }

        public string InnerText
        {
            get { return Current.InnerText; }
        }

        private XmlNode Current
        {
            get
            {
                // Reading before the first MoveNext, or after it has returned false, throws.
                if (_index < 0 || _index >= _nodes.Count)
                {
                    throw new InvalidOperationException(Strings.ErrorIteratorOutOfXmlNodeListArrayBounds);
                }
                return _nodes[_index];
            }
        }
    }
}
