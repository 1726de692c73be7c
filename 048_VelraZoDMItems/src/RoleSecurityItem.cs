using System;
using System.Globalization;
using System.Xml;
using Sage.Diagnostics;
using VelraZo.DMCommon;
using VelraZo.DMSecurityManager;

namespace VelraZo.DMItems
{
	/// <summary>
	/// DM Object Security: Role object for GUI.
	/// Params to control security.
	/// This class is serializable by .Net,
	/// and sent to the GUI from the Security Manager; or from the GUI to the Security Manager
	/// on a call to SaveSecurity.
	/// </summary>
	public class RoleSecurityItem : ISecurityItem, ICloneable
	{
		#region Private Constants

		/// <summary>
		/// These names must match what FromXml reads back. The XPath is evaluated from the document
		/// root, which is the SecuredRole element itself.
		/// </summary>
		private const string _elemRole = "SecuredRole";
		private const string _attrSageId = "SageId";
		private const string _xpathMembers = "./SecuredRole/RoleMembers";

		#endregion

		#region Private Members

		private string _sageId;
		private string _name;
		private PermissionItemCollection _permissions = new PermissionItemCollection();
		private RoleMemberCollection _roleMembers = new RoleMemberCollection();

		#endregion

		#region Constructors

		/// <summary>
		/// Default Constructor.
		/// </summary>
		public RoleSecurityItem()
		{
		}

		/// <summary>
		/// Initialize a RoleSecurityItem from an XML string.
		/// </summary>
		/// <param name="xml">XML.</param>
		/// <param name="getExtraSecurityInfoFromSecurityServices">
		/// If True, Sage Role calls are made to the security services to retrieve additional role info.
		/// </param>
		/// <exception cref="VelraZo.DMCommon.Exceptions.DMException"></exception>
		public RoleSecurityItem(string xml, bool getExtraSecurityInfoFromSecurityServices)
		{
			FromXml(xml, getExtraSecurityInfoFromSecurityServices);
		}

		/// <summary>
		/// Initialize a RoleSecurityItem from specific values.
		/// </summary>
		/// <param name="name">Role name.</param>
		/// <param name="sageId">Role Sage Id.</param>
		/// <param name="permissions">Role permissions.</param>
		/// <param name="roleMembers">Role members.</param>
		public RoleSecurityItem(string name, string sageId, PermissionItemCollection permissions, RoleMemberCollection roleMembers)
		{
			// The collections are kept as passed, not copied, so the caller and this item share
			// them.
			_name = name;
			_sageId = sageId;
			_permissions = permissions;
			_roleMembers = roleMembers;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Role name.
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		/// <summary>
		/// Role permissions.
		/// </summary>
		public PermissionItemCollection Permissions
		{
			get
			{
				return _permissions;
			}
			set
			{
				_permissions = value;
			}
		}

		/// <summary>
		/// Sage Id.
		/// </summary>
		public string SageId
		{
			get
			{
				return _sageId;
			}
			set
			{
				_sageId = value;
			}
		}

		/// <summary>
		/// Role Members.
		/// </summary>
		public RoleMemberCollection RoleMembers
		{
			get
			{
				return _roleMembers;
			}
			set
			{
				_roleMembers = value;
			}
		}

		/// <summary>
		/// Is a role or operator.
		/// </summary>
		public bool IsRole
		{
			get
			{
				// Always true, which marks this ISecurityItem as a role rather than an operator.
				return true;
			}
		}
		#endregion
    
		#region Public Methods

		/// <summary>
		/// Marshal into XML.
		/// </summary>
		/// <returns></returns>
		public string ToXml()
		{
			string permXml = "";
			if (_permissions != null)
			{
				permXml = _permissions.ToXml();
			}

			string memberXml = "";
			if (_roleMembers != null)
			{
				memberXml = _roleMembers.ToXml();
			}

			// The permission XML goes inside the start tag, so it must be attribute text with a
			// leading space. Members become child content, giving <SecuredRole SageId="id"
			// attributes>members</SecuredRole>.
			return String.Format(CultureInfo.InvariantCulture, "<{0} {1}=\"{2}\" {3}>{4}</{0}>",
				_elemRole, _attrSageId, _sageId, permXml, memberXml);
		}

		/// <summary>
		/// Load internal state from an XML string.
		/// </summary>
		/// <param name="xml">XML.</param>
		/// <param name="getExtraSecurityInfoFromSecurityServices">
		/// If True, Sage Role calls are made to the security services to retrieve 
        /// additional role info.
		/// </param>
		/// <exception cref="VelraZo.DMCommon.Exceptions.DMException"></exception>
		public void FromXml(string xml, bool getExtraSecurityInfoFromSecurityServices)
		{
			ArgumentValidator.ValidateNonEmptyString(xml, "xml", "RoleSecurityItem.FromXml");

			XmlTextReader xmlReader = new XmlTextReader(xml, System.Xml.XmlNodeType.Element, null);
			// Moves onto the root element so its SageId attribute can be read. The indexer gives
			// null when the attribute is missing.
			xmlReader.Read(); //Read Node

			_sageId = xmlReader[_attrSageId];

			// Permissions are read from the reader before the XPathDocument is built, because
			// building the document reads the reader onward.
			_permissions.FromXml(xmlReader);

			// The list is cleared first so a reload replaces the members rather than adding to
			// them. An absent or empty RoleMembers element leaves the list empty.
			_roleMembers.Clear();

			System.Xml.XPath.XPathDocument doc = new System.Xml.XPath.XPathDocument(xmlReader);
			System.Xml.XPath.XPathNavigator node = doc.CreateNavigator();
			System.Xml.XPath.XPathNavigator member = node.SelectSingleNode(_xpathMembers);

			if ((member != null) && (!string.IsNullOrEmpty(member.InnerXml)))
			{
				_roleMembers.FromXml(member.InnerXml);
			}

			// The XML carries no role name, so Name is only ever filled from the security cache.
			if (getExtraSecurityInfoFromSecurityServices)
			{
				//DM does not have a "name" for the Sage Role.
                
				SageRole sageRole = SageSecurityCache.GetSageRole(_sageId);
				// If the cache has no such role, Name keeps whatever value it had before.
				if (sageRole != null)
				{
					_name = sageRole.RoleName;
				}
			}
			else
			{
				// Without the lookup the name is blanked, so ToString returns an empty string.
				_name = "";
			}
		}

		/// <summary>
		/// String representation.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return _name;
		}

