/*
 * Builds and parses the XML message type descriptor that travels with each message. The fixed
 * attributes are held in fields, any other attributes in an ordered dictionary, and ExtendedXml as
 * the element's content. The Xml getter writes all of these to a single element. Its setter parses
 * through MessageTypeDescriptorReader and refills every field, so a descriptor survives a round
 * trip.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Xml;

namespace Sage.Messaging
{
    /// <summary>
    /// Builds a message type descriptor (MTD):
    /// &lt;MessageTypeDescriptor MessageId=".." [LastSender, Originator, MustHaveTarget, OriginationTime,
    /// SentTime] [custom attributes set through the indexer]&gt;ExtendedXml&lt;/MessageTypeDescriptor&gt;.
    /// </summary>
    [ComVisible(false)]
    public class MessageTypeDescriptor : IMessageTypeDescriptor
    {
        internal const string RootElement = "MessageTypeDescriptor";
        /// <summary>
        /// Reserved names: the indexer refuses them, and the Xml setter keeps them out of the
        /// custom attribute table.
        /// </summary>
        internal static readonly string[] PredefinedAttributes =
            { "MessageId", "LastSender", "Originator", "MustHaveTarget", "OriginationTime", "SentTime" };

        private string _messageId = string.Empty;
        private string _lastSender;
        private string _originator;
        private bool _mustHaveTarget;
        private string _originationTime;
        private string _sentTime;
        private string _extendedXml;
        /// <summary>
        /// ListDictionary keeps insertion order, so custom attributes are written in the order they
        /// were first set.
        /// </summary>
        private readonly ListDictionary _attributes = new ListDictionary();

        public MessageTypeDescriptor()
        {
        }

        public MessageTypeDescriptor(string messageId)
        {
            MessageId = messageId;
        }

        /// <summary>
        /// A custom attribute of the descriptor; null when not set. Setting null removes it.
        /// </summary>
        public string this[string attributeName]
        {
            get { return (string)_attributes[attributeName]; }
            set
            {
                // Refusing reserved names stops a custom attribute from overwriting a fixed one
                // when the XML is built.
                if (Array.IndexOf(PredefinedAttributes, attributeName) >= 0)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                        Strings.CannotUsePreDefinedAttributeAsUserDefinedFormat, attributeName), "attributeName");
                }
                if (value == null)
                {
                    _attributes.Remove(attributeName);
                }
                else
                {
                    _attributes[attributeName] = value;
                }
            }
        }

        public string MessageId
        {
            get { return _messageId; }
            set
            {
                // Null and empty are both refused, so a value set through this property is never
                // empty.
                if (value == null || value.Length == 0)
                {
                    throw new ArgumentException(Strings.MessageTypeDescriptorMustHaveMessageIdAttribute, "value");
                }
                _messageId = value;
            }
        }

        public string LastSender
        {
            get { return _lastSender; }
            set { _lastSender = value; }
        }

        public string Originator
        {
            get { return _originator; }
            set { _originator = value; }
        }

        public bool MustHaveTarget
        {
            get { return _mustHaveTarget; }
            set { _mustHaveTarget = value; }
        }

        public string OriginationTime
        {
            get { return _originationTime; }
            set { _originationTime = value; }
        }

        public string SentTime
        {
            get { return _sentTime; }
            set { _sentTime = value; }
        }

        /// <summary>
        /// The XML content of the descriptor element.
        /// </summary>
        public string ExtendedXml
        {
            get { return _extendedXml; }
            set { _extendedXml = value; }
        }

        public string Xml
        {
            get
            {
                XmlDocument doc = new XmlDocument();
                XmlElement root = doc.CreateElement(RootElement);
                doc.AppendChild(root);
                root.SetAttribute("MessageId", _messageId);
                SetOptional(root, "LastSender", _lastSender);
                SetOptional(root, "Originator", _originator);
                // MustHaveTarget is written only when true, and then as the exact string "true"
                // the reader tests for. False is expressed by leaving the attribute out.
                SetOptional(root, "MustHaveTarget", _mustHaveTarget ? "true" : null);
                SetOptional(root, "OriginationTime", _originationTime);
                SetOptional(root, "SentTime", _sentTime);
                foreach (string name in _attributes.Keys)
                {
                    root.SetAttribute(name, (string)_attributes[name]);
                }
                // Setting InnerXml parses the extended XML, so malformed content makes this getter
                // throw an XmlException.
                if (!string.IsNullOrEmpty(_extendedXml))
                {
                    root.InnerXml = _extendedXml;
                }
                // Returns the element alone, with no XML declaration.
                return root.OuterXml;
            }
            set
            {
                MessageTypeDescriptorReader reader = new MessageTypeDescriptorReader(value);
                // Read from the root directly rather than through reader.MessageId. A missing id
                // therefore gives an empty string instead of an exception.
                _messageId = reader.Root.GetAttribute("MessageId");
                _lastSender = reader.LastSender;
                _originator = reader.Originator;
                _mustHaveTarget = reader.MustHaveTarget;
                _originationTime = reader.OriginationTime;
                _sentTime = reader.SentTime;
                _extendedXml = reader.ExtendedXml;
                // The custom attributes are rebuilt from every non-reserved attribute, so
                // attributes set before this assignment do not survive it.
                _attributes.Clear();
                foreach (XmlAttribute attribute in reader.Root.Attributes)
                {
                    if (Array.IndexOf(PredefinedAttributes, attribute.Name) < 0)
                    {
                        _attributes[attribute.Name] = attribute.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Null and empty values both leave the attribute out. For example, an empty LastSender is
        /// not written and reads back as null.
        /// </summary>
        private static void SetOptional(XmlElement element, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                element.SetAttribute(name, value);
            }
        }
    }
}
