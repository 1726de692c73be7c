using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using Sage.Diagnostics;
using System.Globalization;
using Sage.Xml;

namespace VelraZo.CypressDVAAdapters
{
	/// <summary>
	/// A list of addresses stored as email_address children of an email_list element.
	/// </summary>
	public class CypressEmailListCollection : List<string> {
		#region members
		private const string _elementNameEmailAddress = "email_address";
		private const string _elementNameEmailList = "email_list";
		private const string _xpathExprEmailAddress = "//email_list/email_address";
		#endregion members

		#region constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="CypressEmailListCollection"/> class.
		/// </summary>
		public CypressEmailListCollection() {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CypressEmailListCollection"/> class.
		/// </summary>
		/// <param name="xml">The XML.</param>
		public CypressEmailListCollection(string xml) {
			FromXml(xml);
		}
		#endregion constructors

		#region methods
		public string ToXml() {
			StringBuilder emailListElements = new StringBuilder();
			foreach (string emailAddress in this) {
				// Addresses are written escaped and read back as text values, so markup in an
				// address is kept as literal text.
				emailListElements.AppendFormat(CultureInfo.InvariantCulture, "<{0}>{1}</{0}>", _elementNameEmailAddress, XmlStringEscape.Escape(emailAddress));
			}
			return string.Format(CultureInfo.InvariantCulture, "<{0}>{1}</{0}>", _elementNameEmailList, emailListElements.ToString());
		}

		/// <summary>
		/// Appends to the present contents without clearing them first, so calling it twice repeats
		/// every address. An email_list with no children adds nothing.
		/// </summary>
		public void FromXml(string xml) {
			ArgumentValidator.ValidateNonEmptyString(xml, "xml", "CypressEmailListCollection.FromXml");

			XmlTextReader xmlTextReader = new XmlTextReader(xml, XmlNodeType.Element, null);
			xmlTextReader.XmlResolver = null;
			xmlTextReader.Read();

			XPathDocument xpathDoc = new XPathDocument(xmlTextReader);
			XPathNavigator xpathNavigator = xpathDoc.CreateNavigator();
			XPathNodeIterator emailAddressIterator = xpathNavigator.Select(_xpathExprEmailAddress);
			while (emailAddressIterator.MoveNext()) {
				this.Add(emailAddressIterator.Current.Value);
			}

			xmlTextReader.Close();
		}
		
		#endregion methods
	}
}
