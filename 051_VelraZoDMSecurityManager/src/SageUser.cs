using System;
using System.Xml;
using System.Globalization;
using Sage.Diagnostics;
using Sage.Xml;
using VelraZo.DMCommon;
using Sage.Business.Security;

namespace VelraZo.DMSecurityManager		
{
	public class SageUser : IComparable
	{
		private string _sageUserId;
		private string _sageUserName;
		private string _windowsLogonId;
		private string _domain;
		private bool _isAdmin;
		private string _description;

		//XML constants
		private const string _elemNameSageUser = "SageUser";
		private const string _attrSageId = "SageId";
		private const string _attrSageUserName = "SageUserName";
		private const string _attrDomain = "Domain";
		private const string _attrLogonId = "LogonId";
		private const string _attrIsAdmin = "IsAdmin";
		#region Constructor/Destructor
		public SageUser() {}
		/// <summary>
		/// Create a SageUser from the xml string.
		/// </summary>
		/// <param name="xml">XML string to build the Sage User from</param>
		public SageUser(string xml) { this.FromXml(xml); }
		/// <summary>
		/// Create a new Sage User.
		/// </summary>
		/// <param name="sageUserId">Sage SecurityId</param>
		/// <param name="sageUserName">Sage SecurityName</param>
		/// <param name="windowsLogonId">Windows/DMApt LogonId</param>
		/// <param name="domain">Windows/DMApt Domain</param>
		/// <param name="isAdmin">Admin?</param>
		public SageUser(
			string sageUserId, 
			string sageUserName, 
			string windowsLogonId, 
			string domain, 
			bool isAdmin) 
		{
			this._sageUserId = sageUserId;
			this._sageUserName = sageUserName;
			this._windowsLogonId = windowsLogonId;
			this._domain = domain;
			this._isAdmin = isAdmin;
		}
		#endregion Constructor/Destructor
		#region Properties
		/// <summary>
		/// Sage SecurityId
		/// </summary>
		public string SageUserId
		{
			get { return _sageUserId; }
			set { _sageUserId = value; }
		}
		/// <summary>
		/// Sage Security User Name
		/// </summary>
		public string SageUserName
		{
			get { return _sageUserName; }
			set { _sageUserName = value; }
		}
		/// <summary>
		/// Windows/DMApt LogonId
		/// </summary>
		public string WindowsLogonId
		{
			get { return _windowsLogonId; }
			set { _windowsLogonId = value; }
		}
		/// <summary>
		/// Windows/DMApt Domain
		/// </summary>
		public string Domain
		{
			get { return _domain; }
			set { _domain = value; }
		}
		/// <summary>
		/// Is Admin?
		/// </summary>
		public bool IsAdmin
		{
			get { return _isAdmin; }
			set { _isAdmin = value; }
		}
		/// <summary>
		/// Get the user's full windows/dmapt logon name.
		/// </summary>
		public string FullName
		{
			get { return DMSecurityHelper.GetFullNameForDomainAndLogon(this.Domain, this.WindowsLogonId); }
		}
		/// <summary>
		/// Description of the user
		/// </summary>
		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

		public override string ToString()
		{
			return this._sageUserName;
		}

		static public bool IsSageIdValid(string sageId)
		{
			// Null, empty, or a leading "-" count as invalid.
			if (string.IsNullOrEmpty(sageId))
			{
				return false;
			}
			return !sageId.StartsWith("-");
		}
		#endregion Properties

		#region Methods
        /// <summary>
        /// Gets the user name for a user's Sage Security Id
        /// </summary>
        /// <param name="sId">Sage Security Id used to find the user</param>
        /// <returns>The user name for the Sage Security Id</returns>
        static public string GetSageSecurityFullNameFromId(string sId)
        {
            return UserClass.GetUserDescriptionFromId(sId);
        }

