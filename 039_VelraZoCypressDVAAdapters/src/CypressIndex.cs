using System;
using System.Globalization;
using System.Xml;
using System.Xml.XPath;
using Sage.Xml;
using Sage.Diagnostics;
using VelraZo.DMCommon;

namespace VelraZo.CypressDVAAdapters
{
	/// <summary>
	/// An index definition that turns into an index element and is read back from one. Child
	/// elements left at their defaults are left out of the XML.
	/// </summary>
	public class CypressIndex
	{
		#region members

		/// <summary>
		/// Name of the element that will contain the index type
		/// used when building XML out of a CypressIndex object.
		/// </summary>
		private const string _elemNameIndexType = "inx_type";

		/// <summary>
		/// Name of the element that will contain the template
		/// used when building XML out of a CypressIndex object.
		/// </summary>
		private const string _elemNameTemplate = "template";

		/// <summary>
		/// Name of the element that will contain the length
		/// used when building XML out of a CypressIndex object.
		/// </summary>
		private const string _elemNameLength = "length";

		/// <summary>
		/// Name of the element that will contain the description
		/// used when building XML out of a CypressIndex object.
		/// </summary>
		private const string _elemNameDesc = "description";

        /// <summary>
        /// Name of the element that will contain the folder mask
        /// used when building XML out of a CypressIndex object.
        /// </summary>
	    private const string _elemNameFolderMask = "folder_mask";

		/// <summary>
		/// XPath that points to the index element when using an 
		/// XPathNavigator to extract index information from XML.
		/// </summary>
		private const string _xpathIndex = "//index";

		/// <summary>
		/// XPath that points to the index type element when using an 
		/// XPathNavigator to extract index information from XML.
		/// </summary>
		private const string _xpathIndexType = "//index/inx_type";

		/// <summary>
		/// XPath that points to the index template element when using an 
		/// XPathNavigator to extract index information from XML.
		/// </summary>
		private const string _xpathIndexTemplate = "//index/template";

		/// <summary>
		/// XPath that points to the index length element when using an 
		/// XPathNavigator to extract index information from XML.
		/// </summary>
		private const string _xpathIndexLength = "//index/length";

        /// <summary>
        /// XPath that points to the index folder mask element when using an 
        /// XPathNavigator to extract index information from XML.
        /// </summary>
	    private const string _xpathIndexFolderMask = "//index/folder_mask";

		/// <summary>
		/// XPath that points to the index description element when using an 
		/// XPathNavigator to extract index information from XML.
		/// </summary>
		private const string _xpathIndexDesc = "//index/description";

		/// <summary>
		/// XPath that points to the index security element when using an 
		/// XPathNavigator to extract index information from XML.
		/// </summary>
		private const string _xpathIndexSecurity = "//index/security";

		/// <summary>
		/// The minimum allowed length of an index.
		/// </summary>
		private const int _minLength = 1;

		/// <summary>
		/// The maximum allowed length of an index.
		/// </summary>
		private const int _maxLength = 239;

		/// <summary>
		/// The length used for built-in indexes.
		/// </summary>
		private const int _builtInLength = 239;

		/// <summary>
		/// The maximum allowed length of a description.
		/// </summary>
		private const int _maxDescriptionLength = 199;
		
		/// <summary>
		/// The name of the index.
		/// </summary>
		private string _name;

		/// <summary>
		/// The type of the index.
		/// </summary>
		private DVIndexType _type;

		/// <summary>
		/// The template of the index (only valid for user-defined, is null for built-in).
		/// </summary>
		private string _template;

		/// <summary>
		/// The description of the index.
		/// </summary>
		private string _desc;

		/// <summary>
		/// The max string length of the index.
		/// </summary>
		private int _length = -1;

		/// <summary>
		/// The NFM for the index.
		/// </summary>
		private CypressFolderMask _folderMask = new CypressFolderMask();

