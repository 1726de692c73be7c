/*
 * Represents a Windows account with a set of permission flags, and converts it to and from a user
 * element with domain, account and optional permission attributes. Collections key users by
 * FullName, built from domain and account, both when AddFrom fills them from XML and when callers
 * add to them. The same collection is written inside whichever wrapper element the caller names,
 * such as a role's members or security list.
 */
using System.Text;
using System.Xml;
using VelraZo.DMCommon;
using Sage.Xml;

namespace VelraZo.CypressDVAAdapters
{
    /// <summary>A Windows account as a member of a role, a recipient identity or a security list.</summary>
    public class CypressUser
    {
        private string _domainName;
        private string _accountName;
        /// <summary>
        /// A set of flags. IsOwner tests it, and ToXml turns it into the permission attribute text
        /// through CypressPermissionsHelper.
        /// </summary>
        private CypressPermissions _permissions;

        public CypressUser(string domainName, string accountName)
            : this(domainName, accountName, CypressPermissions.None)
        {
        }

        public CypressUser(string domainName, string accountName, CypressPermissions permissions)
        {
            _domainName = domainName;
            _accountName = accountName;
            _permissions = permissions;
        }

        public string DomainName
        {
            get { return _domainName; }
            set { _domainName = value; }
        }

        public string AccountName
        {
            get { return _accountName; }
            set { _accountName = value; }
        }

        public CypressPermissions Permissions
        {
            get { return _permissions; }
            set { _permissions = value; }
        }

        /// <summary>domain\account, the key under which collections hold the user.</summary>
        public string FullName
        {
            get { return DMSecurityHelper.GetFullNameForDomainAndLogon(_domainName, _accountName); }
        }

        public bool IsOwner
        {
            // Masks the flags and then compares with the whole OwnerSecurity value, so every bit
            // that value has must be set, not just one.
            get { return (_permissions & CypressPermissions.OwnerSecurity) == CypressPermissions.OwnerSecurity; }
        }

        public string ToXml()
        {
            string perms = CypressPermissionsHelper.GetPermissions(_permissions);
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "<{0} {1}=\"{2}\" {3}=\"{4}\"{5} />",
                CypressImportXmlHelper.ElemUser, CypressImportXmlHelper.AttrDomainName, XmlStringEscape.Escape(_domainName ?? ""),
                CypressImportXmlHelper.AttrAccountName, XmlStringEscape.Escape(_accountName ?? ""),
                perms.Length == 0 ? "" : " " + CypressImportXmlHelper.AttrPermission + "=\"" + perms + "\"");
        }

        internal static CypressUser FromElement(XmlElement user)
        {
            // GetAttribute returns an empty string for a missing attribute. An absent permission
            // attribute therefore reads as None without calling the parser, and absent names read
            // as empty strings.
            string perms = user.GetAttribute(CypressImportXmlHelper.AttrPermission);
            return new CypressUser(user.GetAttribute(CypressImportXmlHelper.AttrDomainName), user.GetAttribute(CypressImportXmlHelper.AttrAccountName),
                perms.Length == 0 ? CypressPermissions.None : CypressPermissionsHelper.GetPermissions(perms));
        }
    }

    /// <summary>Users keyed by full name.</summary>
    public class CypressUserCollection : CypressNamedCollection<CypressUser>
    {
        /// <summary>The users inside an element of the given name, e.g. &lt;members&gt;.</summary>
        public string ToXml(string elementName)
        {
            StringBuilder sb = new StringBuilder("<" + elementName + ">");
            foreach (CypressUser user in this)
                sb.Append(user.ToXml());
            return sb.Append("</" + elementName + ">").ToString();
        }

        internal void AddFrom(XmlNode parent)
        {
            // Accepts null because callers pass SelectSingleNode results, which are null when the
            // wrapper element is absent.
            if (parent == null)
                return;
            // Only direct child user elements of parent are read, and each is keyed by its
            // domain-and-account FullName.
            foreach (XmlElement element in parent.SelectNodes(CypressImportXmlHelper.ElemUser))
            {
                CypressUser user = CypressUser.FromElement(element);
                Add(user.FullName, user);
            }
        }
    }
}
