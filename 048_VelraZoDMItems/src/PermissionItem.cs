using System;
using System.Globalization;
using System.Collections.Generic;
using VelraZo.DMCommon;

namespace VelraZo.DMItems
{
	/// <summary>
	/// A permission item for object security; representing one type and access.
	/// </summary>
	[Serializable()]
	public class PermissionItem : ICloneable
	{
		#region Private Members

		private DmSecurityPermissionTypes _permType;
		private bool _hasPermission;

		#endregion

		#region Private Constants

		private const string _permissionName = "Permission";

		private static List<string> _permissionTypeAttrNames = null;
		private bool _readOnly;
		private bool _isPermOverride;

		#endregion

		#region Constructors

		/// <summary>
		/// Initialize a new PermissionItem from specific values.
		/// </summary>
		/// <param name="permType">The permission type.</param>
		/// <param name="hasPermission">Do you have this permission (true/false).</param>
		/// <param name="isPermOverride">Is this permission overriden with a default value (e.g. global role).</param>
		public PermissionItem(DmSecurityPermissionTypes permType, bool hasPermission, bool isPermOverride)
		{
			// Items made by this constructor are not read-only.
			InitPerms(permType, hasPermission, isPermOverride, false);
		}

		/// <summary>
		/// Initialize a new PermissionItem from specific values.
		/// </summary>
		/// <param name="permType"></param>
		/// <param name="hasPermission"></param>
		/// <param name="isPermOverride"></param>
		/// <param name="readOnly"></param>
		public PermissionItem(DmSecurityPermissionTypes permType, bool hasPermission, bool isPermOverride, bool readOnly)
		{
			InitPerms(permType, hasPermission, isPermOverride, readOnly);
		}

		#endregion

		#region Properties

		/// <summary>
		/// The type of the permission; e.g. Read, Write, etc.
		/// </summary>
		public DmSecurityPermissionTypes PermissionType
		{
			get
			{
				return _permType;
			}
			set
			{
				_permType = value;
			}
		}

		/// <summary>
		/// The type of the permission as a string.
		/// </summary>
		public string PermissionTypeAsString
		{
			get
			{
				// The getter gives resource text, while the setter parses the fixed English names.
				// A round trip keeps the type only when the resource text equals those names;
				// other enum names parse as themselves, and anything else becomes PermissionNone.
				return GetPermissionTypeForEnum(_permType);
			}
			set
			{
				_permType = GetPermissionEnumForString(value);
			}
		}

		/// <summary>
		/// Do you have this permission (true/false).
		/// </summary>
		public bool HasPermission
		{
			get
			{
				return _hasPermission;
			}
			set
			{
				_hasPermission = value;
			}
		}

		/// <summary>
		/// A list of the attribute names used for permissions in XML;
		/// they are construected from the permission type name, with a prefix.
		/// </summary>
		public static List<string> PermissionTypeAttrNames
		{
			get
			{
				// The list is built on first use, and the same instance is returned to every
				// caller, so a change made by one caller is seen by all.
				if (_permissionTypeAttrNames == null)
				{
					// These names are fixed, while GetElementNameForPermissionType builds names
					// from resource text. The two agree only when that text is Access, Clone,
					// Delete and so on.
					_permissionTypeAttrNames = new List<string>();
					_permissionTypeAttrNames.Add("PermissionAccess");
					_permissionTypeAttrNames.Add("PermissionClone");
					_permissionTypeAttrNames.Add("PermissionDelete");
					_permissionTypeAttrNames.Add("PermissionQuery");
					_permissionTypeAttrNames.Add("PermissionRead");
					_permissionTypeAttrNames.Add("PermissionRoute");
					_permissionTypeAttrNames.Add("PermissionSecure");
					_permissionTypeAttrNames.Add("PermissionWrite");
				}
				return _permissionTypeAttrNames;
			}
		}

		/// <summary>
		/// Is the item read only? They cannot be set for read-only items
		/// as we don't allow updating of permissions where the space is read-only.
		/// </summary>
		public bool ReadOnly
		{
			get
			{
				return _readOnly;
			}
			set
			{
				_readOnly = value;
			}
		}

		/// <summary>
		/// Indicates if this permission overrides its default settings, e.g. member of global roles.
		/// </summary>
		public bool IsPermOverride
		{
			get
			{
				return _isPermOverride;
			}
			set
			{
				_isPermOverride = value;
			}
		}

		#endregion

		#region Public Methods
		/// <summary>
		/// Gets the string representation of the permission; e.g. "Read"
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return GetPermissionTypeForEnum(_permType);
		}

		/// <summary>
		/// Static helper to get the permission taype for an enum.
		/// </summary>
		/// <param name="permType"></param>
		/// <returns></returns>
		public static string GetPermissionTypeForEnum(DmSecurityPermissionTypes permType)
		{
			switch (permType)
			{
				case DmSecurityPermissionTypes.PermissionAccess:
					return Resources.msgPermissionAccess;
				case DmSecurityPermissionTypes.PermissionClone:
					return Resources.msgPermissionClone;
				case DmSecurityPermissionTypes.PermissionDelete:
					return Resources.msgPermissionDelete;
				case DmSecurityPermissionTypes.PermissionQuery:
					return Resources.msgPermissionQuery;
				case DmSecurityPermissionTypes.PermissionRead:
					return Resources.msgPermissionRead;
				case DmSecurityPermissionTypes.PermissionRoute:
					return Resources.msgPermissionRoute;
				case DmSecurityPermissionTypes.PermissionSecure:
					return Resources.msgPermissionSecure;
				case DmSecurityPermissionTypes.PermissionWrite:
					return Resources.msgPermissionWrite;
				default:
					// PermissionNone gives "None"; the other permissions give their enum name.
					return permType == DmSecurityPermissionTypes.PermissionNone ? "None" : permType.ToString();
			}
		}

