/*
 * Reads and sets per-document security for roles and users by calling the Dva object directly
 * rather than exporting XML. The getters turn the parallel arrays that Dva returns through out
 * parameters into keyed collections, converting each permission integer with
 * CypressPermissionsHelper. The setters convert back and make one Dva call per entry, and the
 * clear methods remove a single role or user entry.
 */
using System;
using Cypress.DVA;
using Sage.Diagnostics;
using VelraZo.DMCommon;

namespace VelraZo.CypressDVAAdapters
{
    /// <summary>Reads and sets the role and user entries of one document's (or batch's) security.</summary>
    public class CypressDvaAdapterSecurity : CypressDvaAdapterBase
    {
        public CypressDvaAdapterSecurity(CypressDVAClass dva, string machineName, string dvName)
        {
            Dva = dva;
            MachineName = machineName;
            DVName = dvName;
        }

        public CypressReferenceCollection GetSecurityRoles(CypressDocId docId)
        {
            ArgumentValidator.ValidateNonNullReference(docId, "docId", "CypressDvaAdapterSecurity.GetSecurityRoles");
            object names, perms;
            // names and perms arrive as object and are cast to Array. Entry i of perms belongs to
            // entry i of names, and the loop runs over the length of names.
            Dva.GetDocumentSecurityRoles(docId.Id, out names, out perms);
            CypressReferenceCollection roles = new CypressReferenceCollection();
            Array nameArray = (Array)names, permArray = (Array)perms;
            for (int i = 0; i < nameArray.Length; i++)
            {
                CypressRoleItem role = new CypressRoleItem((string)nameArray.GetValue(i), DVName,
                    CypressPermissionsHelper.GetPermissionsFromInt((int)permArray.GetValue(i)));
                // Each role is keyed by its name and carries this adapter's DVName.
                roles.Add(role.Name, role);
            }
            return roles;
        }

        public CypressUserCollection GetSecurityUsers(CypressDocId docId)
        {
            ArgumentValidator.ValidateNonNullReference(docId, "docId", "CypressDvaAdapterSecurity.GetSecurityUsers");
            object domains, accounts, perms;
            // domains, accounts and perms are parallel in the same way. Each triple becomes a user
            // keyed by FullName, and the loop follows the length of the accounts array.
            Dva.GetDocumentSecurityUsers(docId.Id, out domains, out accounts, out perms);
            CypressUserCollection users = new CypressUserCollection();
            Array domainArray = (Array)domains, accountArray = (Array)accounts, permArray = (Array)perms;
            for (int i = 0; i < accountArray.Length; i++)
            {
                CypressUser user = new CypressUser((string)domainArray.GetValue(i), (string)accountArray.GetValue(i),
                    CypressPermissionsHelper.GetPermissionsFromInt((int)permArray.GetValue(i)));
                users.Add(user.FullName, user);
            }
            return users;
        }

        public void SetSecurityRoles(CypressDocId docId, CypressReferenceCollection roles)
        {
            ArgumentValidator.ValidateNonNullReference(docId, "docId", "CypressDvaAdapterSecurity.SetSecurityRoles");
            ArgumentValidator.ValidateNonNullReference(roles, "roles", "CypressDvaAdapterSecurity.SetSecurityRoles");
            // Only the listed roles are sent, one call each. This method clears nothing, and an
            // empty collection makes no call.
            foreach (CypressRoleItem role in roles)
                Dva.SetDocumentSecurityRole(docId.Id, role.Name, CypressPermissionsHelper.GetPermissionsAsInt(role.CypressPermissions));
        }

        public void SetSecurityUsers(CypressDocId docId, CypressUserCollection users)
        {
            ArgumentValidator.ValidateNonNullReference(docId, "docId", "CypressDvaAdapterSecurity.SetSecurityUsers");
            ArgumentValidator.ValidateNonNullReference(users, "users", "CypressDvaAdapterSecurity.SetSecurityUsers");
            // Each user is sent by domain and account name, with its permissions converted to an
            // integer; an empty collection makes no call.
            foreach (CypressUser user in users)
                Dva.SetDocumentSecurityUser(docId.Id, user.DomainName, user.AccountName, CypressPermissionsHelper.GetPermissionsAsInt(user.Permissions));
        }

        public void ClearSecurityRole(CypressDocId docId, string roleName)
        {
            ArgumentValidator.ValidateNonNullReference(docId, "docId", "CypressDvaAdapterSecurity.ClearSecurityRole");
            // roleName is passed on as given, with no check here.
            Dva.ClearDocumentSecurityRole(docId.Id, roleName);
        }

        public void ClearSecurityUser(CypressDocId docId, CypressUser user)
        {
            ArgumentValidator.ValidateNonNullReference(docId, "docId", "CypressDvaAdapterSecurity.ClearSecurityUser");
            ArgumentValidator.ValidateNonNullReference(user, "user", "CypressDvaAdapterSecurity.ClearSecurityUser");
            Dva.ClearDocumentSecurityUser(docId.Id, user.DomainName, user.AccountName);
        }
    }
}
