/*
 * Holds a notification's address, its locale and language pair, a sender notification mode and a
 * set of sender conditions, and turns them into a notification element and back. ToXml leaves out
 * each optional child whose value is empty or None, but always writes the sender conditions.
 * FromXml overwrites only the fields whose child element is present, so absent elements keep
 * whatever the object held before. The two static methods map the mode to and from its element
 * text, and FromXml relies on the string-to-mode one.
 */
using System.Xml;
using System.Xml.XPath;
using Sage.Diagnostics;
using System.Globalization;
using Sage.Xml;

namespace VelraZo.CypressDVAAdapters {
	public class CypressNotification {
		#region members
		private const string _elemNameNotifyAddress = "notify_address";
		private const string _elemNameSenderNotification = "sender_notification";
		private const string _elemNameNotifyLang = "notify_language";
		private const string _attrNameLocale = "locale";
		private const string _attrNameLang = "language";
		private const string _elemNameNotification = "notification";
		private const string _xpathNotificationAddress = "//notification/notify_address";
		private const string _xpathNotificationLang = "//notification/notify_language";
		private const string _xpathNotificationSender = "//notification/sender_notification";
		private const string _xpathNotificationSenderCond = "//notification/sender_condition";
		private const string _senderConditionNone = "none";
		private const string _senderConditionAlways = "always";
		private const string _senderConditionDefault = "default";
		private const string _senderConditionNever = "never";
		private const string _senderConditionEmail = "email";
		/// <summary>
		/// These constants are public for callers; nothing in this class assigns them to Locale or
		/// Language.
		/// </summary>
		public const string EnglishLocale = "1033";
		public const string EnglishLanguage = "English (United States)";
		
		private string _notifyAddress;
		private SenderNotification _senderNotification;
		private string _locale;
		private string _language;
		/// <summary>
		/// Created up front so ToXml can call its ToXml without a null check and FromXml can fill
		/// it in place; setting SenderConditions to null makes ToXml throw.
		/// </summary>
		private CypressEmailSettingSenderCondition _senderConditions = new CypressEmailSettingSenderCondition();
		#endregion members

