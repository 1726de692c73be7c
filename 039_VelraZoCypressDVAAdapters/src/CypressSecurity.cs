using System.Text;
using System.Xml;
using VelraZo.DMCommon;

namespace VelraZo.CypressDVAAdapters
{
    /// <summary>The security of a vault object: role entries and user entries, each with permissions.</summary>
    public class CypressSecurity
    {
        private CypressReferenceCollection _roles = new CypressReferenceCollection();
        private CypressUserCollection _users = new CypressUserCollection();

        public CypressSecurity()
        {
        }

        public CypressSecurity(string xml)
        {
            FromXml(xml);
        }

        public CypressReferenceCollection Roles
        {
            get { return _roles; }
            set { _roles = value; }
        }

        public CypressUserCollection Users
        {
            get { return _users; }
            set { _users = value; }
        }

        public string ToXml()
        {
            StringBuilder sb = new StringBuilder("<" + CypressImportXmlHelper.ElemSecurity + ">");
            foreach (CypressRoleItem role in _roles)
                sb.Append(role.ToXml());
            foreach (CypressUser user in _users)
                sb.Append(user.ToXml());
            return sb.Append("</" + CypressImportXmlHelper.ElemSecurity + ">").ToString();
        }

        /// <summary>Reads a &lt;security&gt; element (the roles and users directly under it).</summary>
        public void FromXml(string xml)
        {
            Sage.Diagnostics.ArgumentValidator.ValidateNonEmptyString(xml, "xml", "CypressSecurity.FromXml");
            _roles = new CypressReferenceCollection();
            _users = new CypressUserCollection();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            foreach (XmlElement element in doc.DocumentElement.SelectNodes(CypressImportXmlHelper.ElemRole))
            {
                CypressRoleItem role = new CypressRoleItem(element.OuterXml);
                _roles.Add(role.Name, role);
            }
            _users.AddFrom(doc.DocumentElement);
        }
    }

    /// <summary>Role entries (CypressRoleItem) keyed by role name: a security list or the roles an import refers to.</summary>
    public class CypressReferenceCollection : CypressNamedCollection<CypressRoleItem>
    {
        /// <summary>The &lt;references&gt; element of an import file: roles the imported objects use.</summary>
        public string ToXml()
        {
            StringBuilder sb = new StringBuilder("<references>");
            foreach (CypressRoleItem role in this)
                sb.Append(role.ToXml(false));
            return sb.Append("</references>").ToString();
        }
    }
}
