/*
 * Loads and saves the EmailSetup element of a settings document through one shared EmailSettings
 * instance. LoadFrom copies the element's attributes into that instance, decrypting the password.
 * SaveTo writes the instance back into an XmlDocument, encrypting the password. The values written
 * are whatever was loaded or later set through the EmailSettings property.
 */
using System.Xml;
using System.Xml.XPath;
using Sage.Xml;
using Sage.Diagnostics;
using VelraZo.DMItems;
using VelraZo.DMInterfaces;
using VelraZo.DMCommon;

namespace VelraZo.DMItemLists
{
	/// <summary>
	/// Persistence class for EmailSettings item.
	/// </summary>
	public class EmailSettingsPersist : IXmlDocumentPersist
	{
		#region Private constants...
		/// <summary>
		/// The descendant query matches an EmailSetup element at any depth, not only under the
		/// root.
		/// </summary>
		private const string EMAILSETUP_QUERY = "//EmailSetup";
		private const string EMAILSETUP_ELEMENT = "EmailSetup";

		private const string SERVER_ATTRIBUTE = "Server";
		private const string PORT_ATTRIBUTE = "Port";
		private const string SENDEREMAIL_ATTRIBUTE = "SenderEmail";
		private const string SMTPSERVER_ATTRIBUTE = "SMTPServer";
		private const string SMTPACCOUNTNAME_ATTRIBUTE = "SMTPAccountName";
		private const string SMTPACCOUNTPASSWORD_ATTRIBUTE = "SMTPAccountPassword";
		#endregion

		#region Private data members...
		EmailSettings _emailSettings;
		#endregion

		#region Public properties...
		public EmailSettingsPersist()
		{
			_emailSettings = new EmailSettings();
		}

		public EmailSettings EmailSettings
		{
			get { return _emailSettings; }
		}

		#endregion

		#region IXmlPersist methods...

		public void LoadFrom(IXPathNavigable xDoc)
		{
			ArgumentValidator.ValidateNonNullReference(xDoc, "xDoc", "EmailSettingsPersist.LoadFrom");

			XPathNavigator nav = xDoc.CreateNavigator();

			XPathNodeIterator iter = nav.Select(EMAILSETUP_QUERY);

			// Only the first match is read; with no match the settings keep their earlier values.
			if (iter.MoveNext())
			{
				_emailSettings.Server = XPathHelper.GetRequiredAttribute(iter, SERVER_ATTRIBUTE);
				// Non-numeric text makes XmlConvert throw, so a port of "25" loads as 25 but an
				// empty one fails.
				_emailSettings.Port = XmlConvert.ToInt32(XPathHelper.GetRequiredAttribute(iter, PORT_ATTRIBUTE));
				_emailSettings.SenderEmail = XPathHelper.GetRequiredAttribute(iter, SENDEREMAIL_ATTRIBUTE);
				_emailSettings.SMTPServer = XPathHelper.GetRequiredAttribute(iter, SMTPSERVER_ATTRIBUTE);
				_emailSettings.SMTPAccountName = XPathHelper.GetRequiredAttribute(iter, SMTPACCOUNTNAME_ATTRIBUTE);
				string encPassword = XPathHelper.GetRequiredAttribute(iter, SMTPACCOUNTPASSWORD_ATTRIBUTE);
				// A null or empty password is stored as is; only non-empty text goes to Crypto for
				// decryption.
				_emailSettings.SMTPAccountPassword = string.IsNullOrEmpty(encPassword) ? encPassword : Crypto.GetDecryptedString(encPassword);
			}
		}

		public void SaveTo(IXPathNavigable navDoc)
		{
			ArgumentValidator.ValidateNonNullReference(navDoc, "navDoc", "EmailSettingsPersist.SaveTo");

			// The target must be an XmlDocument, since the as cast gives null for any other
			// navigable.
			XmlDocument doc = navDoc as XmlDocument;
			XmlNodeList nodes = doc.GetElementsByTagName(EMAILSETUP_ELEMENT);
			XmlNode xmlOutputNode = nodes.Item(0);

			// Zero or several EmailSetup elements both throw, so a save never has to choose
			// between duplicates.
			if (xmlOutputNode == null || nodes.Count > 1)
			{
				string msg = string.Format(Resources.msgMissingOrMultipleConfigElements, EMAILSETUP_ELEMENT);
				throw new XmlException(msg);
			}

			// Each attribute must already exist on the element; the code only overwrites values
			// and never adds attributes.
			xmlOutputNode.Attributes[SERVER_ATTRIBUTE].Value = _emailSettings.Server;
			xmlOutputNode.Attributes[PORT_ATTRIBUTE].Value = XmlConvert.ToString(_emailSettings.Port);
			xmlOutputNode.Attributes[SENDEREMAIL_ATTRIBUTE].Value = _emailSettings.SenderEmail;
			xmlOutputNode.Attributes[SMTPSERVER_ATTRIBUTE].Value = _emailSettings.SMTPServer;
			xmlOutputNode.Attributes[SMTPACCOUNTNAME_ATTRIBUTE].Value = _emailSettings.SMTPAccountName;
			xmlOutputNode.Attributes[SMTPACCOUNTPASSWORD_ATTRIBUTE].Value = string.IsNullOrEmpty(_emailSettings.SMTPAccountPassword) ? _emailSettings.SMTPAccountPassword : Crypto.GetEncryptedString(_emailSettings.SMTPAccountPassword);
		}

		/// <summary>
		/// Returns the first EmailSetup node, or null when the document has none.
		/// </summary>
		public IXPathNavigable GetFragment(IXPathNavigable xDoc)
		{
			XPathNavigator nav = xDoc.CreateNavigator();

			return nav.SelectSingleNode(EMAILSETUP_QUERY);
		}
		#endregion
	}
}
