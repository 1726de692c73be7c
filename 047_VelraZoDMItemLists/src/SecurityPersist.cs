using System.Xml;
using System.Xml.XPath;
using Sage.Xml;
using Sage.Diagnostics;
using VelraZo.DMInterfaces;
using VelraZo.DMCommon;
using VelraZo.DMData;
using VelraZo.DMServiceManager;
using VelraZo.DMItems;

namespace VelraZo.DMItemLists
{
	/// <summary>
	/// Security persistence class
	/// </summary>
	public class SecurityPersist : ListPersist
	{
		#region Private constants
		private const string _xpathSecurableObjects = "//SecurableObjects";
		private const string _elemNameSecurableObjects = "SecurableObjects";
		#endregion

		#region Private data members
		SecurableObjects _security;
		#endregion

		#region Constructors...
		/// <summary>
		/// Constructor for the security persistence class
		/// </summary>
		/// <param name="listBase">ListBase object reference</param>
		/// <param name="serviceManager">Service manager object reference</param>
		public SecurityPersist(ListBase listBase, ServiceManager serviceManager)
			: base(listBase, serviceManager)
		{
			_security = new SecurableObjects();
		}
		#endregion

		#region Public properties...
		/// <summary>
		/// Security persistence object
		/// </summary>
		public SecurableObjects Security
		{
			get { return _security; }
			set	{ _security = value; }
		}
		#endregion

		#region Overrides...
		/// <summary>
		/// Gets the security document navigator
		/// </summary>
		/// <param name="xDoc">Document navigation object reference</param>
		/// <returns>Security document navigation object reference</returns>
		public override IXPathNavigable GetFragment(IXPathNavigable xDoc)
		{
			XPathNavigator nav = xDoc.CreateNavigator();
			return nav.SelectSingleNode(_xpathSecurableObjects);
		}

		/// <summary>
		/// Loads the security data from server settings document
		/// </summary>
		/// <param name="xDoc">Document reference to be loaded</param>
		public override void LoadFrom(IXPathNavigable xDoc)
		{
			ArgumentValidator.ValidateNonNullReference(xDoc, "xDoc", "SecurityPersist.LoadFrom");

			XPathNavigator nav = xDoc.CreateNavigator();
			XPathNavigator navSecObjs = nav.SelectSingleNode(_xpathSecurableObjects);

			// If there is no SecurableObjects node, nothing is loaded and the current objects stay
			// in place.
			if (navSecObjs != null)
			{
				_security.FromXml(navSecObjs.OuterXml, this.LoadServiceTargets);
			}
		}

		/// <summary>
		/// Saves the current settings to the given document
		/// </summary>
		/// <param name="navDoc">Document  to be saved</param>
		public override void SaveTo(IXPathNavigable navDoc)
		{
			ArgumentValidator.ValidateNonNullReference(navDoc, "navDoc", "SecurityPersist.SaveTo");

			// The document must be an XmlDocument with a root element, because new nodes are
			// appended to DocumentElement.
			XmlDocument xmlDoc = navDoc as XmlDocument;
			XmlDocumentBuilder builder = new XmlDocumentBuilder(xmlDoc);
			XmlNode nodSecurableObjects = null;
			XmlNodeList nodList = xmlDoc.GetElementsByTagName(_elemNameSecurableObjects);

			if (nodList == null || nodList.Count == 0)
			{
				// When the section is missing it is created under the root so it can be filled in
				// below.
				nodSecurableObjects = builder.CreateElement(xmlDoc.DocumentElement, _elemNameSecurableObjects);
				xmlDoc.DocumentElement.AppendChild(nodSecurableObjects);
			}
			else
			{
				// If the document holds several SecurableObjects elements, only the first is
				// rewritten.
				nodSecurableObjects = nodList[0];
			}

			// The section's contents are replaced completely by the current security XML.
			nodSecurableObjects.InnerXml = _security.ToXml();
		}
		#endregion
	}
}