		/// <summary>
		/// Equality override to ensure content equality.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}

			// If parameter is null return false:
			RoleSecurityItem o = obj as RoleSecurityItem;
			if (o == null)
				return false;

			return (o.IsRole == IsRole &&
				o.Name == Name &&
				o.Permissions == Permissions &&
				o.RoleMembers == RoleMembers &&
				o.SageId == SageId);
		}

		/// <summary>
		/// Inequality override.
		/// </summary>
		/// <param name="role1"></param>
		/// <param name="role2"></param>
		/// <returns></returns>
		public static bool operator !=(RoleSecurityItem role1, RoleSecurityItem role2)
		{
			return !(role1 == role2);
		}

		/// <summary>
		/// Equality override.
		/// </summary>
		/// <param name="role1"></param>
		/// <param name="role2"></param>
		/// <returns></returns>
		public static bool operator ==(RoleSecurityItem role1, RoleSecurityItem role2)
		{
			// object.Equals treats two nulls as equal and one null as unequal, and otherwise calls
			// Equals. Writing role1 == null here would recurse.
			return object.Equals(role1, role2);
		}

		/// <summary>
		/// Hashcode override.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			//the type is not important for the hashcode as the SageIds are in the same key space for ops and roles
			if (SageUser.IsSageIdValid(SageId))
			{
				//Returns a 32-bit signed integer hash code based on the value of the individual components of the GUID
				Guid sid = new Guid(SageId);
				return sid.GetHashCode();
			}
			else
			{
				//Return 32 bit hash from a signed integer (which will have been passed in as int32 anyway) 
				return Convert.ToInt32(SageId, CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// Clone interface.
		/// </summary>
		/// <returns></returns>
		public virtual object Clone()
		{
			// Clone needs both collections to be non-null, unlike ToXml, which skips null ones.
			RoleSecurityItem item = new RoleSecurityItem();
			item.Name = Name;
			item.RoleMembers = (RoleMemberCollection)(RoleMembers.Clone());
			item.Permissions = (PermissionItemCollection)(Permissions.Clone());
			item.SageId = SageId;
			return item;
		}
		#endregion
	}
}
