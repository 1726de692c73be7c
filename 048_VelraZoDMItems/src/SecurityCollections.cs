using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using VelraZo.DMSecurityManager;

namespace VelraZo.DMItems
{
	/// <summary>
	/// The secured operators or the secured roles of a SecurityItem, keyed by SageId:
	/// &lt;SecuredOperators&gt;&lt;SecuredOperator SageId=".." PermissionX="True"/&gt;..&lt;/SecuredOperators&gt; or
	/// &lt;SecuredRoles&gt;&lt;SecuredRole ..&gt;..&lt;/SecuredRole&gt;..&lt;/SecuredRoles&gt;.
	/// </summary>
	public class SecurityItemCollection : CollectionBase, ICloneable
	{
		public ISecurityItem this[int index]
		{
			get { return (ISecurityItem)List[index]; }
		}

		public ISecurityItem this[string sageId]
		{
			get { return Find(sageId); }
		}

		public void Add(ISecurityItem item)
		{
			List.Add(item);
		}

		public bool Contains(string sageId)
		{
			return Find(sageId) != null;
		}

		public void Remove(string sageId)
		{
			ISecurityItem item = Find(sageId);
			if (item != null)
				List.Remove(item);
		}

		public string ToXml()
		{
			bool roles = Count > 0 && this[0].IsRole;
			StringBuilder xml = new StringBuilder();
			foreach (ISecurityItem item in List)
				xml.Append(item.ToXml());
			return string.Format(CultureInfo.InvariantCulture, "<{0}>{1}</{0}>", roles ? "SecuredRoles" : "SecuredOperators", xml);
		}

		/// <summary>
		/// Loads the items of a SecuredOperators or SecuredRoles element (its outer XML).
		/// </summary>
		public void FromXml(string xml, bool getExtraSecurityInfoFromSecurityServices)
		{
			Clear();
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			foreach (XmlNode node in doc.DocumentElement.ChildNodes)
			{
				if (node.NodeType != XmlNodeType.Element)
					continue;
				if (node.Name == "SecuredRole")
					Add(new RoleSecurityItem(node.OuterXml, getExtraSecurityInfoFromSecurityServices));
				else
					Add(new OperatorSecurityItem(node.OuterXml, getExtraSecurityInfoFromSecurityServices));
			}
		}

		public object Clone()
		{
			SecurityItemCollection copy = new SecurityItemCollection();
			foreach (ISecurityItem item in List)
				copy.Add((ISecurityItem)item.Clone());
			return copy;
		}

		private ISecurityItem Find(string sageId)
		{
			foreach (ISecurityItem item in List)
			{
				if (string.Compare(item.SageId, sageId, StringComparison.OrdinalIgnoreCase) == 0)
					return item;
			}
			return null;
		}
	}

	/// <summary>
	/// The permissions of one secured operator or role, one per permission type; written as the
	/// attributes PermissionX="True|False" of the owner's element.
	/// </summary>
	[Serializable]
	public class PermissionItemCollection : IEnumerable, ICloneable
	{
		private readonly List<PermissionItem> _items = new List<PermissionItem>();

		public int Count
		{
			get { return _items.Count; }
		}

		public PermissionItem this[DmSecurityPermissionTypes permType]
		{
			get { return _items.Find(delegate(PermissionItem p) { return p.PermissionType == permType; }); }
		}

		/// <summary>
		/// Adds an item under its permission type name; a type may be held once.
		/// </summary>
		public void Add(string permissionType, PermissionItem item)
		{
			if (Contains(item.PermissionType))
				throw new ArgumentException(permissionType, "permissionType");
			_items.Add(item);
		}

		public bool Contains(DmSecurityPermissionTypes permType)
		{
			return this[permType] != null;
		}

		/// <summary>
		/// True if any permission is granted and may be changed.
		/// </summary>
		public bool HasANonReadOnlyPerm()
		{
			return _items.Exists(delegate(PermissionItem p) { return p.HasPermission && !p.ReadOnly; });
		}

		public string ToXml()
		{
			StringBuilder xml = new StringBuilder();
			foreach (PermissionItem item in _items)
				xml.Append(item.ToXml());
			return xml.ToString();
		}

		/// <summary>
		/// Reads the Permission* attributes of the element the reader stands on; the reader is
		/// left on that element.
		/// </summary>
		public void FromXml(XmlTextReader reader)
		{
			_items.Clear();
			if (reader.MoveToFirstAttribute())
			{
				do
				{
					string type = reader.Name.StartsWith("Permission", StringComparison.Ordinal) ? PermissionItem.GetPermissionTypeForElementName(reader.Name) : null;
					if (type != null)
					{
						PermissionItem item = new PermissionItem(PermissionItem.GetPermissionEnumForString(type), Convert.ToBoolean(reader.Value, CultureInfo.InvariantCulture), false);
						Add(type, item);
					}
				} while (reader.MoveToNextAttribute());
				reader.MoveToElement();
			}
		}

		public object Clone()
		{
			PermissionItemCollection copy = new PermissionItemCollection();
			foreach (PermissionItem item in _items)
				copy._items.Add((PermissionItem)item.Clone());
			return copy;
		}

		public IEnumerator GetEnumerator()
		{
			return _items.GetEnumerator();
		}
	}

	/// <summary>
	/// A member of a role: its name and Sage id.
	/// </summary>
	public class RoleMember
	{
		private readonly string _name;
		private readonly string _sageId;

		public RoleMember(string name, string sageId)
		{
			_name = name;
			_sageId = sageId;
		}

