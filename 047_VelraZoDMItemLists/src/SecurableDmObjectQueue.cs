using VelraZo.DMItems;
using System.Collections.Generic;

namespace VelraZo.DMItemLists
{
    /// <summary>
    /// Represents the "Queue Permissions" node.
    /// </summary>
    public class SecurableDmObjectQueue : ISecurableDmObject
    {
        /// <summary>
        /// Never assigned, so it stays false and the defaults grant no queue permission.
        /// </summary>
        private bool _defaultAccessPermission;

        #region ISecurableDmObject Members

        /// <summary>
        /// Returns the text of the top-level node or for the root node
        /// for the item list.
        /// </summary>
        public string Name
        {
            get
            {
               return Resources.msgSecurableObjectTypeQueues;
            }
        }

        /// <summary>
        /// A single entry, the same localized text as Name.
        /// </summary>
        public List<string> GetSecurableItems()
        {
            List<string> sc = new List<string>();
            sc.Add(Resources.msgSecurableObjectTypeQueues);

            return sc;
        }

        /// <summary>
        /// Returns a collection that contains PermissionItem objects.
        /// </summary>
        public PermissionItemCollection GetDefaultPermissions()
        {
            return InternalGetPermissions(_defaultAccessPermission, false);
        }

        /// <summary>
        /// Returns a collection that contains PermissionItem objects.
        /// </summary>
        public PermissionItemCollection GetDefaultPermissions(bool readOnly)
        {
            // readOnly only marks the items; every permission still takes the same default value.
            return InternalGetPermissions(_defaultAccessPermission, readOnly);
        }
        #endregion

        /// <summary>
        /// To string
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }

        private void AddPermissionToCollection(
            PermissionItemCollection perms,
            DmSecurityPermissionTypes secType,
            bool hasPermission, bool readOnly)
        {
            // The third argument is false here, where the document and batch variant passes true.
            PermissionItem item = new PermissionItem(secType,hasPermission,false, readOnly);
            // Keyed by permission type name, so adding the same type twice would collide in the
            // collection.
            perms.Add(item.PermissionTypeAsString, item);
        }

        /// <summary>
        /// Returns a collection that contains PermissionItem objects.
        /// </summary>
        private PermissionItemCollection InternalGetPermissions(bool hasPermission, bool readOnly)
        {
            // All four queue permissions share one default value.
            PermissionItemCollection perms = new PermissionItemCollection();
            AddPermissionToCollection(perms, DmSecurityPermissionTypes.Access,hasPermission, readOnly);
            AddPermissionToCollection(perms, DmSecurityPermissionTypes.Dispatch, hasPermission, readOnly);
            AddPermissionToCollection(perms, DmSecurityPermissionTypes.QueueMaintenance, hasPermission, readOnly);
            AddPermissionToCollection(perms, DmSecurityPermissionTypes.TransferOwnership, hasPermission, readOnly);
            return perms;
        }
    }
}
