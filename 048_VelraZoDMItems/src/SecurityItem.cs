using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Sage.Diagnostics;

namespace VelraZo.DMItems
{
	/// <summary>
	/// Container object for Operators/Roles.
	/// Used as a transport type to the DM security interface, and from the GUI.
	/// </summary>
	public class SecurityItem : ICloneable
	{
		#region Private Constants

		/// <summary>
		/// The paths are evaluated from the document root, which is the Security element.
		/// </summary>
		private const string _elemSecurity = "Security";
		private const string _xpathOperators = "./Security/SecuredOperators";
		private const string _xpathRoles = "./Security/SecuredRoles";

		#endregion

		#region Private Members

		private SecurityItemCollection _opSecurity = new SecurityItemCollection();
		private SecurityItemCollection _roleSecurity = new SecurityItemCollection();

		#endregion

		#region Constructors

		/// <summary>
		/// Default Constructor.
		/// </summary>
		public SecurityItem()
		{
		}

		/// <summary>
		/// Initialize a SecurityItem from an XML string.
		/// </summary>
		/// <param name="xml">XML.</param>
		/// <param name="getExtraSecurityInfoFromSecurityServices">
		/// If True, the known Sage users/roles are queried from the security services.
		/// This is slow.  Instead, the domain/logonid is queried and the security services functions are used by DM directly.
		/// </param>
		/// <exception cref="VelraZo.DMCommon.Exceptions.DMException"></exception>
		public SecurityItem(string xml, bool getExtraSecurityInfoFromSecurityServices)
		{
			FromXml(xml, getExtraSecurityInfoFromSecurityServices);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Operator security information.
		/// </summary>
		public SecurityItemCollection SecuredOperators
		{
			get
			{
				return _opSecurity;
			}
			set
			{
				_opSecurity = value;
			}
		}

		/// <summary>
		/// Roles security information.
		/// </summary>
		public SecurityItemCollection SecuredRoles
		{
			get
			{
				return _roleSecurity;
			}
			set
			{
				_roleSecurity = value;
			}
		}

		/// <summary>
		/// Get the security union for this security item (excluding no one in particular).
		/// </summary>
		public SecurityItemCollection SecurityUnion
		{
			get
			{
				// Null ids exclude nobody.
				return InternalGetSecurityUnion(null, null);
			}
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Get the security union for this security item (excluding one user or role).
		/// </summary>
		/// <param name="sageUserIdToExclude"></param>
		/// <param name="sageRoleIdToExclude"></param>
		/// <returns></returns>
		public SecurityItemCollection GetSecurityUnionExcluding(string sageUserIdToExclude, string sageRoleIdToExclude)
		{
			return InternalGetSecurityUnion(sageUserIdToExclude, sageRoleIdToExclude);
		}

		/// <summary>
		/// Marshal into XML.
		/// </summary>
		/// <returns></returns>
		public string ToXml()
		{
			string opXml = "";
			// Empty collections are left out entirely, so an item with neither serialises as
			// <Security></Security>.
			if (_opSecurity != null && _opSecurity.Count > 0)
			{
				opXml = _opSecurity.ToXml();
			}

			string roleXml = "";
			if (_roleSecurity != null && _roleSecurity.Count > 0)
			{
				roleXml = _roleSecurity.ToXml();
			}

			return String.Format(CultureInfo.InvariantCulture, "<{0}>{1}{2}</{0}>",
				_elemSecurity, opXml, roleXml);
		}

		/// <summary>
		/// Load internal state from an XML string.
		/// </summary>
		/// <param name="xml">XML.</param>
		/// <param name="getExtraSecurityInfoFromSecurityServices">
		/// If True, the known Sage users/roles are queried from the security services.
		/// This is slow.  Instead, the domain/logonId is queried and the security services functions are used by DM directly.
		/// </param>
		/// <exception cref="VelraZo.DMCommon.Exceptions.DMException"></exception>
		public void FromXml(string xml, bool getExtraSecurityInfoFromSecurityServices)
		{
			ArgumentValidator.ValidateNonEmptyString(xml, "xml", "SecurityItem.FromXml");
		
			XmlTextReader xmlReader = new XmlTextReader(xml, System.Xml.XmlNodeType.Element, null);
			// Moves onto the Security element before the document is built, so the XPaths start
			// from it.
			xmlReader.Read(); //Read Node

			System.Xml.XPath.XPathDocument doc = new System.Xml.XPath.XPathDocument(xmlReader);
			System.Xml.XPath.XPathNavigator node = doc.CreateNavigator();
			System.Xml.XPath.XPathNavigator ops = node.SelectSingleNode(_xpathOperators);

			// A missing section leaves that collection as it was. It is not cleared, so reusing an
			// instance keeps its old entries.
			if (ops != null)
			{
				// OuterXml passes the section element itself, not only its children.
				_opSecurity.FromXml(ops.OuterXml, getExtraSecurityInfoFromSecurityServices);
			}

			System.Xml.XPath.XPathNavigator roles = node.SelectSingleNode(_xpathRoles);
			if (roles != null)
			{
				_roleSecurity.FromXml(roles.OuterXml, getExtraSecurityInfoFromSecurityServices);
			}
		}

		/// <summary>
		/// Get the SecurityItemCollection corresponding to the type being passed in.
		/// </summary>
		/// <param name="isRole"></param>
		/// <returns></returns>
		public SecurityItemCollection GetSecurityItemCollectionForType(bool isRole)
		{
			if (isRole)
			{
				return _roleSecurity;
			}
			else
			{
				return _opSecurity;
			}
		}

		/// <summary>
		/// Can be used to ensure all SecurityItems and Roles are secured with non-readonly permissions.
		/// This only tests if you have security-xml for operators... otherwise it can be meaningless.
		/// </summary>
		/// <returns>Returns true if at least one Op or role is securd with non-readonly permisions.</returns>
		public bool IsSecuredByAtLeastOneNPO
		{
			get
			{
				// Only operators appear in the union, so roles count only through members that are
				// also in SecuredOperators. With no operator entries this is false, whatever the
				// roles hold.
				foreach (ISecurityItem secItem in SecurityUnion)
				{
					if (secItem.Permissions.HasANonReadOnlyPerm())
						return true;
				}
				return false;
			}
		}
		#endregion

		#region Public Operators

		/// <summary>
		/// Performs a deep copy of this object.
		/// </summary>
		/// <returns></returns>
		public virtual object Clone()
		{
			SecurityItem item = new SecurityItem();
			item.SecuredOperators = (SecurityItemCollection)(SecuredOperators.Clone());
			item.SecuredRoles = (SecurityItemCollection)(SecuredRoles.Clone());
			return item;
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
			SecurityItem o = obj as SecurityItem;
			if (o == null)
				return false;

			return (o.SecuredOperators == SecuredOperators &&
				o.SecuredRoles == SecuredRoles);
		}

		/// <summary>
		/// Inequality override.
		/// </summary>
		/// <param name="item1"></param>
		/// <param name="item2"></param>
		/// <returns></returns>
		public static bool operator !=(SecurityItem item1, SecurityItem item2)
		{
			return !(item1 == item2);
		}

		/// <summary>
		/// Equality override.
		/// </summary>
		/// <param name="item1"></param>
		/// <param name="item2"></param>
		/// <returns></returns>
		public static bool operator ==(SecurityItem item1, SecurityItem item2)
		{
			return object.Equals(item1, item2);
		}

		/// <summary>
		/// Hashcode override.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			return _opSecurity.GetHashCode() ^ _roleSecurity.GetHashCode();
		}

		#endregion

		#region Private Helper Methods

		/// <summary>
		/// Roles only add to operators already in the list and never create entries. For example,
		/// operator U has Read false, and role R lists members U and V with Read and Write true.
		/// The result gives U Read true and a new Write true, and V does not appear.
		/// </summary>
		private SecurityItemCollection InternalGetSecurityUnion(string sageUserIdToExclude, string sageRoleIdToExclude)
		{
			SecurityItemCollection secUnion = (SecurityItemCollection)_opSecurity.Clone();

			//remove the user who we're doing the exclusion for (look-up may fail)
			if (!string.IsNullOrEmpty(sageUserIdToExclude) && secUnion.Contains(sageUserIdToExclude))
			{
				// Removing the excluded user first also stops roles from granting it anything
				// below, since role permissions are merged only into listed operators.
				secUnion.Remove(sageUserIdToExclude);
			}

			//merge the permissions of all roles into their listed members
			foreach (ISecurityItem role in _roleSecurity)
			{
				// Entries that are not RoleSecurityItem are skipped.
				RoleSecurityItem roleItem = role as RoleSecurityItem;
				if (roleItem != null)
				{
					// A null or empty role id excludes no role.
					if (string.IsNullOrEmpty(sageRoleIdToExclude) || roleItem.SageId != sageRoleIdToExclude)
					{
						foreach (RoleMember roleMember in roleItem.RoleMembers)
						{
							foreach (PermissionItem permItem in roleItem.Permissions)
							{
								// Only granted role permissions are merged, so a role can never
								// take a permission away from an operator.
								if (roleItem.RoleMembers.Contains(roleMember.SageId) && permItem.HasPermission == true)
								{
									//if we already have this operator listed, so do an additive merge (only overriding if new perms are 'trued')
									if (secUnion.Contains(roleMember.SageId))
									{
										if (secUnion[roleMember.SageId].Permissions.Contains(permItem.PermissionType))
										{
											// An existing permission is only ever raised from
											// false to true.
											if (secUnion[roleMember.SageId].Permissions[permItem.PermissionType].HasPermission == false)
											{
												secUnion[roleMember.SageId].Permissions[permItem.PermissionType].HasPermission = true;
											}
										}
										else
										{
											//just add the new
											secUnion[roleMember.SageId].Permissions.Add(permItem.PermissionTypeAsString, permItem);
											// The added item already has HasPermission true, since
											// only granted permissions reach this point.
											secUnion[roleMember.SageId].Permissions[permItem.PermissionType].HasPermission = true;
										}
									}
								}
							}
						}
					}
				}
			}

			return secUnion;
		}
		#endregion
	}
}
