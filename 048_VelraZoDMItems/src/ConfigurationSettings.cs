using System;
using System.Xml;
using System.Xml.XPath;
using System.Globalization;
using Sage.Diagnostics;
using VelraZo.DMCommon;
using VelraZo.DMInterfaces;
using VelraZo.DMSecurityManager;

namespace VelraZo.DMItems
{
	/// <summary>
	/// Settings start in setup mode, both actual and intended, until a document or caller says
	/// otherwise.
	/// </summary>
	public class ConfigurationSettings : IXmlDocumentPersist
	{
		private const string _settingsNodeQuery		= "//Settings";
		
		private const string _setupModeAttr			= "SetupMode";
		private const string _panelAttr				= "PanelID";
		private const string _timestampAttr			= "LastSettingsSaveTime";
		private const string _dvConfigured			= "DocuVaultConfigured";

		private bool _settingsCanceled;
		private int _currentPanel;
		private long _timestamp;
		private bool _isDVConfigured;
		private bool _isSageSecurityUpgraded;
		private bool _isSetupMode = true;
		private bool _isIntendedSetupMode = true;

		public ConfigurationSettings()
		{
		}

		/// <summary>
		/// This property indicates if the Document Management Configuration Application is in Setup Mode.
		/// Setup mode allows the configurator to change panel settings. If this value is true, it is
		/// an indication that the user has run the configurator with the /setup switch 
		/// (as in "ConfigDMSecurity.exe /setup") without being in a connected document management server.
		/// When running in setup mode the configurator is able to change DM permissions associated
		/// with document types even if the target document type has not been configured to be 
		/// managed by document management. This feature is particularly useful for customers
		/// that already have some kind of security system in place but also need MINOVIO Document
		/// Management Security Manager to work correctly. Document types in setup mode can have
		/// DM permissions but not be document managed. In order to achieve that result,
		/// the customer should be able to configure the document types (because they have standard
		/// RecMan permissions) but should not be able to create tables (or field definitions) via
		/// the Database Administration tool, nor should the tables be marked as document managed.
		/// </summary>
		public bool SetupMode
		{
			get	{ return _isSetupMode; }
			set	{ _isSetupMode = value; }
		}
		/// <summary>
		/// This property logically belongs in the DmApplication class but it was not put there
		/// to avoid introducing yet another cross reference between VelraZo.DMItems and VelraZo.DMApplication.
		/// This property is used to track if the user actually specified the /setup command line switch
		/// in order to launch the configurator with the intention of being in setup mode. If this switch
		/// is used, this property should be set to true so that the setting won't be overriden by
		/// DocManageDB.IsDocuvaultConfigured() failing. This is necessary to handle the types of setups
		/// where a pre-2008 Recman is being used and DocuVault is not present, but after the config app
		/// runs for the first time and is in setup mode, it can't be all nice and configured.
		/// If this property is true and for some reason the DocManageDB.IsDocuvaultConfigured() throws, 
		/// we will assume that it has failed because of a networking issue or something. DM Server vs
		/// DocuVault Server issues.
		/// </summary>
		public bool IntendedSetupMode
		{
			get	{ return _isIntendedSetupMode; }
			set	{ _isIntendedSetupMode = value; }
		}
		/// <summary>
		/// This property indicates if DocuVault has been configured in the database.
		/// The property is populated when the settings are loaded from an XML Data Exchange document.
		/// </summary>
		public bool IsDocuvaultConfigured
		{
			get	{ return _isDVConfigured; }
		}
		/// <summary>
		/// This property indicates the ID of the Sage::ERP ID of the Panel that is being displayed.
		/// Panel 1 is the wizard-like set of panels that walk a user through configuring DM.
		/// Panel 2 is the Operators panel that allows the configurators to change permissions
		/// for each Operators Group on each document type in the Document Types it is managing.
		/// Panel 3 is the PowerQuery viewer used to test the configured settings.
		/// </summary>
		public int CurrentPanel
		{
			get	{ return _currentPanel; }
			set	{ _currentPanel = value; }
		}

