using System.Globalization;
using System.Xml;
using Sage.Diagnostics;

namespace VelraZo.CypressDVAAdapters
{
	/// <summary>
	/// Used to describe the ownership/association of a role+permission to a dv with the CypressERB.
	///  Primarily to support constructing a debug file.
	/// </summary>
	public class CypressRoleItem
	{
        /// <summary>
        /// Stash this name in a local const value so that we're not tempted to repeat it everywhere.
        /// </summary>
        private const string _elemNameDv = "docuvault";
        private const string _elemNamePermission = "permission";

        private string            _name;
		private string            _dvName;
		private CypressPermissions _perms;

		// Don't allow anyone to construct this without using the initializers
		private CypressRoleItem()
		{
		}

        /// <summary>
        /// Calls FromXml
        /// </summary>
        /// <param name="xml"></param>
        public CypressRoleItem(string xml)
		{
			FromXml(xml);
		}
        /// <summary>
        /// Initializes this object.
        /// </summary>
        /// <param name="name">Name of role</param>
        /// <param name="dvName">Name of dv that role belongs to.</param>
        public CypressRoleItem(string name, string dvName)
		{
			// Setters throw on a null or empty value, so construction fails before any field is
			// half-set.
			Name = name;
			DvName = dvName;
		}
        /// <summary>
        /// Initializes this object.
        /// </summary>
        /// <param name="name">Name of role</param>
        /// <param name="dvName">Name of dv that role belongs to.</param>
        /// <param name="perms">A CypressPermissions flags enum of the permissions of this role</param>
        public CypressRoleItem(string name, string dvName, CypressPermissions perms)
		{
			Name = name;
			DvName = dvName;
			CypressPermissions = perms;
		}
        /// <summary>
        /// Initializes this object.
        /// </summary>
        /// <param name="name">Name of role</param>
        /// <param name="dvName">Name of dv that role belongs to.</param>
        /// <param name="perms">A string describing which permissions are set for this role.</param>
        public CypressRoleItem(string name, string dvName, string perms)
		{
			Name = name;
			DvName = dvName;
			// The string form is parsed by CypressPermissionsHelper, the same helper ToXml uses to
			// write it.
			PermissionsAsString = perms;
		}

        #region Errors

        /// <summary>
        /// Throws an exception if the value is empty or null.
        /// </summary>
        /// <param name="name"></param>
        public static void ValidateRoleItemName(string name)
        {
            ArgumentValidator.ValidateNonEmptyString(name, "name", "CypressRoleItem.ValidateRoleItemName");
        }

        /// <summary>
        /// Throws an exception if the value is empty or null.
        /// </summary>
        /// <param name="dvName"></param>
        public static void ValidateDvName(string dvName)
        {
            ArgumentValidator.ValidateNonEmptyString(dvName, "dvName", "CypressRoleItem.ValidateDvName");
        }
        #endregion Errors


        /// <summary>
        /// Outputs this instance of CypressRoleItem as an xml document.
        /// </summary>
        /// <param name="includePerms">If true, adds a permissions attribute, with the value of  PermissionsAsString</param>
        /// <returns></returns>
        public string ToXml(bool includePerms)
		{
			// The permission attribute is written only when requested and non-zero, so a role with
			// no permissions round-trips without one.
			if (includePerms && _perms != CypressPermissions.Zero)
				return string.Format(CultureInfo.InvariantCulture, "<{0} {1}=\"{2}\" {3}=\"{4}\" {5}=\"{6}\" />",
                                     "role", 
                                     "obj_name", Sage.Xml.XmlStringEscape.Escape(_name),
                                     _elemNameDv, Sage.Xml.XmlStringEscape.Escape(_dvName),
                                     _elemNamePermission, PermissionsAsString);
			else
				return string.Format(CultureInfo.InvariantCulture, "<{0} {1}=\"{2}\" {3}=\"{4}\" />",
						"role", 
                        "obj_name", Sage.Xml.XmlStringEscape.Escape(_name), 
                        _elemNameDv, Sage.Xml.XmlStringEscape.Escape(_dvName));
		}
        /// <summary>
        /// Simple overload that includes the permissions
        /// </summary>
        /// <returns></returns>
		public string ToXml()
		{
			return ToXml(true);
		}

		/// <summary>
		/// Initializes this object given an xml blob.
		/// </summary>
		/// <param name="xml"></param>
        public void FromXml(string xml)
		{
            ArgumentValidator.ValidateNonEmptyString(xml, "xml", "CypressRoleItem.FromXml");

			// Element mode parses the string as a lone fragment, and the Read below moves onto
			// that element so the indexer reads its attributes.
			XmlTextReader xmlReader = new XmlTextReader(xml, XmlNodeType.Element, null);
			// With DTDs prohibited and no resolver, the fragment cannot pull in DTDs or external
			// resources.
			xmlReader.DtdProcessing = DtdProcessing.Prohibit;
			xmlReader.XmlResolver = null;
			xmlReader.Read();

			// Fields are set directly here, so the setters' non-empty checks do not run on parsed
			// values.
			_name = Sage.Xml.XmlStringEscape.UnEscape(xmlReader["obj_name"]);
			_dvName = Sage.Xml.XmlStringEscape.UnEscape(xmlReader[_elemNameDv]);
			// When the attribute is absent, _perms keeps its current value rather than being reset
			// to Zero.
			if (null != xmlReader[_elemNamePermission])
			{
				_perms = CypressPermissionsHelper.GetPermissions(xmlReader[_elemNamePermission]);
			}
			xmlReader.Close();
		}

		/// <summary>
		/// Name of the role.
		/// </summary>
		public string Name
		{
			get { return _name; }
            set { ValidateRoleItemName(value); _name = value; }
		}
		/// <summary>
		/// Name of the docuvault that the role belongs to.
		/// </summary>
		public string DvName
		{
			get { return _dvName; }
            set { ValidateDvName(value); _dvName = value; }
		}
        /// <summary>
        /// Returns a concatenation of all of the permission flags.
        /// </summary>
        public string PermissionsAsString
        {
            get { return CypressPermissionsHelper.GetPermissions(_perms); }
            set { _perms = CypressPermissionsHelper.GetPermissions(value); }
        }
        /// <summary>
        /// The Cypress object permission flags - note that these are set using a convenient and efficient "flags" bit field so that
        /// several flags can be stored in a single value - see also CypressPermissionsHelper to help use these values.
        /// </summary>
        public CypressPermissions CypressPermissions
        {
            get { return _perms; }
            set { _perms = value; }
        }

        /// <summary>
        /// Indicates whether this object instance is equal to some other object.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (null == obj)
                return false;
            CypressRoleItem obji = obj as CypressRoleItem;
            if (null == obji)
                return false;

            // Permissions are not compared, so roles that differ only in their flags are equal.
            // Names are compared case-sensitively.
            return (obji.Name == this.Name) && (obji.DvName == this.DvName);
        }

        public static bool operator !=(CypressRoleItem role1, CypressRoleItem role2)
        {
            // Defined by negating == so the two operators can never disagree.
            return (!(role1 == role2));
        }

        public static bool operator ==(CypressRoleItem role1, CypressRoleItem role2)
        {
            // Static object.Equals handles nulls first: both null gives true, one null gives
            // false. Only then does it call the instance Equals, so this never recurses into this
            // operator.
            return Equals(role1, role2);
        }

        /// <summary>
        /// override of GetHashCode necessary because we implemented an Equals.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Hashes the same two fields that Equals compares, so equal roles always produce equal
            // hash codes.
            return Name.GetHashCode() + DvName.GetHashCode();
        }
	}
}
