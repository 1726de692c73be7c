/*
 * Holds a vault role with its member and security user lists, and converts it to and from the
 * vault's role XML. ToXml writes the role element with an optional role_type, then the members and
 * security lists through CypressUserCollection.ToXml. FromElement reads the same shape back and
 * fills both lists through CypressUserCollection.AddFrom. The role collection wraps many roles in
 * a role_list element, and FromXml keys each parsed role by its obj_name. Once a role is built,
 * both lists are never null, and the writing and reading code relies on that.
 */
using System.Globalization;
using System.Text;
using System.Xml;
using Sage.Xml;
using VelraZo.DMCommon;

namespace VelraZo.CypressDVAAdapters
{
    /// <summary>
    /// A vault role: its members (users with their rights in the role) and its security list (who
    /// may see or manage the role). XML: &lt;role obj_name=".."&gt;[&lt;role_type&gt;super_role&lt;/role_type&gt;]
    /// &lt;members&gt;users&lt;/members&gt;&lt;security&gt;users&lt;/security&gt;&lt;/role&gt;.
    /// </summary>
    public class CypressRole
    {
        private string _name;
        private CypressRoleType _type;
        // The vault's own role type text (super_role, admin_role, ...), kept so a role read from
        // the vault is written back with the type it had.
        private string _dvRoleType;
        /// <summary>
        /// Never null after construction: the constructor goes through the MemberList and
        /// SecurityList setters, which replace a null with an empty collection.
        /// </summary>
        private CypressUserCollection _memberList;
        private CypressUserCollection _securityList;

        /// <summary>
        /// Makes a nameless DM_ONLY role with two empty user lists. FromElement starts from this
        /// and then overwrites the fields directly.
        /// </summary>
        public CypressRole()
            : this(null, CypressRoleType.DM_ONLY, null, null)
        {
        }

        public CypressRole(string name, CypressRoleType type)
            : this(name, type, null, null)
        {
        }

        public CypressRole(string name, CypressRoleType type, CypressUserCollection memberList, CypressUserCollection securityList)
        {
            _name = name;
            // Assigned through the properties, not the fields, so the type-text rule and the
            // non-null list rule apply from the start.
            Type = type;
            MemberList = memberList;
            SecurityList = securityList;
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public CypressRoleType Type
        {
            get { return _type; }
            set
            {
                _type = value;
                // Only SUPER maps to vault text; any other type clears it. Setting Type on a role
                // read with admin_role therefore drops that text, and ToXml then writes no
                // role_type element.
                _dvRoleType = value == CypressRoleType.SUPER ? CypressImportXmlHelper.ElemRoleTypeSuper : null;
            }
        }

        public CypressUserCollection MemberList
        {
            get { return _memberList; }
            // Setting null gives a fresh empty list rather than null.
            set { _memberList = value ?? new CypressUserCollection(); }
        }

        public CypressUserCollection SecurityList
        {
            get { return _securityList; }
            set { _securityList = value ?? new CypressUserCollection(); }
        }

        public string ToXml()
        {
            StringBuilder sb = new StringBuilder();
            // The name is XML-escaped into the obj_name attribute; the role_type text is written
            // as held.
            sb.AppendFormat(CultureInfo.InvariantCulture, "<{0} {1}=\"{2}\">", CypressImportXmlHelper.ElemRole,
                CypressImportXmlHelper.AttrObjName, XmlStringEscape.Escape(_name));
            // Null or empty vault type text means no role_type element is written, as for a role
            // built as DM_ONLY.
            if (!string.IsNullOrEmpty(_dvRoleType))
                sb.AppendFormat(CultureInfo.InvariantCulture, "<{0}>{1}</{0}>", CypressImportXmlHelper.ElemRoleType, _dvRoleType);
            sb.Append(_memberList.ToXml(CypressImportXmlHelper.ElemMembers));
            sb.Append(_securityList.ToXml(CypressImportXmlHelper.ElemSecurity));
            return sb.Append("</" + CypressImportXmlHelper.ElemRole + ">").ToString();
        }

        internal static CypressRole FromElement(XmlElement element)
        {
            CypressRole role = new CypressRole();
            // A missing obj_name attribute gives an empty name, since GetAttribute returns an
            // empty string, not null.
            role._name = element.GetAttribute(CypressImportXmlHelper.AttrObjName);
            XmlNode type = element.SelectSingleNode(CypressImportXmlHelper.ElemRoleType);
            // Without a role_type element the role keeps the constructor's DM_ONLY and has no type
            // text. With one, the raw text is kept for writing back, and only the exact super-role
            // text gives SUPER: admin_role reads as DM_ONLY, yet ToXml still writes it back as
            // admin_role.
            if (type != null)
            {
                role._dvRoleType = type.InnerText;
                role._type = type.InnerText == CypressImportXmlHelper.ElemRoleTypeSuper ? CypressRoleType.SUPER : CypressRoleType.DM_ONLY;
            }
            // SelectSingleNode gives null when the members or security element is absent; AddFrom
            // then adds nothing and the list stays empty.
            role._memberList.AddFrom(element.SelectSingleNode(CypressImportXmlHelper.ElemMembers));
            role._securityList.AddFrom(element.SelectSingleNode(CypressImportXmlHelper.ElemSecurity));
            return role;
        }
    }

    /// <summary>Roles keyed by name.</summary>
    public class CypressRoleCollection : CypressNamedCollection<CypressRole>
    {
        public string ToXml()
        {
            // An empty collection still yields the opening and closing role_list tags.
            StringBuilder sb = new StringBuilder("<" + CypressImportXmlHelper.ElemRoleList + ">");
            foreach (CypressRole role in this)
                sb.Append(role.ToXml());
            return sb.Append("</" + CypressImportXmlHelper.ElemRoleList + ">").ToString();
        }

        /// <summary>Adds the roles of every role_list under the document element of xml (a roles export).</summary>
        public void FromXml(string xml)
        {
            Sage.Diagnostics.ArgumentValidator.ValidateNonEmptyString(xml, "xml", "CypressRoleCollection.FromXml");
            foreach (XmlElement element in SelectChildren(xml, CypressImportXmlHelper.ElemRoleList + "/" + CypressImportXmlHelper.ElemRole))
            {
                CypressRole role = CypressRole.FromElement(element);
                // Keyed by the obj_name read from the element, so the key matches the role's Name.
                Add(role.Name, role);
            }
        }
    }
}