		#region constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="CypressNotification"/> class.
		/// </summary>
		public CypressNotification() {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CypressNotification"/> class.
		/// </summary>
		/// <param name="xml">The XML.</param>
		public CypressNotification(string xml) {
			FromXml(xml);
		}
		#endregion constructors

		#region properties
		public string NotifyAddress {
			get { return _notifyAddress; }
			set { _notifyAddress = value; }
		}

		public SenderNotification SenderNotification {
			get { return _senderNotification; }
			set { _senderNotification = value; }
		}

		public CypressEmailSettingSenderCondition SenderConditions {
			get { return _senderConditions; }
			// The assigned object is kept, not copied, so a later FromXml changes the caller's
			// instance.
			set { _senderConditions = value; }
		}
 
		public string Locale {
			get { return _locale; }
			set { _locale = value; }
		}

		public string Language {
			get { return _language; }
			set { _language = value; }
		}
		#endregion properties

		#region methods
		/// <summary>
		/// Converts the member variables of a CypressNotification object to their representative XML element.
		/// </summary>
		/// <returns></returns>
		public string ToXml() {
			string notifyAddress = "";
			if (!string.IsNullOrEmpty(_notifyAddress)) {
				notifyAddress = string.Format(CultureInfo.InvariantCulture, "<{0}>{1}</{0}>", _elemNameNotifyAddress, XmlStringEscape.Escape(_notifyAddress));
			}
			string notifyLang = "";
			// Both parts are needed: with locale "1033" and an empty language, the notify_language
			// element is left out entirely.
			if (!string.IsNullOrEmpty(_locale) && !string.IsNullOrEmpty(_language)) {
				notifyLang = string.Format(CultureInfo.InvariantCulture, "<{0} {1}=\"{2}\" {3}=\"{4}\" />", _elemNameNotifyLang, _attrNameLocale, _locale, _attrNameLang, _language);
			}
			string sender = "";
			// None is never written, so reading that XML back leaves the mode at whatever the
			// object already held.
			if(_senderNotification != SenderNotification.None) {
				sender = string.Format(CultureInfo.InvariantCulture, "<{0}>{1}</{0}>", _elemNameSenderNotification, GetSenderNotificationStringForEnum(_senderNotification));
			}
			// Children are written in a fixed order: address, language, mode, then conditions,
			// which are always present.
			return string.Format(CultureInfo.InvariantCulture, "<{0}>{1}{2}{3}{4}</{0}>", _elemNameNotification, notifyAddress, notifyLang, sender, _senderConditions.ToXml());
		}

		/// <summary>
		/// Sets the member variables of a CypressNotification object based on the supplied XML.
		/// </summary>
		/// <param name="xml"></param>
		public void FromXml(string xml) {
			ArgumentValidator.ValidateNonEmptyString(xml, "xml", "CypressNotification.FromXml");

			XmlTextReader xmlTextReader = new XmlTextReader(xml, XmlNodeType.Element, null);
			// Turning off the resolver stops the reader from fetching external entities or DTDs
			// that the fragment refers to.
			xmlTextReader.XmlResolver = null;
			// Moves the reader onto the fragment's first node before XPathDocument loads from it.
			xmlTextReader.Read();

			XPathDocument xpathDoc = new XPathDocument(xmlTextReader);
			XPathNavigator xpathNavigator = xpathDoc.CreateNavigator();

			// The paths start with //notification, so a notification element must appear somewhere
			// in the fragment; SelectSingleNode returns null when the child is absent.
			XPathNavigator notifyAddressNav = xpathNavigator.SelectSingleNode(_xpathNotificationAddress);
			if(notifyAddressNav != null) {
				// Value gives the element's text, with the escaping written by ToXml undone.
				this._notifyAddress = notifyAddressNav.Value;
			}

			XPathNavigator notifyLangNav = xpathNavigator.SelectSingleNode(_xpathNotificationLang);
			if(notifyLangNav != null) {
				// GetAttribute returns an empty string for a missing attribute, so a
				// notify_language element without a locale attribute sets Locale to empty, and
				// ToXml then drops the element.
				this._locale = notifyLangNav.GetAttribute(_attrNameLocale, "");
				this._language = notifyLangNav.GetAttribute(_attrNameLang, "");
			}

			XPathNavigator senderNotificationNav = xpathNavigator.SelectSingleNode(_xpathNotificationSender);
			if(senderNotificationNav != null) {
				this._senderNotification = GetSenderNotificationAsEnumForString(senderNotificationNav.Value);
			}

			XPathNavigator senderConditionNav = xpathNavigator.SelectSingleNode(_xpathNotificationSenderCond);
			if(senderConditionNav != null) {
				// The element's OuterXml is parsed again by
				// CypressEmailSettingSenderCondition.FromXml, which needs both the job_failed and
				// job_completed attributes to hold a value bool.Parse accepts, such as True.
				this._senderConditions.FromXml(senderConditionNav.OuterXml);
			}

			xmlTextReader.Close();
		}

		/// <summary>
		/// Gets the sender notification string for enum.
		/// </summary>
		/// <param name="senderNotification">The sender notification.</param>
		/// <returns></returns>
		public static string GetSenderNotificationStringForEnum(SenderNotification senderNotification) {
			switch (senderNotification) {
				case SenderNotification.None:
					return _senderConditionNone;
				case SenderNotification.Always:
					return _senderConditionAlways;
				case SenderNotification.Default:
					return _senderConditionDefault;
				case SenderNotification.Never:
					return _senderConditionNever;
				case SenderNotification.Email:
					return _senderConditionEmail;
				// Any value outside the five named members falls back to the none text.
				default:
					return _senderConditionNone;
			}
		}

		/// <summary>
		/// Gets the sender notification as enum for string.
		/// </summary>
		/// <param name="senderNotification">The sender notification.</param>
		/// <returns></returns>
		public static SenderNotification GetSenderNotificationAsEnumForString(string senderNotification) {
			// Matching is exact and case-sensitive, so "Always" or " always" yields None rather
			// than Always.
			switch(senderNotification) {
				case _senderConditionNone:
					return SenderNotification.None;
				case _senderConditionAlways:
					return SenderNotification.Always;
				case _senderConditionDefault:
					return SenderNotification.Default;
				case _senderConditionNever:
					return SenderNotification.Never;
				case _senderConditionEmail:
					return SenderNotification.Email;
				default:
					return SenderNotification.None;
			}
		}
		#endregion methods
	}
}
