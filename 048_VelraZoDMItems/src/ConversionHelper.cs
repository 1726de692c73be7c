using Sage.Diagnostics;
using VelraZo.DMSecurityManager;

namespace VelraZo.DMItems
{
    public static class ConversionHelper
    {
        /// <summary>
        /// Converts a SageUserCollection into a RoleMemberCollection, the latter of which
        /// is for use in a DocumentType's Users/Roles property collection
        /// </summary>
        public static RoleMemberCollection GetRoleMemberCollectionFromSageUserCollection(SageUserCollection sageUsers)
        {
            // A null collection is rejected here before any member is built.
            ArgumentValidator.ValidateNonNullReference(sageUsers, "sageUsers", "ConversionHelper.GetRoleMemberCollectionFromSageUserCollection");

            RoleMemberCollection roleMembers = new RoleMemberCollection();
            RoleMember          roleMember;

            foreach (SageUser user in sageUsers)
            {
                roleMember = new RoleMember(user.SageUserName, user.SageUserId);
                // Members are keyed by SageId, so two users with the same SageId will collide in
                // the collection. Null or empty input passes validation; empty input yields an
                // empty collection.
                roleMembers.Add(roleMember.SageId, roleMember);
            }

            return roleMembers;
        }
    }
}