		public string Name
		{
			get { return _name; }
		}

		public string SageId
		{
			get { return _sageId; }
		}

		public override string ToString()
		{
			return _name;
		}
	}

	/// <summary>
	/// The members of a role keyed by SageId: &lt;RoleMembers&gt;&lt;RoleMember SageId=".." Name=".."/&gt;..&lt;/RoleMembers&gt;.
	/// </summary>
	public class RoleMemberCollection : IEnumerable, ICloneable
	{
		private readonly List<RoleMember> _members = new List<RoleMember>();

		public int Count
		{
			get { return _members.Count; }
		}

		public RoleMember this[string sageId]
		{
			get { return _members.Find(delegate(RoleMember m) { return string.Compare(m.SageId, sageId, StringComparison.OrdinalIgnoreCase) == 0; }); }
		}

		public void Add(string sageId, RoleMember member)
		{
			if (Contains(sageId))
				throw new ArgumentException(sageId, "sageId");
			_members.Add(member);
		}

		public bool Contains(string sageId)
		{
			return this[sageId] != null;
		}

		public void Clear()
		{
			_members.Clear();
		}

		public string ToXml()
		{
			StringBuilder xml = new StringBuilder("<RoleMembers>");
			foreach (RoleMember member in _members)
				xml.AppendFormat(CultureInfo.InvariantCulture, "<RoleMember SageId=\"{0}\" Name=\"{1}\"/>", Escape(member.SageId), Escape(member.Name));
			return xml.Append("</RoleMembers>").ToString();
		}

		/// <summary>
		/// Loads the RoleMember elements of the inner XML of a RoleMembers element.
		/// </summary>
		public void FromXml(string xml)
		{
			Clear();
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<RoleMembers>" + xml + "</RoleMembers>");
			foreach (XmlElement node in doc.DocumentElement.SelectNodes("RoleMember"))
				Add(node.GetAttribute("SageId"), new RoleMember(node.GetAttribute("Name"), node.GetAttribute("SageId")));
		}

		public object Clone()
		{
			RoleMemberCollection copy = new RoleMemberCollection();
			copy._members.AddRange(_members);
			return copy;
		}

		public IEnumerator GetEnumerator()
		{
			return _members.GetEnumerator();
		}

		private static string Escape(string value)
		{
			return System.Security.SecurityElement.Escape(value ?? string.Empty);
		}
	}

	/// <summary>
	/// A secured operator: &lt;SecuredOperator SageId=".." PermissionX="True"/&gt;.
	/// </summary>
	public class OperatorSecurityItem : ISecurityItem
	{
		private string _name;
		private string _sageId;
		private PermissionItemCollection _permissions = new PermissionItemCollection();

		public OperatorSecurityItem()
		{
		}

		public OperatorSecurityItem(string name, string sageId, PermissionItemCollection permissions)
		{
			_name = name;
			_sageId = sageId;
			_permissions = permissions;
		}

		public OperatorSecurityItem(string xml, bool getExtraSecurityInfoFromSecurityServices)
		{
			FromXml(xml, getExtraSecurityInfoFromSecurityServices);
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public PermissionItemCollection Permissions
		{
			get { return _permissions; }
			set { _permissions = value; }
		}

		public string SageId
		{
			get { return _sageId; }
			set { _sageId = value; }
		}

		public bool IsRole
		{
			get { return false; }
		}

		public string ToXml()
		{
			return string.Format(CultureInfo.InvariantCulture, "<SecuredOperator SageId=\"{0}\"{1}/>",
				System.Security.SecurityElement.Escape(_sageId), _permissions == null ? "" : _permissions.ToXml());
		}

		/// <summary>
		/// Loads the SageId and permissions; the name comes from the security services when asked,
		/// else it is blank (the XML carries none), as for roles.
		/// </summary>
		public void FromXml(string xml, bool getExtraSecurityInfoFromSecurityServices)
		{
			XmlTextReader reader = new XmlTextReader(xml, XmlNodeType.Element, null);
			reader.Read();
			_sageId = reader["SageId"];
			_permissions.FromXml(reader);
			_name = getExtraSecurityInfoFromSecurityServices ? SageUser.GetSageSecurityFullNameFromId(_sageId) : "";
		}

		public object Clone()
		{
			return new OperatorSecurityItem(_name, _sageId, (PermissionItemCollection)_permissions.Clone());
		}

		public override bool Equals(object obj)
		{
			OperatorSecurityItem o = obj as OperatorSecurityItem;
			return o != null && o.SageId == SageId && o.Name == Name && o.Permissions == Permissions;
		}

		public override int GetHashCode()
		{
			return (_sageId ?? string.Empty).GetHashCode();
		}

		public override string ToString()
		{
			return _name;
		}
	}

	/// <summary>
	/// A kind of object that can be secured (operator level, document types, queues, ...): its
	/// name, its items and their default permissions.
	/// </summary>
	public interface ISecurableDmObject
	{
		string Name { get; }
		List<string> GetSecurableItems();
		PermissionItemCollection GetDefaultPermissions();
		PermissionItemCollection GetDefaultPermissions(bool readOnly);
	}

	/// <summary>
	/// The kinds of object whose security is asked for.
	/// </summary>
	public enum SecurableObjectType
	{
		SecurableUnspecified,
		SecurableDocument,
		SecurableBatch,
		SecurableQueue,
		SecurableDocumentByDocType,
		DocumentFile,
		DocumentFileBatch,
		DocumentFileSecureViaDocTypeSecurity
	}
}