		/// <summary>
		/// The security for the index.
		/// </summary>
		private CypressSecurity _security = new CypressSecurity();

		#endregion members

		#region constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CypressIndex"/> class.
		/// </summary>
		public CypressIndex()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CypressIndex"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="type">The type.</param>
		/// <param name="desc">The desc.</param>
		/// <param name="length">The length.</param>
		public CypressIndex(string name, DVIndexType type, string desc, int length)
		{
			this.Name = name;
			this.Type = type;
			this.Description = desc;
			// Only user-defined indexes keep the length passed in. Built-in types always get 239,
			// and the Length setter still rejects anything outside 1 to 239.
			this.Length = _type == DVIndexType.UserDefinedFields ? length : _builtInLength;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CypressIndex"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="type">The type.</param>
		/// <param name="desc">The desc.</param>
		public CypressIndex(string name, DVIndexType type, string desc)
		{
			this.Name = name;
			this.Type = type;
			this.Description = desc;
			// With no length given, a user-defined index gets the largest allowed length, 239.
			this.Length = _type == DVIndexType.UserDefinedFields ? _maxLength : _builtInLength;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CypressIndex"/> class.
		/// </summary>
		/// <param name="xml">The XML.</param>
		public CypressIndex(string xml)
		{
			FromXml(xml);
		}

		#endregion constructors
		
		#region properties
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name {
			get { return _name; }
			set {
                // Validation runs before the assignment, so a name that fails it leaves the old
                // name in place.
                CypressIndexCommon.ValidateIndexName(value);
				_name = value; }
		}

		/// <summary>
		/// Gets or sets the type.
		/// </summary>
		/// <value>The type.</value>
		public DVIndexType Type {
			get { return _type; }
			set {
				_type = value;
				 // The template follows the type and cannot be set any other way. Set Type before
				 // reading Template.
				 _template = _type == DVIndexType.UserDefinedFields ? "<none>" : "<Built-in>";
			}
		}

		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		/// <value>The description.</value>
		public string Description {
			get { return _desc; }
			set {
				ArgumentValidator.ValidateNonNullReference(value, "value", "CypressIndex.set_Description");
                // A description may be empty but not longer than 199 characters.
                ArgumentValidator.ValidateMaxStringLength(value, "value", "CypressIndex.set_Description", _maxDescriptionLength);
				_desc = value;
			}
		}
        /// <summary>
        /// Gets or sets the length.
        /// </summary>
        /// <value>The length.</value>
		public int Length {
			get { return _length; }
			set {
				ArgumentValidator.ValidateIntegerRange(value, "value", "CypressIndex.set_Length", _minLength, _maxLength);
				_length = value;
			}
		}

		/// <summary>
		/// This is a get only property since the template should never be set by the caller (it depends on the Type of the index.
		/// </summary>
		public string Template {
			get { return _template; }
		}
		
		/// <summary>
		/// Gets or sets the Cypress folder mask.
		/// </summary>
		/// <value>The Cypress folder mask.</value>
		public CypressFolderMask CypressFolderMask {
			get { return _folderMask; }
			set { _folderMask = value; }
		}

		/// <summary>
		/// Gets or sets the security.
		/// </summary>
		/// <value>The security.</value>
		public CypressSecurity Security {
			get {return _security;}
			set {_security = value;}
		} 
		#endregion properties

		#region methods

		/// <summary>
		/// Returns an XML string of the index object.
		/// </summary>
		/// <returns></returns>
		public string ToXml()
		{
			// set type, template, length, desc if they're not the default values
			string indexType =
				_type != DVIndexType.IndexingSoftware
					? string.Format(CultureInfo.InvariantCulture, "<{0}>{1}</{0}>", _elemNameIndexType,
									CypressIndexCommon.GetIndexTypeStringForEnum(_type))
					: "";

			// Set Type at least once before calling ToXml, so that the template element is
			// written.
			string template =
				!string.IsNullOrEmpty(_template)
					? string.Format(CultureInfo.InvariantCulture, "<{0}>{1}</{0}>", _elemNameTemplate, XmlStringEscape.Escape(_template))
					: "";

			// -1 means no length has been set yet. The element is then left out and FromXml leaves
			// the field at -1.
			string length =
				_length != -1
					? string.Format(CultureInfo.InvariantCulture, "<{0}>{1}</{0}>", _elemNameLength, _length.ToString(CultureInfo.InvariantCulture))
					: "";

			string desc =
				!string.IsNullOrEmpty(_desc)
				? string.Format(CultureInfo.InvariantCulture, "<{0}>{1}</{0}>", _elemNameDesc, XmlStringEscape.Escape(_desc))
				: "";

			// Child order is type, template, length, folder mask, description, security. FromXml
			// finds each one by XPath, so it does not depend on this order.
			return string.Format
				(CultureInfo.InvariantCulture,
				 "<{0} {1}=\"{2}\" >{3}{4}{5}{6}{7}{8}</{0}>",
				 "index", "obj_name", XmlStringEscape.Escape(_name), indexType, template, length,
				 _folderMask.ToXml(),desc, _security.ToXml());
		}

		/// <summary>
		/// Establishes the values for an index object from XML produced
		/// by the ToXml() method which produces a serialized index object.
		/// </summary>
		/// <param name="xml"></param>
		public void FromXml(string xml)
		{
			ArgumentValidator.ValidateNonEmptyString(xml, "xml", "CypressIndex.FromXml");

			XmlTextReader xmlTextReader = new XmlTextReader(xml, XmlNodeType.Element, null);
			xmlTextReader.XmlResolver = null;
			xmlTextReader.Read();

			XPathDocument xpathDoc = new XPathDocument(xmlTextReader);
			XPathNavigator xpathNavigator = xpathDoc.CreateNavigator();

			XPathNavigator indexNav = xpathNavigator.SelectSingleNode(_xpathIndex);
			// The name goes straight to the field and does not pass the setter's validation.
			// Description and length read below also skip their setters' checks.
			this._name = XmlStringEscape.UnEscape(indexNav.GetAttribute("obj_name", ""));

			XPathNavigator typeNav = xpathNavigator.SelectSingleNode(_xpathIndexType);
			// When the type element is absent, the type keeps its present value. A new object
			// keeps the enum default, and IndexingSoftware is also the type that ToXml leaves out.
			if (typeNav != null)
			{
				// Writing the field directly leaves the template alone, so an explicit template
				// element read next is not overwritten.
				_type = CypressIndexCommon.GetEnumForIndexTypeString(typeNav.InnerXml);
			}

			XPathNavigator templateNav = xpathNavigator.SelectSingleNode(_xpathIndexTemplate);
			if (templateNav != null)
			{
				_template = XmlStringEscape.UnEscape(templateNav.InnerXml);
			}

			XPathNavigator lengthNav = xpathNavigator.SelectSingleNode(_xpathIndexLength);
			if (lengthNav != null)
			{
				// Convert.ToInt32 throws on text that is not a number. The value is not range
				// checked here.
				_length = Convert.ToInt32(lengthNav.InnerXml, CultureInfo.InvariantCulture);
			}

			XPathNavigator nfmNav = xpathNavigator.SelectSingleNode(_xpathIndexFolderMask);
			if (nfmNav != null) {
				_folderMask.FromXml(nfmNav.OuterXml);
			}

			XPathNavigator descNav = xpathNavigator.SelectSingleNode(_xpathIndexDesc);
			if (descNav != null) {
				_desc = XmlStringEscape.UnEscape(descNav.InnerXml);
			}
		 
			XPathNavigator securityNav = xpathNavigator.SelectSingleNode(_xpathIndexSecurity);
			if (securityNav != null) {
				_security.FromXml(securityNav.OuterXml);
			}

			xmlTextReader.Close();

		}

		#endregion methods
	}
}