		/// <summary>
		/// This value indicates the last time the settings were saved. It is used 
		/// for the lack of more sophisticated means of determining in an XML Data Exchange
		/// document was edited since the tool started up.
		/// </summary>
		public long LastSettingsSaveTime
		{
			get { return _timestamp; }
			set { _timestamp = value; }
		}
        /// <summary>
        /// True if the user has already upgraded his/her Sage Security tables.
        /// </summary>
        public bool SageSecurityUpgraded
        {
            get { return _isSageSecurityUpgraded; }
            set { _isSageSecurityUpgraded = value; }
        }
        /// <summary>
        /// Did user cancel when upgrading Sage Security tables?
        /// </summary>
        public bool SettingsCanceled
        {
            get { return _settingsCanceled; }
            set { _settingsCanceled = value; }
        }
		/// <summary>
		/// This method loads all the settings from an XML document that contains the value in the
		/// following XPath expression "//Settings". 
		/// </summary>
		/// <param name="xDoc">An IXPathNavigable instance representing an XML Data Exchange document.</param>
		public void LoadFrom(IXPathNavigable xDoc)
		{
			ArgumentValidator.ValidateNonNullReference(xDoc, "xDoc", "ConfigurationSettings.LoadFrom");

			XPathNavigator settingsNav;
			settingsNav = xDoc.CreateNavigator().SelectSingleNode(_settingsNodeQuery);

			// When no Settings element exists, nothing is changed and every property keeps its
			// current value, including the true defaults for setup mode.
			if (settingsNav != null)
			{
				string setup			= settingsNav.GetAttribute(_setupModeAttr, "");
				string curPanel			= settingsNav.GetAttribute(_panelAttr, "");
				string settingsSaveTime = settingsNav.GetAttribute(_timestampAttr, "");
				string isDvConfigured	= settingsNav.GetAttribute(_dvConfigured, "");
                string isSageSecurityUpgraded = settingsNav.GetAttribute("SageSecurityUpgraded", "");

				// A missing attribute comes back from GetAttribute as an empty string, which
				// Convert.ToBoolean and Convert.ToInt32 reject with FormatException, so every
				// attribute read here must be present in the Settings element.
				SetupMode = IntendedSetupMode	= Convert.ToBoolean(setup, System.Globalization.CultureInfo.InvariantCulture);
				CurrentPanel				= Convert.ToInt32(curPanel, System.Globalization.CultureInfo.InvariantCulture);
				LastSettingsSaveTime		= Convert.ToInt64(settingsSaveTime, System.Globalization.CultureInfo.InvariantCulture);
				// IsDocuvaultConfigured has no setter, so loading from a document is the only way
				// this flag changes.
				_isDVConfigured				= Convert.ToBoolean(isDvConfigured, System.Globalization.CultureInfo.InvariantCulture);
                _isSageSecurityUpgraded     = Convert.ToBoolean(isSageSecurityUpgraded, System.Globalization.CultureInfo.InvariantCulture);
			}
		}

        /// <summary>
        /// This method saves the required attribute values of the configuration settings
        /// to an XML document.
        /// </summary>
        /// <param name="navDoc">An IXPathNavigable instance representing an XML Data Exchange document.</param>
        public void SaveTo(IXPathNavigable navDoc)
        {
            ArgumentValidator.ValidateNonNullReference(navDoc, "navDoc", "ConfigurationSettings.SaveTo");

            // The save needs an XmlDocument to edit attributes in place; other IXPathNavigable
            // sources do not give that through this cast.
            XmlDocument xdoc = navDoc as XmlDocument;
            XmlNodeList nodeSettings = xdoc.GetElementsByTagName("Settings");
            XmlNode node = nodeSettings.Item(0);

            // Make sure we got _only_ one node
            if ((null == node) || (nodeSettings.Count != 1))
            {
                throw new XmlException(Resources.msgMissingOrMultDmSettingsElems + "Settings");
            }

            // Save setup mode and current panel
            node.Attributes[_setupModeAttr].Value = Convert.ToString(IntendedSetupMode, CultureInfo.InvariantCulture);
            // Only setup mode, panel and upgrade state are written; the save time and DocuVault
            // flag are left as they are in the document.
            node.Attributes[_panelAttr].Value = _currentPanel.ToString(CultureInfo.InvariantCulture);
            // Each attribute written here must already exist on the element, because indexing
            // Attributes by a missing name gives null and the assignment then throws.
            node.Attributes["SageSecurityUpgraded"].Value = _isSageSecurityUpgraded.ToString();
        }
		/// <summary>
		/// This method is used to locate a fragment of an XML document (which may actually be an 
		/// hierarchical database if the IXPathNavigable were an ADO.NET DataSet, e.g.)
		/// that relate to the configuration settings themselves.
		/// </summary>
		/// <param name="xDoc">An XML document that contains the configuration settings nodes.</param>
		/// <returns>The configuration settings node(s).</returns>
		public IXPathNavigable GetFragment(IXPathNavigable xDoc)
		{
			ArgumentValidator.ValidateNonNullReference(xDoc, "xDoc", "ConfigurationSettings.GetFragment");

			XPathNavigator xNav = xDoc.CreateNavigator();
			// Returns null when the document has no Settings element.
			return xNav.SelectSingleNode(_settingsNodeQuery);
		}
	}
}