		#region IComparable
		/// <summary>
		/// Implement IComparable.CompareTo()
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public int CompareTo(object obj) 
		{
            SageUser secureSageUser = obj as SageUser;
            // Null and non-SageUser arguments both throw ArgumentException rather than sorting
            // first.
            if (secureSageUser == null)
            {
                string msg = string.Format(
                    CultureInfo.InvariantCulture, Resources.msgInvalidInputParamX, "obj");
                throw new ArgumentException(msg);
            }
            // Ordering is by name, case-insensitive, while equality is by id. Two different users
            // can compare as 0, and one user renamed changes sort position without changing
            // identity.
            return string.Compare(this._sageUserName, secureSageUser.SageUserName, 
                    true, CultureInfo.InvariantCulture);
        }
		
		#endregion IComparable

		#region Equality
		/// <summary>
		/// Implement Object.Equals().
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(Object obj)
		{
			if (obj == null)
			{
				return false;
			}

			SageUser secureSageUser = obj as SageUser;
			if (secureSageUser == null)
			{
				return false;
			}
			
			// Identity is the id string alone, compared case-sensitively. Name, logon, domain and
			// admin flag are ignored.
			return secureSageUser.SageUserId == this.SageUserId;
		}

		public static bool operator!=(SageUser user1, SageUser user2)
		{
			return !(user1==user2);
		}

		public static bool operator==(SageUser user1, SageUser user2)
		{
			// object.Equals handles null on either side and reference identity before calling the
			// virtual Equals. Using == here would recurse.
			return object.Equals(user1, user2);
		}
		
		public override int GetHashCode() 
		{
			// Ids passing IsSageIdValid must parse as a Guid, or this throws FormatException. Ids
			// starting with "-" are parsed as Int32 instead. A null id hashes to 0 and an empty id
			// throws. Equal id strings always give equal hashes, which is what Equals needs.
			if (SageUser.IsSageIdValid(this.SageUserId))
			{
				return new Guid(this.SageUserId).GetHashCode();
			}
			else
			{
				return Convert.ToInt32(this.SageUserId, CultureInfo.InvariantCulture);
			}
		}
		#endregion

		#region ToXml/FromXml
		/// <summary>
		/// Description is not written, so a round trip through FromXml leaves it unset.
		/// </summary>
		public string ToXml()
		{
			return string.Format(
				CultureInfo.InvariantCulture,
				"<{0} {1}=\"{2}\" {3}=\"{4}\" {5}=\"{6}\" {7}=\"{8}\" {9}=\"{10}\" />",
				_elemNameSageUser,
				_attrSageId,
				this._sageUserId,
				_attrSageUserName,
				XmlStringEscape.Escape(this._sageUserName),
				_attrIsAdmin,
				this._isAdmin.ToString(),
				_attrDomain,
				XmlStringEscape.Escape(this._domain),
				_attrLogonId,
				XmlStringEscape.Escape(this._windowsLogonId));
		}

		public void FromXml(string xml)
		{
			ArgumentValidator.ValidateNonEmptyString(xml, "xml", "SageUser.FromXml");
			// The reader is in element-fragment mode, so the string must hold a single element.
			// DTDs are refused and no resolver is set, so no external content is fetched.
			XmlTextReader xmlReader = new XmlTextReader(xml, XmlNodeType.Element, null);
			xmlReader.DtdProcessing = DtdProcessing.Prohibit;
			xmlReader.XmlResolver = null;
			xmlReader.Read();
			// A missing SageId stays null, unlike the text attributes below, which default to "".
			this._sageUserId = xmlReader[_attrSageId];
			this._sageUserName = (xmlReader[_attrSageUserName] == null) ? "" : XmlStringEscape.UnEscape(xmlReader[_attrSageUserName]);
			// IsAdmin is required; a missing or non-boolean value throws. It round-trips the
			// "True"/"False" text written by ToXml.
			this._isAdmin = Boolean.Parse(xmlReader[_attrIsAdmin]);
			this._domain = (xmlReader[_attrDomain] == null) ? "" : XmlStringEscape.UnEscape(xmlReader[_attrDomain]);
			this._windowsLogonId = (xmlReader[_attrLogonId] == null) ? "" : XmlStringEscape.UnEscape(xmlReader[_attrLogonId]);
		}
		#endregion ToXml/FromXml
		#endregion Methods
	}
}
