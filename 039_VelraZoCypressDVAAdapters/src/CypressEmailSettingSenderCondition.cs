using System.Xml;
using System.Xml.XPath;
using Sage.Diagnostics;
using System.Globalization;

namespace VelraZo.CypressDVAAdapters
{
	/// <summary>
	/// Holds the two flags written as attributes of a single sender_condition element, for example
	/// &lt;sender_condition job_failed="True" job_completed="False"/&gt;.
	/// </summary>
	public class CypressEmailSettingSenderCondition {
		#region members
		private const string _elementNameSenderCondition = "sender_condition";
		private const string _attrNameJobFailed = "job_failed";
		private const string _attrNameJobCompleted = "job_completed";
		private const string _xpathSenderCondition = "//sender_condition";
		private bool _jobFailed;
		private bool _jobCompleted;
		#endregion members

		#region constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="CypressEmailSettingSenderCondition"/> class.
		/// </summary>
		public CypressEmailSettingSenderCondition() {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CypressEmailSettingSenderCondition"/> class.
		/// </summary>
		/// <param name="xml">The XML.</param>
		public CypressEmailSettingSenderCondition(string xml) {
			this.FromXml(xml);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CypressEmailSettingSenderCondition"/> class.
		/// </summary>
		/// <param name="jobFailed">if set to <c>true</c> [job failed].</param>
		/// <param name="jobCompleted">if set to <c>true</c> [job completed].</param>
		public CypressEmailSettingSenderCondition(bool jobFailed, bool jobCompleted) {
			_jobFailed = jobFailed;
			_jobCompleted = jobCompleted;
		} 
		#endregion constructors

		#region properties
		public bool JobFailed {
			get {return _jobFailed; }
			set { _jobFailed = value; }
		}

		public bool JobCompleted {
			get { return _jobCompleted; }
			set { _jobCompleted = value; }
		}
		#endregion properties

		#region methods
		/// <summary>
		/// Converts the member variables of a CypressEmailSettingSenderCondition object to their representative XML.
		/// </summary>
		/// <returns></returns>
		public string ToXml() {
			// bool.ToString gives "True" or "False", and bool.Parse in FromXml accepts those back,
			// so the round trip keeps both flags.
			return string.Format(CultureInfo.InvariantCulture, "<{0} {1}=\"{2}\" {3}=\"{4}\"/>", _elementNameSenderCondition, _attrNameJobFailed, _jobFailed.ToString(), _attrNameJobCompleted, _jobCompleted.ToString());
		}

		/// <summary>
		/// Sets the member variables of a CypressEmailSettingSenderCondition object based on the supplied XML.
		/// </summary>
		/// <param name="xml"></param>
		public void FromXml(string xml) {
			ArgumentValidator.ValidateNonEmptyString(xml, "xml", "CypressEmailSettingSenderCondition.FromXml");

			// The string is parsed as an element fragment, so it may be a bare element with no XML
			// declaration or document element around it.
			XmlTextReader xmlTextReader = new XmlTextReader(xml, XmlNodeType.Element, null);
			// With no resolver, no external entities or DTDs are fetched while parsing.
			xmlTextReader.XmlResolver = null;
			xmlTextReader.Read();

			XPathDocument xpathDoc = new XPathDocument(xmlTextReader);
			XPathNavigator xpathNavigator = xpathDoc.CreateNavigator();
			// The descendant search finds sender_condition wherever it sits, so the element's own
			// XML or a larger fragment that holds it both work. When it is absent the navigator is
			// null and the next line throws.
			XPathNavigator senderConditionNav = xpathNavigator.SelectSingleNode(_xpathSenderCondition);
			// bool.Parse throws when the attribute is missing, because GetAttribute then returns
			// an empty string.
			this._jobFailed = bool.Parse(senderConditionNav.GetAttribute(_attrNameJobFailed, ""));
			this._jobCompleted = bool.Parse(senderConditionNav.GetAttribute(_attrNameJobCompleted, ""));

			xmlTextReader.Close();
		} 
		#endregion methods
	}
}