		/// <summary>
		/// Gets the enum representation of a permission value.
		/// </summary>
		/// <param name="permType"></param>
		/// <returns></returns>
		public static DmSecurityPermissionTypes GetPermissionEnumForString(string permType)
		{
			// Matching is exact and case-sensitive. Null and unknown strings fall to the default
			// and give PermissionNone.
			switch (permType)
			{
				case "Access":
					return DmSecurityPermissionTypes.PermissionAccess;
				case "Clone":
					return DmSecurityPermissionTypes.PermissionClone;
				case "Delete":
					return DmSecurityPermissionTypes.PermissionDelete;
				case "Query":
					return DmSecurityPermissionTypes.PermissionQuery;
				case "Read":
					return DmSecurityPermissionTypes.PermissionRead;
				case "Route":
					return DmSecurityPermissionTypes.PermissionRoute;
				case "Secure":
					return DmSecurityPermissionTypes.PermissionSecure;
				case "Write":
					return DmSecurityPermissionTypes.PermissionWrite;
				default:
					DmSecurityPermissionTypes other;
					return Enum.TryParse(permType, out other) ? other : DmSecurityPermissionTypes.PermissionNone;
			}
		}

		/// <summary>
		/// Gets an element name to use for a permission type; e.g. the element name we use for a 
		/// read permission type is "PermissionRead".
		/// </summary>
		/// <param name="permType"></param>
		/// <returns></returns>
		public static string GetElementNameForPermissionType(DmSecurityPermissionTypes permType)
		{
			// For example, with "Read" as the resource text for PermissionRead, this gives
			// "PermissionRead".
			return String.Format(CultureInfo.InvariantCulture, "{0}{1}", _permissionName, GetPermissionTypeForEnum(permType));
		}

		/// <summary>
		/// Gets the type of permission for an element name; e.g. "PermissionRead" would return "Read".
		/// </summary>
		/// <param name="elementName"></param>
		/// <returns></returns>
		public static string GetPermissionTypeForElementName(string elementName)
		{
			// Returns null when the name does not contain "Permission". A null name throws.
			string elem = null;
			//elementNames must start with "Permission"
			int start = elementName.IndexOf(_permissionName);
			if (start != -1)
			{
				//get the substring after "Permission"
				elem = elementName.Substring(_permissionName.Length);
			}
			return elem;
		}

		/// <summary>
		/// Return the type as an XML attribute and value.
		/// </summary>
		/// <returns></returns>
		public string ToXml()
		{
			// The leading space lets several items be joined into one start tag. bool.ToString
			// writes "True" or "False".
			return String.Format(CultureInfo.InvariantCulture, " {0}=\"{1}\"",
				GetElementNameForPermissionType(PermissionType),
				HasPermission.ToString());
		}
		#endregion

		#region Public Operators

		/// <summary>
		/// Performs a deep copy of this object.
		/// </summary>
		/// <returns></returns>
		public virtual object Clone()
		{
			// All four fields are copied, and the result shares nothing with this item.
			return new PermissionItem(this.PermissionType, this.HasPermission,
									  this.IsPermOverride, this.ReadOnly);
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
			PermissionItem o = obj as PermissionItem;
			if (o == null)
				return false;

			// Every field takes part in equality, while GetHashCode uses only the type. Items
			// equal here always share a type, so their hashes match.
			return (o.HasPermission == HasPermission &&
				o.IsPermOverride == IsPermOverride &&
				o.PermissionType == PermissionType &&
				o.ReadOnly == ReadOnly);
		}

		/// <summary>
		/// Inequality override.
		/// </summary>
		/// <param name="oper1"></param>
		/// <param name="oper2"></param>
		/// <returns></returns>
		public static bool operator !=(PermissionItem oper1, PermissionItem oper2)
		{
			return !(oper1 == oper2);
		}

		/// <summary>
		/// Equality override.
		/// </summary>
		/// <param name="oper1"></param>
		/// <param name="oper2"></param>
		/// <returns></returns>
		public static bool operator ==(PermissionItem oper1, PermissionItem oper2)
		{
			return object.Equals(oper1, oper2);
		}

		/// <summary>
		/// Hashcode override.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			return PermissionType.GetHashCode();
		}
		#endregion

		#region Private Methods

		#region constructors

		private void InitPerms(DmSecurityPermissionTypes permType, bool hasPermission, bool isPermOverride, bool readOnly)
		{
			_permType = permType;
			_hasPermission = hasPermission;
			_isPermOverride = isPermOverride;
			_readOnly = readOnly;
		}

		#endregion

		#endregion
	}
}
