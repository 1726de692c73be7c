/*
 * SecurableDmObjectOperatorLevel describes one fixed securable object class for operator-level
 * permissions. It gives a display name, a list with one securable item, and a permission
 * collection that holds a single Use entry. Both GetDefaultPermissions overloads build that
 * collection through InternalGetPermissions, and they differ only in the read-only flag.
 */
using System.Collections.Generic;
using VelraZo.DMItems;

namespace VelraZo.DMItemLists
{
	/// <summary>
	/// Represents permissions available for Sage users.
	/// </summary>
	/// <remarks>
	/// This class does not derive from the ListBase class as this would allow a
	/// the class users to add/remove/modify the permissions collection. ListBase
	/// would not allow a cleanly defined, fixed collection of permissions.
	/// </remarks>
	public class SecurableDmObjectOperatorLevel : ISecurableDmObject
	{
		/// <summary>
		/// Not assigned anywhere in this class, so it keeps the bool default of false, and both
		/// GetDefaultPermissions overloads pass false as hasPermission.
		/// </summary>
		private bool _defaultAccessPermission;

		/// <summary>
		/// Name of the securable object class, appearing when administering a user's permissions.
		/// </summary>
		public string Name
		{
			// Comes from the resource file, so its text follows whatever localized resources are
			// loaded; ToString returns the same value.
			get { return Resources.msgSecurableObjectTypeOperatorLevel; }
		}

		/// <summary>
		/// Gets the securable items for operator-level permissions
		/// </summary>
		/// <returns>List of strings that name the securable objects</returns>
		public List<string> GetSecurableItems()
		{
			// A new list is built on each call, so callers can change it without affecting later
			// calls.
			List<string> permissions = new List<string>();
			//All DocuShare users have access to this securable object item.

			//OLD DS PERMISSIONS: when a users operator id was created, we added all permissions for the user.
			//DOCUSHARE for Sage PERMISSIONS: when a user is created they only have access to the securable item Docushare.
			//. Any other permissions are added though Settings when he/she uses that specific functionality.
			//. In the securable hierarchy the lowest level should be at the securable item level without any permissions.
			//. Adding explicit NONE permissions isn't necessary because this is the basic behavior. Right room for a new user is NONE.
			permissions.Add(Resources.msgSecurableObjectDocument);

			// The list always holds exactly one entry, the msgSecurableObjectDocument resource
			// string.
			return permissions;
		}

		/// <summary>
		/// Gets the default permissions for a single item in this class.
		/// </summary>
		/// <returns>PermissionItemCollection object loaded with securable items at some default permission level</returns>
		public PermissionItemCollection GetDefaultPermissions()
		{
			// The same as calling the overload with readOnly set to false.
			return InternalGetPermissions(_defaultAccessPermission, false);
		}

		/// <summary>
		/// Gets the default permissions for a single item in this class.
		/// </summary>
		/// <param name="readOnly">Determines whether the Operator will have read/write or read-only permissions for this securable item</param>
		/// <returns>PermissionItemCollection object loaded with securable items at some default permission level</returns>
		public PermissionItemCollection GetDefaultPermissions(bool readOnly)
		{
			// Only the readOnly flag changes what is produced; the permission value still comes
			// from _defaultAccessPermission.
			return InternalGetPermissions(_defaultAccessPermission, readOnly);
		}

		/// <summary>
		/// Returns the name of this object type
		/// </summary>
		/// <returns>The name of the object type</returns>
		public override string ToString()
		{
			// Lets an instance show its localized Name wherever it is turned into a string, for
			// example in a list control.
			return Name;
		}

		#region Private Methods

		/// <summary>
		/// A new collection is built on every call, holding one Use item keyed by its
		/// PermissionTypeAsString. The third constructor argument is always false here.
		/// </summary>
		private PermissionItemCollection InternalGetPermissions(bool hasPermission, bool readOnly)
		{
			PermissionItemCollection permissions = new PermissionItemCollection();

			//Prior to using the Securable Object Security model in DocuShare for Sage, the Operator Manager menu item was enabled for
			//all users. Now users need permissions to be able to use the menu item.
			PermissionItem permissionItem = new PermissionItem(DmSecurityPermissionTypes.Use, hasPermission, false, readOnly);
			// The item's own type string is used as the key, so the collection cannot receive two
			// entries of the same permission type from this method.
			permissions.Add(permissionItem.PermissionTypeAsString, permissionItem);

			return permissions;
		}

		#endregion
	}
}
