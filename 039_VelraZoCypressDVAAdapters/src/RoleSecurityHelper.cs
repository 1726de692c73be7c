/*
 * Builds the security part of a Cypress import XML document through an XmlDocumentBuilder.
 * CreateSecurityElem adds a "security" element under a parent node and returns it, and that node
 * can be passed as navSecurityNode to SetSecurityRole, which appends a "role" child holding the
 * role name, DV name and permission.
 */
using System.Xml;
using System.Xml.XPath;
using Sage.Xml;
using Sage.Diagnostics;

namespace VelraZo.CypressDVAAdapters
{
    public static class RoleSecurityHelper
    {
        public static void SetSecurityRole(XmlDocumentBuilder docBuilder, IXPathNavigable navSecurityNode, string dvName, string roleName, string securityPerm)
        {
            ArgumentValidator.ValidateNonNullReference(docBuilder, "docBuilder", "RoleSecurityHelper.SetSecurityRole");
            XmlNode node = navSecurityNode as XmlNode;
            XmlNode secRole = docBuilder.CreateElement(node, "role");
            docBuilder.AddAttribute(secRole, "obj_name", roleName);
            docBuilder.AddAttribute(secRole, "docuvault", dvName);
            // The permission string is written as given; CypressPermissionsHelper.GetPermissions
            // produces it as four hex digits, so a value of 1 becomes "0001", and None becomes an
            // empty string.
            docBuilder.AddAttribute(secRole, "permission", securityPerm);
        }

        public static IXPathNavigable CreateSecurityElem(XmlDocumentBuilder docBuilder, IXPathNavigable navParent)
        {
            ArgumentValidator.ValidateNonNullReference(docBuilder, "docBuilder", "RoleSecurityHelper.CreateSecurityElem");
            XmlNode parentNode = navParent as XmlNode;
            return docBuilder.CreateElement(parentNode, "security");
        }
    }
}
