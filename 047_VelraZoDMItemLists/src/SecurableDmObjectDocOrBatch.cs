using VelraZo.DMItems;
using System.Collections.Generic;

namespace VelraZo.DMItemLists
{
    /// <summary>
    /// Represents the Document node, Batch node or both.
    /// </summary>
    public class SecurableDmObjectDocOrBatch : ISecurableDmObject
    {
        /// <summary>
        /// These three fields are never assigned, so every default document or batch permission is
        /// false.
        /// </summary>
        private bool _defaultQueryPerm;
        private bool _defaultRoutePerm;
        private bool _defaultSecurePerm;

        #region ISecurableDmObject Members
        /// <summary>
        /// Returns the text of the top-level node or for the root node
        /// for the item list.
        /// </summary>
        public string Name
        {
            get
            {
                return Resources.msgSecurableObjectTypeDocuments;
            }
        }

        public List<string> GetSecurableItems()
        {
            List<string> sc = new List<string>();
            sc.Add(Resources.msgSecurableObjectTypeDocuments);

            return sc;
        }

        /// <summary>
        /// Returns a collection that contains PermissionItem objects.
        /// </summary>
        public PermissionItemCollection GetDefaultPermissions()
        {
            return InternalGetPermissions(_defaultQueryPerm, _defaultRoutePerm, _defaultSecurePerm, false);
        }

        /// <summary>
        /// Returns a collection that contains PermissionItem objects.
        /// </summary>
        public PermissionItemCollection GetDefaultPermissions(bool readOnly)
        {
            return InternalGetPermissions(_defaultQueryPerm, _defaultRoutePerm, _defaultSecurePerm, readOnly);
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
            // Passes true as the third argument, unlike the queue variant, which passes false.
            PermissionItem item = new PermissionItem(secType, hasPermission, true, readOnly);
            perms.Add(item.PermissionTypeAsString, item);
        }

        /// <summary>
        /// Returns a collection that contains PermissionItem objects.
        /// </summary>
        private PermissionItemCollection InternalGetPermissions(
            bool hasQueryPerm, bool hasRoutePerm, bool hasSecurePerm, bool readOnly)
        {
            PermissionItemCollection perms = new PermissionItemCollection();
            AddPermissionToCollection(perms, DmSecurityPermissionTypes.Query, hasQueryPerm, readOnly);
            AddPermissionToCollection(perms, DmSecurityPermissionTypes.Route, hasRoutePerm, readOnly);
            // TransferOwnership takes the secure default, so securing a document is expressed as
            // transfer of ownership.
            AddPermissionToCollection(perms, DmSecurityPermissionTypes.TransferOwnership, hasSecurePerm, readOnly);
            return perms;
        }
    }
}
