using System.Globalization;
using System.Xml;
using System.Xml.XPath;
using Sage.Diagnostics;
using Sage.Xml;
using VelraZo.DMCommon;
using VelraZo.DMData;
using VelraZo.DMInterfaces;

namespace VelraZo.DMItemLists
{
	/// <summary>
	/// Loads the control specifications file and looks up control specifications by name.
	/// </summary>
	public class ControlSpecificationBuilder
	{
		IXmlFileSpec    _fileSpec = new XmlFileSpec("DefaultSettings", "ControlSpecifications.xml");
		XmlDocument	    _doc      = new XmlDocument();


		#region Constructors...
		public ControlSpecificationBuilder()
		{
			RemoteXmlFileReader reader = new RemoteXmlFileReader();
			IXmlFileInfo controlSpecFileInfo = reader.Read(_fileSpec);

			// The builder cannot be used without the control specifications file, so a missing
			// file stops construction.
			if (!controlSpecFileInfo.Exists)
			{
				throw new DMBaseException(Resources.msgCouldNotFindControlSpecFile);
			}
			//ControlSpecifications.xml found
			_doc.XmlResolver = null;
			_doc.LoadXml(controlSpecFileInfo.Xml);
		}

		#endregion
		
		#region Methods...

		/// <summary>
		/// Returns Xml control specification, specified by control name.
		/// WYSIWYG Application use this function for building control
		/// layout.
		/// </summary>
		public XmlNode GetControlSpecification(string controlName)
		{
			// The control name is placed inside single quotes in the query, so a name containing
			// an apostrophe breaks the XPath expression.
			string strXPath = string.Format(CultureInfo.InvariantCulture,
				"//ControlSpecification[@Name='{0}']", controlName);

			// Only the first matching specification is returned, or null when no specification has
			// that name.
			return _doc.SelectSingleNode(strXPath);
		}


		#endregion
	}
}
