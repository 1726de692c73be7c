/*
 * Decides whether a user is an administrator. It scans the members of each administrator role in
 * turn and returns true at the first member whose name matches.
 */
using System;
using System.Data;
using Sage.Business.Security;

namespace Sage.Business.CRE
{
    /// <summary>
    /// The suite's administrator roles: a user is an administrator when a member of either.
    /// </summary>
    public static class AdministratorRole
    {
        public static readonly string[] RoleNames = { "Security Administrator", "Application Administrator" };

        public static bool UserIsAdministrator(string userName)
        {
            EntityService es = new EntityService();
            RoleDecoder roles = new RoleDecoder(es);
            foreach (string roleName in RoleNames)
            {
                // Each role name is first turned into an id, then that role's member rows are
                // fetched. Names are compared ignoring case, so "ADMIN" matches "admin".
                foreach (DataRow member in es.UsersOfRole(roles.GetIdFromName(roleName)).Rows)
                {
                    if (string.Equals(member[EntityService.UserName] as string, userName, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
