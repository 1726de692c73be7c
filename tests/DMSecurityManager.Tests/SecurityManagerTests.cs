/*
 * Tests role-based task permissions, the role cache and the role-update message, all over a store
 * file under a fresh data root. Each test starts from an empty store and a flushed cache. It
 * creates users, linked to the current Windows account or left unlinked, and roles through
 * SecurityManager, then checks what the permission checks and cache views report. The last test
 * builds a role-updated message descriptor and parses it back into a role.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Security.Principal;
using NUnit.Framework;
using Sage.Business.Security;
using Sage.Messaging;
using VelraZo.DMCommon;
using VelraZo.DMSecurityManager;

namespace DMSecurityManager.Tests
{
    public class SecurityManagerTests
    {
        string _root;

        [OneTimeSetUp]
        public void MakeDataRoot()
        {
            _root = Path.Combine(Path.GetTempPath(), "dmsecurity-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable(Sage.Configuration.LibraryManager.DataRootVariable, _root);
        }

        [OneTimeTearDown]
        public void DropDataRoot()
        {
            Directory.Delete(_root, true);
        }

        [SetUp]
        public void EmptyStore()
        {
            // Removes both the stored file and the in-memory cache, so roles and users from
            // earlier tests cannot affect the next one.
            File.Delete(EntityService.StorePath);
            SageSecurityCache.Flush();
        }

        /// <summary>A user linked to the current Windows account (linked = true) or to none.</summary>
        static string NewUser(string name, bool linked)
        {
            string domain = "", logon = "";
            if (linked)
                DMSecurityHelper.GetDomainAndLogonForFullName(WindowsIdentity.GetCurrent().Name, out domain, out logon);
            return SecurityManager.CreateSageUser(new SageUser(null, name, logon, domain, false));
        }

        static SageRole NewRole(string name, bool system, bool displayed, params string[] memberIds)
        {
            SageRole role = new SageRole(name, name + " role", system, displayed);
            // Members are keyed by user id, with placeholder users that carry only the id.
            foreach (string id in memberIds)
                role.Members.Add(id, new SageUser(id, null, null, null, false));
            // The id returned by the store is written back onto the role, so callers can look it
            // up in the cache.
            role.RoleId = SecurityManager.CreateSageRole(role);
            return role;
        }

        [Test]
        public void SecurityManagerGrantsTasksThroughRoleCategories()
        {
            EntityService es = new EntityService();
            // A settings row of "true" turns on the check reported by IsSTOSecurityEnabled, and
            // DMRunQuery is listed under the queries category.
            es[EntityService.Settings].Rows.Add("true");
            es[EntityService.CategoryActivities].Rows.Add(SecurityManager.DmQueriesCategoryName, "DMRunQuery");
            es.Save();
            string me = NewUser("tester", true);
            Assert.IsTrue(SecurityManager.IsSTOSecurityEnabled());
            // The category alone grants nothing; the user needs a role that holds it.
            Assert.IsFalse(SecurityManager.IsTaskAllowedForCurrentUser("DMRunQuery"));

            SageRole ops = SecurityManager.GetSageRoleAndCreateIfDoesNotExist(SecurityManager.DmTaskOperatorsRoleName,
                false, true, SecurityManager.DmTaskOperatorsDesc, new SageRoleCollection());
            SecurityManager.EnsureUserIsInSageRole(me, ops.RoleName);
            // Adding the default categories of the task-operator role grants DMRunQuery, while a
            // task outside them stays refused.
            SecurityManager.AddActivityCategoriesToSageRole(ops, SecurityManager.GetDefaultCategoriesForDMTaskOperatorRole(), false);

            Assert.IsTrue(SecurityManager.IsTaskAllowedForCurrentUser("DMRunQuery"));
            Assert.IsFalse(SecurityManager.IsTaskAllowedForCurrentUser("DMOtherTask"));
            Assert.IsTrue(SageSecurityCache.GetSageRole(ops.RoleId).Members.Contains(me));
        }

        [Test]
        public void RoleChangesOfAnUnknownRoleOrWithEscalationAreRefused()
        {
            string me = NewUser("tester", true);
            // An unknown role name raises DMBaseException with a message starting "Could not load
            // SageRole".
            DMBaseException e = Assert.Throws<DMBaseException>(() => SecurityManager.EnsureUserIsInSageRole(me, "No Such Role"));
            StringAssert.StartsWith("Could not load SageRole", e.Message);
            // Creating a system role with the flag set to true raises LicenseException, and no
            // role of that name is stored.
            Assert.Throws<LicenseException>(() => SecurityManager.CreateSageRole(new SageRole("Escalated", "d", true, false), true));
            Assert.IsFalse(new SecurityState().RoleExists("Escalated"));
        }

        [Test]
        public void SecurityCacheListsRolesInThreeViews()
        {
            string linked = NewUser("tester", true), unlinked = NewUser("clerk", false);
            NewRole("Security", true, false, linked);
            NewRole(SecurityManager.DmOperatorsRoleName, false, true, linked);
            NewRole(SecurityManager.DmTaskOperatorsRoleName, false, true, linked);
            NewRole("Clerks", false, true, unlinked);

            // Four roles in all; the displayed non-system view drops Security, which is both
            // system and hidden, and only the DM operators role counts as securable.
            Assert.AreEqual(4, SageSecurityCache.GetSageRoles(RoleCacheType.AllRoles).Count);
            SageRoleCollection displayed = SageSecurityCache.GetSageRoles(RoleCacheType.DisplayedNonSystemRoles);
            Assert.AreEqual(3, displayed.Count);
            Assert.IsNull(displayed.FindRoleByRoleName("Security"));
            SageRoleCollection securable = SageSecurityCache.GetSageRoles(RoleCacheType.SecurableDmRoles);
            Assert.AreEqual(1, securable.Count);
            SageRole dmOps = securable.FindRoleByRoleName(SecurityManager.DmOperatorsRoleName);
            Assert.AreEqual("tester", dmOps.Members[linked].SageUserName);
            Assert.AreEqual(0, displayed.FindRoleByRoleName("Clerks").Members.Count, "users without Windows logon are left out");
        }

        [Test]
        public void RoleMessageRoundTripsTheRole()
        {
            string me = NewUser("tester", true);
            // The ampersand and angle brackets check that the descriptor's XML escapes the name
            // and restores it.
            SageRole role = NewRole("Clerks & <Co>", false, true, me);
            Hashtable entities = new Hashtable();
            // The modified entity is found under this key and carries only the role id and name.
            entities[SecurityServices.EntityModifiedRetrievalKey] = new RoleClass { SecurityRoleId = role.RoleId, RoleName = role.RoleName };

            MessageTypeDescriptor mtd = SecurityManager.GetMtdForSageSecurityMsg("SecurityRoleUpdated", entities);
            SageRole back = SecurityManager.GetSageRoleFromMtdReader(new MessageTypeDescriptorReader(mtd.Xml));

            Assert.AreEqual(role.RoleId, back.RoleId);
            Assert.AreEqual("Clerks & <Co>", back.RoleName);
            // Members come back keyed by user id, with the user name filled in.
            Assert.AreEqual("tester", back.Members[me].SageUserName);
        }
    }
}
