/*
 * Keeps role names as a string list that round-trips through XML: ToXml wraps one escaped Role
 * element per name in a Roles element, and FromXml reads that shape back.
 */
using System.Collections.Generic;
using System.Security;
using System.Text;
using System.Xml.XPath;
using System.Xml;
using System.Globalization;
using Sage.Diagnostics;

namespace VelraZo.DMCommon
{
  public class CypressRoleNameCollection: List<string>
  {
    public CypressRoleNameCollection()
    {}

    public CypressRoleNameCollection(string xml)
    {
      FromXml(xml);
    }

    public string ToXml()
    {
      StringBuilder  builder = new StringBuilder();

      foreach (string roleName in this)
      {
        // Escape turns quotes, ampersands and angle brackets into entities, keeping each name
        // inside its attribute.
        string roleXml = string.Format(CultureInfo.InvariantCulture, "<Role Name=\"{0}\" />", SecurityElement.Escape(roleName));
        builder.Append(roleXml);
      }
      return string.Format(CultureInfo.InvariantCulture, "<Roles>{0}</Roles>", builder.ToString());
    }

    public void FromXml(string xml)
    {
      ArgumentValidator.ValidateNonEmptyString(xml, "xml", "CypressRoleNameCollection.FromXml");

      XmlTextReader reader = new XmlTextReader(xml, XmlNodeType.Element, null);
      reader.XmlResolver = null;
      reader.Read();
      XPathDocument doc = new XPathDocument(reader);
      XPathNavigator nav = doc.CreateNavigator();
      XPathNodeIterator rolesIter = nav.Select("//Roles/Role");

      while (rolesIter.MoveNext())
      {
        // Appends without clearing first, so names already in the list stay and repeats are not
        // filtered.
        Add(rolesIter.Current.GetAttribute("Name", ""));
      }
      reader.Close();
    }
  }
}
