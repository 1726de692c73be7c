using System;

namespace VelraZo.DMItems
{
    /// <summary>
    /// Types of security permissions that can be granted in DM
    /// </summary>
    public enum DmSecurityPermissionTypes
    {
        /// <summary>
        /// The numeric values are fixed, so renumbering changes what stored permissions mean.
        /// </summary>
        PermissionNone    = 0,
        PermissionAccess  = 1,
        PermissionRead    = 2,
        PermissionWrite   = 3,
        PermissionClone   = 4,
        PermissionDelete  = 5,
        PermissionSecure  = 6,
        PermissionQuery   = 7,
        PermissionRoute   = 8,
        // The names the callers (047, 049, 006) use: the same permissions under their own names,
        // and the permissions of queues, document files and document types.
        NotSet = PermissionNone, Access = PermissionAccess, Read = PermissionRead, DmRead = PermissionRead,
        Query = PermissionQuery, Route = PermissionRoute, TransferOwnership = PermissionSecure,
        Use = 9, Dispatch, QueueMaintenance, View, OpenObject, Classification, ModifyDocuments,
        ModifyDocumentLevelSecurity, ModifyDocumentLevelSecurityPlusFile, SecurityInvokable,
        BatchDialogInvokable, DocumentTypeExecutePermission
    }

    /// <summary>
    /// Entries must be cloneable and must round-trip through ToXml and FromXml.
    /// </summary>
    public interface ISecurityItem : System.ICloneable
    {
        string Name { get; set ; }
        PermissionItemCollection Permissions { get ; set ;}
        string SageId { get; set; }
        bool IsRole { get; }

        string ToXml();
        /// <summary>
        /// Lightweight implementation adequate for creation of binary members with 'items'
        /// </summary>
        void FromXml(string xml, bool getExtraSecurityInfoFromSecurityServices);
       
        /// <summary>
        /// Redeclared with new so implementers must supply their own equality for security entries.
        /// </summary>
        new bool Equals(object obj);
    }
}
