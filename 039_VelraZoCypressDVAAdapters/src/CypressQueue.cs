using System;
using System.Xml;
using System.Xml.XPath;
using System.Globalization;
using Sage.Diagnostics;
using Sage.Xml;

namespace VelraZo.CypressDVAAdapters
{
	/// <summary>
	/// Contains the info necessary to create a Cypress queue type object
	/// during the translation of a Content Expiration rule.
	/// </summary>
	public class CypressQueue
	{
		#region member variables
		// static
		const int _maxNameLength = 32;

		const string _elemNameQueue             = "queue";
		const string _xpathQueue                = "//queue";
		const string _xpathQueueSecurity        = "//queue/security";
		const string _attrObjName               = "obj_name";

		// simple variables
		string _name;
		CypressSecurity _security = new CypressSecurity();
		#endregion


		/// <summary>ctor</summary>
		public CypressQueue()
		{
		}

		/// <summary>ctor that calls FromXml</summary>
		public CypressQueue(string xml)
		{
			FromXml(xml);
		}

		/// <summary>ctor</summary>
		public CypressQueue(
			string name,
			CypressSecurity security)
		{
			// validate and set member vars
			Name = name;
			Security = security;
		}

		#region public properties
		/// <summary>Name of the queue object as it exists in Cypress</summary>
		public string Name
		{
			get{return _name;}
			set
			{
				ValidateQueueName(value);
				_name = value;
			}
		}

		/// <summary>Cypress security to set when setting up the queue object</summary>
		public CypressSecurity Security
		{
			get{return _security;}
			set{_security = value;}
		}
		#endregion


		/// <summary>Throws exception if given queue name is invalid</summary>
		public static void ValidateQueueName(string name)
		{
			ArgumentValidator.ValidateNonEmptyString(
				name, "name", "CypressQueue.ValidateQueueName");

			ArgumentValidator.ValidateMaxStringLength(
				name, "name", "CypressQueue.ValidateQueueName", _maxNameLength);
		}


		/// <summary>Produces XML of this queue</summary>
		public string ToXml()
		{
			// The name is escaped because it sits in an attribute; the security XML is inserted as
			// child content.
			return string.Format(CultureInfo.InvariantCulture,
				@"<{0} {1}=""{2}"" >{3}</{0}>",
				_elemNameQueue,
				_attrObjName,
				XmlStringEscape.Escape(_name),
				_security.ToXml());
		}


		/// <summary>Loads this queue from the given XML</summary>
		public void FromXml(string xml)
		{
			ArgumentValidator.ValidateNonEmptyString(
				xml, "xml", "CypressQueue.FromXml");

			XmlTextReader reader = new XmlTextReader(xml, XmlNodeType.Element, null);
			// Stops the reader from resolving external resources named in the XML.
			reader.XmlResolver = null;
			reader.Read();

			XPathDocument doc = new XPathDocument(reader);
			XPathNavigator nav = doc.CreateNavigator();

			// get the queue node
			XPathNavigator navQueue = nav.SelectSingleNode(_xpathQueue);

			// set queue props
			_name         = XmlStringEscape.UnEscape(navQueue.GetAttribute(_attrObjName, ""));

			// get/set security
			XPathNavigator navSecurity = nav.SelectSingleNode(_xpathQueueSecurity);
			// The security element is optional; when absent, the current security object is kept.
			if (navSecurity != null)
			{
				_security.FromXml(navSecurity.OuterXml);
			}

			reader.Close();
		}


		/// <summary>include name in equals check</summary>
		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			CypressQueue d = obj as CypressQueue;
			if (d == null)
			{
				return false;
			}

			// Queues compare by name only, ordinal and case-sensitive; security is ignored.
			return (d.Name == Name);
		}


		/// <summary>static !=</summary>
		public static bool operator !=(CypressQueue q1, CypressQueue q2)
		{
			// Defined through == so the two operators always agree.
			return !(q1 == q2);
		}


		/// <summary>static ==</summary>
		public static bool operator ==(CypressQueue q1, CypressQueue q2)
		{
			// Object.Equals returns true for the same reference and false when only one side is
			// null, then calls the Equals override, so == never recurses into itself.
			return System.Object.Equals(q1, q2);
		}


		/// <summary>Hash code</summary>
		public override int GetHashCode()
		{
			// Name must be set first; the parameterless constructor leaves it null.
			return Name.GetHashCode();
		}
	}
}
