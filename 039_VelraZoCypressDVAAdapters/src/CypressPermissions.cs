using System;

namespace VelraZo.CypressDVAAdapters
{
    /// <summary>
    /// Permission flags of a role or user on a vault object. Written in import XML as four or more
    /// hex digits (CypressPermissionsHelper); bit 0x4000 marks an override and has no name here.
    /// </summary>
    [Flags]
    public enum CypressPermissions
    {
        None = 0,
        Zero = 0,
        Read = 0x1,
        Add = 0x2,
        Update = 0x4,
        Modify = 0x8,
        Borrow = 0x10,
        Stock = 0x20,
        Annotation = 0x40,
        Checkin = 0x80,
        Checkout = 0x100,
        History = 0x200,
        Open = 0x400,
        Write = 0x800,
        Availability = 0x1000,
        Browse = 0x2000,
        Create = 0x8000,
        Monitor = 0x10000,
        ReadRole = 0x20000,
        WriteRole = 0x40000,
        DeleteRole = 0x80000,
        CopyRole = 0x100000,
        ControlRole = 0x200000,
        AppendRole = 0x400000,
        ExecuteRole = 0x800000,
        OwnerSecurity = 0x1000000,
        /// <summary>Every right on documents (not the role administration rights).</summary>
        AllRights = Read | Add | Update | Modify | Borrow | Stock | Annotation | Checkin | Checkout | History | Open | Write | Availability | Browse | Create | Monitor
    }

    /// <summary>When a recipient or inbox sends the sender a notification.</summary>
    public enum SenderNotification
    {
        None,
        Always,
        Default,
        Never,
        Email
    }

    /// <summary>The kind of a vault role as the DM settings use it; SUPER is the vault's super role.</summary>
    public enum CypressRoleType
    {
        DM_ONLY,
        SUPER,
        DocTypeCollection
    }
}
