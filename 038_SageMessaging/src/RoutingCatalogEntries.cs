/*
 * Holds a message routing catalog in memory and converts it to and from XML.
 * RoutingCatalogMessages parses the catalog text and finds every Message element. For each one,
 * RoutingCatalogMessage builds and checks a RoutingCatalogTarget per Target element, and any parse
 * or check failure surfaces as RoutingCatalogParseException. The two collection classes use their
 * ArrayList itself as the lock object and enumerate a cloned snapshot, so a collection may change
 * while it is being iterated. Each level's Xml property nests its children's Xml, giving Messages,
 * then Message, then Targets, then Target.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using Sage.Xml;

namespace Sage.Messaging
{
    /// <summary>
    /// A routing catalog entry naming one receiver of a message:
    /// &lt;Target TargetId ExecutionEnvironment="managed|unmanaged" QualifiedTypeName Assembly
    /// Location="local|remote" URI HasReturnParams="true|false" XPathExpression Cache="true|false" FactoryId/&gt;.
    /// In a catalog file ExecutionEnvironment, Location, HasReturnParams and Cache may be left out
    /// (managed, local, true, false).
    /// </summary>
    [ComVisible(false)]
    public class RoutingCatalogTarget : IRoutingCatalogTarget
    {
        /// <summary>
        /// Fields start at the same defaults that FromElement applies to missing attributes, so a
        /// target built in code and one read from a sparse catalog element agree.
        /// </summary>
        private string _targetId = string.Empty;
        private string _executionEnvironment = "managed";
        private string _qualifiedTypeName = string.Empty;
        private string _assembly = string.Empty;
        private string _location = "local";
        private string _uri = string.Empty;
        private string _hasReturnParams = "true";
        private string _xpathExpression = string.Empty;
        private string _cacheTarget = "false";
        private string _factoryId = string.Empty;

        public RoutingCatalogTarget()
        {
        }

        public string TargetId { get { return _targetId; } set { _targetId = value; } }
        public string ExecutionEnvironment { get { return _executionEnvironment; } set { _executionEnvironment = value; } }
        public string QualifiedTypeName { get { return _qualifiedTypeName; } set { _qualifiedTypeName = value; } }
        public string Assembly { get { return _assembly; } set { _assembly = value; } }
        public string Location { get { return _location; } set { _location = value; } }
        public string URI { get { return _uri; } set { _uri = value; } }
        public string HasReturnParams { get { return _hasReturnParams; } set { _hasReturnParams = value; } }
        public string XPathExpression { get { return _xpathExpression; } set { _xpathExpression = value; } }
        public string CacheTarget { get { return _cacheTarget; } set { _cacheTarget = value; } }
        public string FactoryId { get { return _factoryId; } set { _factoryId = value; } }

        /// <summary>
        /// Writes every attribute in a fixed order, defaults included. A property set to null is
        /// left out rather than written empty. Values pass through XmlStringEscape so quotes and
        /// angle brackets in them cannot break the element.
        /// </summary>
        public string Xml
        {
            get
            {
                StringBuilder xml = new StringBuilder("<Target");
                Append(xml, "TargetId", _targetId);
                Append(xml, "ExecutionEnvironment", _executionEnvironment);
                Append(xml, "QualifiedTypeName", _qualifiedTypeName);
                Append(xml, "Assembly", _assembly);
                Append(xml, "Location", _location);
                Append(xml, "URI", _uri);
                Append(xml, "HasReturnParams", _hasReturnParams);
                Append(xml, "XPathExpression", _xpathExpression);
                Append(xml, "Cache", _cacheTarget);
                Append(xml, "FactoryId", _factoryId);
                return xml.Append(" />").ToString();
            }
        }

        /// <summary>
        /// Reads and checks a &lt;Target&gt; element of a catalog.
        /// </summary>
        internal static RoutingCatalogTarget FromElement(XmlElement element)
        {
            // Each attribute falls back to its default only when it is absent. An attribute that
            // is present but empty yields an empty string, so ExecutionEnvironment="" fails the
            // check below instead of becoming managed.
            RoutingCatalogTarget target = new RoutingCatalogTarget();
            target.TargetId = Read(element, "TargetId", string.Empty);
            target.ExecutionEnvironment = Read(element, "ExecutionEnvironment", "managed");
            target.QualifiedTypeName = Read(element, "QualifiedTypeName", string.Empty);
            target.Assembly = Read(element, "Assembly", string.Empty);
            target.Location = Read(element, "Location", "local");
            target.URI = Read(element, "URI", string.Empty);
            target.HasReturnParams = Read(element, "HasReturnParams", "true");
            target.XPathExpression = Read(element, "XPathExpression", string.Empty);
            target.CacheTarget = Read(element, "Cache", "false");
            target.FactoryId = Read(element, "FactoryId", string.Empty);

            // Checks run in this order, and the first false one throws
            // RoutingCatalogParseException with its message, so an element with several invalid
            // values reports only the earliest.
            Check(target.TargetId.Length > 0, Strings.TargetIdIsNullOrEmptyInRoutingCatalogTarget);
            // String == is ordinal and case-sensitive, so values such as "Managed" or "True" are
            // rejected here and in the checks below.
            Check(target.ExecutionEnvironment == "managed" || target.ExecutionEnvironment == "unmanaged",
                Strings.ExecutionEnvironmentMustBeManagedOrUnmanaged);
            Check(target.QualifiedTypeName.Length > 0, Strings.QualifiedTypeNameIsNullOrEmptyInRoutingCatalogTarget);
            // Assembly may be empty only for unmanaged targets. For example,
            // ExecutionEnvironment="unmanaged" with no Assembly passes, while the same element
            // with managed, or with the attribute left out, throws.
            Check(target.ExecutionEnvironment == "unmanaged" || target.Assembly.Length > 0,
                Strings.AssemblyIsNullOrEmptyInRoutingCatalogTarget);
            Check(target.Location == "local" || target.Location == "remote", Strings.LocationMustBeLocalOrRemoteInRoutingCatalogTarget);
            Check(target.HasReturnParams == "true" || target.HasReturnParams == "false",
                Strings.HasReturnParamsMustBeTrueOrFalseInRoutingCatalogTarget);
            Check(target.CacheTarget == "true" || target.CacheTarget == "false", Strings.CacheTargetMustBeTrueOrFalseInRoutingCatalogTarget);
            // URI, XPathExpression and FactoryId are accepted as read, empty or not.
            return target;
        }

        /// <summary>
        /// The target as this class (a copy when another implementation was added to a catalog).
        /// </summary>
        internal static RoutingCatalogTarget From(IRoutingCatalogTarget target)
        {
            // An instance of this class is returned as is, not copied, so later changes through
            // either reference are shared. Any other implementation is copied field by field
            // without the FromElement checks. A null target makes the property reads below throw
            // NullReferenceException.
            RoutingCatalogTarget own = target as RoutingCatalogTarget;
            if (own == null)
            {
                own = new RoutingCatalogTarget();
                own.TargetId = target.TargetId;
                own.ExecutionEnvironment = target.ExecutionEnvironment;
                own.QualifiedTypeName = target.QualifiedTypeName;
                own.Assembly = target.Assembly;
                own.Location = target.Location;
                own.URI = target.URI;
                own.HasReturnParams = target.HasReturnParams;
                own.XPathExpression = target.XPathExpression;
                own.CacheTarget = target.CacheTarget;
                own.FactoryId = target.FactoryId;
            }
            return own;
        }

        private static string Read(XmlElement element, string name, string defaultValue)
        {
            // HasAttribute separates a missing attribute from an empty one, which GetAttribute
            // alone cannot do because it returns an empty string for both.
            return element.HasAttribute(name) ? element.GetAttribute(name) : defaultValue;
        }

        private static void Check(bool condition, string message)
        {
            if (!condition)
            {
                throw new RoutingCatalogParseException(message);
            }
        }

        private static void Append(StringBuilder xml, string name, string value)
        {
            if (value != null)
            {
                xml.AppendFormat(" {0}=\"{1}\"", name, XmlStringEscape.Escape(value));
            }
        }
    }

    /// <summary>
    /// The targets of one catalog message, keyed by TargetId.
    /// </summary>
    [ComVisible(false)]
    internal sealed class RoutingCatalogTargets : IRoutingCatalogTargets
    {
        private readonly ArrayList _targets = new ArrayList();

        public IEnumerator GetEnumerator()
        {
            lock (_targets)
            {
                // A foreach over this collection walks a clone taken under the lock, so it sees a
                // fixed snapshot and does not fail when another thread or the loop body adds or
                // removes targets.
                return ((ArrayList)_targets.Clone()).GetEnumerator();
            }
        }

        public int Count
        {
            get { return _targets.Count; }
        }

        public void Add(IRoutingCatalogTarget routingCatTarget)
        {
            lock (_targets)
            {
                // No TargetId check is made, so two targets with the same id can both be held;
                // Find and Remove then act only on the first in insertion order.
                _targets.Add(routingCatTarget);
            }
        }

        public void Remove(string targId)
        {
            lock (_targets)
            {
                // Find takes the same lock again. Monitor locks are re-entrant, so this does not
                // block, and lookup and removal happen as one step.
                IRoutingCatalogTarget target = Find(targId);
                if (target != null)
                {
                    _targets.Remove(target);
                }
            }
        }

        public IRoutingCatalogTarget Item(int index)
        {
            return (IRoutingCatalogTarget)_targets[index];
        }

        public IRoutingCatalogTarget Find(string targId)
        {
            lock (_targets)
            {
                foreach (IRoutingCatalogTarget target in _targets)
                {
                    if (target.TargetId == targId)
                    {
                        return target;
                    }
                }
            }
            return null;
        }

        public string Xml
        {
            get
            {
                StringBuilder xml = new StringBuilder("<Targets>");
                // Iterating this rather than _targets goes through GetEnumerator, so the XML is
                // built from a snapshot; with no targets the result is an empty Targets element.
                foreach (IRoutingCatalogTarget target in this)
                {
                    xml.Append(target.Xml);
                }
                return xml.Append("</Targets>").ToString();
            }
        }
    }

    /// <summary>
    /// A routing catalog message: &lt;Message MessageId=".."&gt;&lt;Targets&gt;..&lt;/Targets&gt;&lt;/Message&gt;.
    /// </summary>
    [ComVisible(false)]
    public class RoutingCatalogMessage : IRoutingCatalogMessage
    {
        private string _messageId = string.Empty;
        private IRoutingCatalogTargets _targets = new RoutingCatalogTargets();

        public RoutingCatalogMessage()
        {
        }

        public string MessageId
        {
            get { return _messageId; }
            set { _messageId = value; }
        }

        public IRoutingCatalogTargets RoutingCatalogTargets
        {
            get { return _targets; }
            set { _targets = value; }
        }

        public string Xml
        {
            get
            {
                // Only MessageId is escaped here, because each target's own Xml already escapes
                // its attribute values.
                return string.Format("<Message MessageId=\"{0}\">{1}</Message>", XmlStringEscape.Escape(_messageId), _targets.Xml);
            }
        }

        internal static RoutingCatalogMessage FromElement(XmlElement element)
        {
            RoutingCatalogMessage message = new RoutingCatalogMessage();
            // GetAttribute returns an empty string when MessageId is missing, so such a message is
            // kept with an empty id rather than rejected.
            message.MessageId = element.GetAttribute("MessageId");
            // .//Target finds Target elements at any depth below this Message, not only inside a
            // Targets child. An exception from one bad target ends the whole parse.
            foreach (XmlElement target in element.SelectNodes(".//Target"))
            {
                message.RoutingCatalogTargets.Add(RoutingCatalogTarget.FromElement(target));
            }
            return message;
        }
    }

    /// <summary>
    /// The messages of a routing catalog, keyed by MessageId; made from catalog XML holding
    /// &lt;Message&gt; elements at any depth.
    /// </summary>
    [ComVisible(false)]
    public class RoutingCatalogMessages : IRoutingCatalogMessages
    {
        private readonly ArrayList _messages = new ArrayList();

        public RoutingCatalogMessages()
        {
        }

        public RoutingCatalogMessages(string xml)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, the document loads without fetching external DTDs or entities.
            doc.XmlResolver = null;
            try
            {
                doc.LoadXml(xml);
            }
            catch (XmlException e)
            {
                // Malformed XML is rethrown as RoutingCatalogParseException with the XmlException
                // as the inner exception, so callers catch one type for both syntax errors and
                // content errors.
                throw new RoutingCatalogParseException(e.Message, e);
            }
            // //Message selects Message elements anywhere in the document, in document order,
            // whatever the root is named. Input with none gives an empty collection.
            foreach (XmlElement message in doc.SelectNodes("//Message"))
            {
                Add(RoutingCatalogMessage.FromElement(message));
            }
        }

        public IEnumerator GetEnumerator()
        {
            lock (_messages)
            {
                return ((ArrayList)_messages.Clone()).GetEnumerator();
            }
        }

        public int Count
        {
            get { return _messages.Count; }
        }

        public void Add(IRoutingCatalogMessage catMsg)
        {
            lock (_messages)
            {
                // Duplicate MessageIds are not rejected; Find and Remove act on the first one
                // added.
                _messages.Add(catMsg);
            }
        }

        public void Remove(string messageId)
        {
            lock (_messages)
            {
                IRoutingCatalogMessage message = Find(messageId);
                if (message != null)
                {
                    _messages.Remove(message);
                }
            }
        }

        public IRoutingCatalogMessage Item(int index)
        {
            return (IRoutingCatalogMessage)_messages[index];
        }

        public IRoutingCatalogMessage Find(string msgId)
        {
            lock (_messages)
            {
                foreach (IRoutingCatalogMessage message in _messages)
                {
                    if (message.MessageId == msgId)
                    {
                        return message;
                    }
                }
            }
            return null;
        }

        public string Xml
        {
            get
            {
                StringBuilder xml = new StringBuilder("<Messages>");
                foreach (IRoutingCatalogMessage message in this)
                {
                    xml.Append(message.Xml);
                }
                return xml.Append("</Messages>").ToString();
            }
        }
    }
}
