using System;
using System.Xml.XPath;
using VelraZo.DMCommon;
using System.Collections.ObjectModel;
using Sage.Diagnostics;
using System.Globalization;

namespace VelraZo.CypressDVAAdapters 
{
	/// <summary>
	/// Reads one operator or operator group from a DocumentManagementConfiguration document. Fields
	/// start as empty strings, so when nothing matches the object keeps those values and IsValid is
	/// false.
	/// </summary>
	public class DMOperatorDetails {
		#region members
		private string _logonId = "";
		private string _domain = "";
		private string _name = "";
		private string _oldName = "";
		private string _oldLogonId = "";
		private string _oldDomain = "";
		private string _email = "";
		private bool _privileged = false;
		private bool _delete = false;
		Collection<DMIdentity> _identities = new Collection<DMIdentity>();
		private string _roleName = "";
		private XPathNavigator _navOperatorDm;
		private string _sageUserId;

		#endregion members

		#region constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="DMOperatorDetails"/> class.
		/// </summary>
		private DMOperatorDetails() {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DMOperatorDetails"/> class.
		/// </summary>
		/// <param name="navOperatorDm">The nav operator dm.</param>
		public DMOperatorDetails(XPathNodeIterator navOperatorDm) {
			// Uses the iterator's Current node without calling MoveNext, so the caller must
			// already have positioned it on the operator.
			ArgumentValidator.ValidateNonNullReference(navOperatorDm, "navOperatorDm", "DMOperatorDetails.DMOperatorDetails");
			// the first node is the only one needed
			this.LoadForOperator(navOperatorDm.Current);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DMOperatorDetails"/> class.
		/// </summary>
		/// <param name="navDM">The nav DM.</param>
		/// <param name="logonId">The logon id.</param>
		public DMOperatorDetails(XPathNavigator navDM, string logonId) {
			ArgumentValidator.ValidateNonNullReference(logonId, "logonId", "DMOperatorDetails.DMOperatorDetails");
			// The match is case-insensitive for ASCII only. translate upper-cases the attribute's
			// a to z, and the argument is upper-cased in the invariant culture.
			string xpath = string.Format(CultureInfo.InvariantCulture, "//DocumentManagementConfiguration/Operators/Operator[translate(@LogonID, 'abcdefghijklmnopqrstuvwxyz', 'ABCDEFGHIJKLMNOPQRSTUVWXYZ') = {0}]", ToXPathLiteral(logonId.ToUpper(CultureInfo.InvariantCulture)));
			XPathNavigator nav = navDM.SelectSingleNode(xpath);
            // When no current logon matches, the renamed operator is looked up by its old logon
            // id.
            if (nav == null)
            {
                xpath = string.Format(CultureInfo.InvariantCulture, "//DocumentManagementConfiguration/Operators/Operator[translate(@OldLogonId, 'abcdefghijklmnopqrstuvwxyz', 'ABCDEFGHIJKLMNOPQRSTUVWXYZ') = {0}]", ToXPathLiteral(logonId.ToUpper(CultureInfo.InvariantCulture)));
                nav = navDM.SelectSingleNode(xpath);
            }
			if (nav != null) {
				LoadForOperator(nav);
			}
		}
		#endregion constructors

		#region properties
		/// <summary>
		/// Gets the logon id.
		/// </summary>
		/// <value>The logon id.</value>
		public string LogonId {
			get { return _logonId; }
		}

		/// <summary>
		/// Gets the domain.
		/// </summary>
		/// <value>The domain.</value>
		public string Domain {
			get { return _domain; }
		}

		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name {
			get { return _name; }
		}

		/// <summary>
		/// Gets the name of the old.
		/// </summary>
		/// <value>The name of the old.</value>
		public string OldName {
			get { return _oldName; }
		}

		/// <summary>
		/// Gets the old logon id.
		/// </summary>
		/// <value>The old logon id.</value>
		public string OldLogonId {
			get { return _oldLogonId; }
		}

		/// <summary>
		/// Gets the old domain.
		/// </summary>
		/// <value>The old domain.</value>
		public string OldDomain {
			get { return string.IsNullOrEmpty(_oldDomain) ? Domain : _oldDomain; }
		}

		/// <summary>
		/// Gets the email.
		/// </summary>
		/// <value>The email.</value>
		public string Email {
			get { return _email; }
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="DMOperatorDetails"/> is privileged.
		/// </summary>
		/// <value><c>true</c> if privileged; otherwise, <c>false</c>.</value>
		public bool Privileged {
			get { return _privileged; }
		}

		/// <summary>
		/// Gets a value indicating whether [delete].
		/// </summary>
		/// <value><c>true</c> if [delete]; otherwise, <c>false</c>.</value>
		public bool Delete {
			get { return _delete; }
		}

		/// <summary>
		/// Gets the identities.
		/// </summary>
		/// <value>The identities.</value>
		public Collection<DMIdentity> Identities {
			get { return _identities; }
		}

		/// <summary>
		/// Gets the role name.
		/// </summary>
		/// <value>The name of the role.</value>
		public string RoleName {
			get {
				return _roleName;
			}
		}

	 /// <summary>
	 /// Gets the full name.
	 /// </summary>
	 /// <value>The full name.</value>
		 public string FullName {
			get { return DMSecurityHelper.GetFullNameForDomainAndLogon(Domain, LogonId); }
		}

		/// <summary>
		/// Gets the full name old.
		/// </summary>
		/// <value>The full name old.</value>
		public string FullNameOld {
			get {
				string oldDom = OldDomain;
				if(string.IsNullOrEmpty(_oldDomain)) {
					oldDom = Domain;	
				}
				return DMSecurityHelper.GetFullNameForDomainAndLogon(oldDom, OldLogonId);
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is valid.
		/// </summary>
		/// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
		public bool IsValid {
			get {
				if (string.IsNullOrEmpty(LogonId) || string.IsNullOrEmpty(Domain) ) {
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Gets the nav operator DM.
		/// </summary>
		/// <value>The nav operator DM.</value>
		public XPathNavigator NavOperatorDm {
			get { return _navOperatorDm; }
		}

		/// <summary>
		/// Gets the sage user id.
		/// </summary>
		/// <value>The sage user id.</value>
		public string SageUserId {
			get { return _sageUserId; }
		}
		#endregion properties

		#region private methods

		/// <summary>
		/// Builds an XPath string literal that holds the given value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		private static string ToXPathLiteral(string value) {
			// Quotes the value with whichever quote it does not contain. When it holds both, it
			// uses concat, for example a'b"c becomes concat('a', "'", 'b"c').
			if (value.IndexOf('\'') < 0) {
				return "'" + value + "'";
			}
			if (value.IndexOf('"') < 0) {
				return "\"" + value + "\"";
			}
			return "concat('" + value.Replace("'", "', \"'\", '") + "')";
		}

		/// <summary>
		/// Loads for operator.
		/// </summary>
		/// <param name="navOperatorDm">The nav operator DM.</param>
		private void LoadForOperator(XPathNavigator navOperatorDm) {
			_navOperatorDm = navOperatorDm;
			// A non-empty GroupID marks a group. Its identities then come from child Operator
			// elements instead of the node's own logon.
			if(navOperatorDm.GetAttribute("GroupID", "").Length > 0) {
				LoadForOperatorGroup(navOperatorDm);
			}
			else {
				LoadForSingleOperator(navOperatorDm);
			}
		}

		/// <summary>
		/// Loads for single operator.
		/// </summary>
		/// <param name="navOperatorDm">The nav operator DM.</param>
		private void LoadForSingleOperator(XPathNavigator navOperatorDm) {
			_logonId = navOperatorDm.GetAttribute("LogonID","");
			_domain = navOperatorDm.GetAttribute("Domain","");
			_sageUserId = navOperatorDm.GetAttribute("SageUserId", "");
			// A single operator always has exactly one identity, which is never marked for
			// deletion.
			_identities.Add(new DMIdentity(_logonId, _domain, false));
			_email = navOperatorDm.GetAttribute("Email","");
			_name = navOperatorDm.GetAttribute("Name","");
			_oldName = navOperatorDm.GetAttribute("OldName","");
			if (_oldName == null) {
				_oldName = "";
			}
			_oldLogonId = navOperatorDm.GetAttribute("OldLogonId","");
			if (_oldLogonId == null) {
				_oldLogonId = "";
			}
			_oldDomain = navOperatorDm.GetAttribute("OldDomain","");
			if (_oldDomain == null) {
				_oldDomain = "";
			}
			_delete = string.Compare(navOperatorDm.GetAttribute("Delete",""), "true", true, CultureInfo.InvariantCulture) == 0;
			// A clone is moved, because _navOperatorDm is the same object as navOperatorDm.
			// NavOperatorDm therefore stays on the operator.
			XPathNavigator navChild = navOperatorDm.Clone();
			if(navChild.MoveToFirstChild() ){
				_privileged = string.Compare(navChild.GetAttribute("Privileged", ""), "true", true, CultureInfo.InvariantCulture) == 0;
			}
			// For a single operator the role name is its logon id. For a group it is the group id.
			_roleName = _logonId;
		}

		/// <summary>
		/// Loads for operator group.
		/// </summary>
		/// <param name="navOperatorDm">The nav operator DM.</param>
		private void LoadForOperatorGroup(XPathNavigator navOperatorDm) {
			_name = navOperatorDm.GetAttribute("GroupID","");
			_oldName = "";
			_email = navOperatorDm.GetAttribute("Email","");
			_delete = string.Compare(navOperatorDm.GetAttribute("Delete",""), "true", true, CultureInfo.InvariantCulture) == 0;

			XPathNodeIterator iteratorIdentity = navOperatorDm.Select("./Operator");
			while (iteratorIdentity.MoveNext()) {
				// add each identity to the collection
				string logonId = iteratorIdentity.Current.GetAttribute("LogonID","");
				string domain = iteratorIdentity.Current.GetAttribute("Domain","");
				string deleteIdentityAsString = iteratorIdentity.Current.GetAttribute("Delete","");
				bool deleteIdentity = string.Compare(deleteIdentityAsString, "true", true, CultureInfo.InvariantCulture) == 0;
				_identities.Add(new DMIdentity(logonId, domain, deleteIdentity));
			}
			_roleName = _name;
		}

		#endregion private methods
	}
}
