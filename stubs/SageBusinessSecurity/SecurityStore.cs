// Stands in for the host suite's security database behind Sage.Business.Security (a sign-in
// service of the accounting suite that cannot be had here). Users, roles, role memberships,
// role activity categories, the activities of each category and the "authentication required"
// setting are kept in one XML file: {data root}/System/Security.xml (data root = env DM_DATA_ROOT,
// default ~/.dmdata).
using System;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Sage.Business.Security
{
    /// <summary>
    /// The open security store: the tables of the store file, loaded when created, written by Save.
    /// </summary>
    public class EntityService
    {
        public const string Users = "USERS", Roles = "ROLES", RoleUsers = "ROLE_USER_RELATIONS",
            RoleCategories = "ROLE_CATEGORY_RELATIONS", CategoryActivities = "CATEGORY_ACTIVITIES", Settings = "SETTINGS";
        public const string UserId = "USER_ID", UserName = "USER_NAME", RoleId = "SECURITY_ROLE_ID", RoleName = "ROLE_NAME",
            CategoryName = "CATEGORY_NAME", ActivityId = "ACTIVITY_ID";

        private readonly DataSet _data = new DataSet("SecurityStore");

        public EntityService()
        {
            AddTable(Users, UserId, UserName, "DESCRIPTION", "LINKED_WINDOWS_USER", "PASSWORD_HASH");
            AddTable(Roles, RoleId, RoleName, "DESCRIPTION", "SYSTEM_ROLE", "DISPLAYED");
            AddTable(RoleUsers, RoleId, UserId);
            AddTable(RoleCategories, RoleId, CategoryName);
            AddTable(CategoryActivities, CategoryName, ActivityId);
            AddTable(Settings, "AUTHENTICATION_REQUIRED");
            if (File.Exists(StorePath))
            {
                _data.ReadXml(StorePath, XmlReadMode.IgnoreSchema);
            }
        }

        /// <summary>{data root}/System/Security.xml</summary>
        public static string StorePath
        {
            get { return Path.Combine(Path.Combine(Sage.Configuration.LibraryManager.DataRoot, "System"), "Security.xml"); }
        }

        public DataTable this[string table]
        {
            get { return _data.Tables[table]; }
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(StorePath));
            _data.WriteXml(StorePath);
        }

        /// <summary>The rows of a table whose column equals the value (names compare case-insensitively).</summary>
        public DataRow[] Find(string table, string column, string value)
        {
            return Find(table, column, value, null, null);
        }

        public DataRow[] Find(string table, string column, string value, string column2, string value2)
        {
            return Array.FindAll(Rows(table), r => Same(r[column], value) && (column2 == null || Same(r[column2], value2)));
        }

        public DataRow FindOne(string table, string column, string value)
        {
            DataRow[] rows = Find(table, column, value);
            return rows.Length > 0 ? rows[0] : null;
        }

        /// <summary>The table's rows copied into a new table of the same columns.</summary>
        public DataTable Copy(string table, Predicate<DataRow> keep)
        {
            DataTable copy = _data.Tables[table].Clone();
            foreach (DataRow row in Rows(table))
            {
                if (keep == null || keep(row))
                {
                    copy.ImportRow(row);
                }
            }
            return copy;
        }

        /// <summary>The members of a role: a table with USER_ID and USER_NAME.</summary>
        public DataTable UsersOfRole(string roleId)
        {
            DataTable users = new DataTable(RoleUsers);
            users.Columns.Add(UserId);
            users.Columns.Add(UserName);
            foreach (DataRow rel in Find(RoleUsers, RoleId, roleId))
            {
                DataRow user = FindOne(Users, UserId, (string)rel[UserId]);
                users.Rows.Add(rel[UserId], user == null ? null : user[UserName]);
            }
            return users;
        }

        public bool AuthenticationRequired
        {
            get
            {
                DataRow[] rows = Rows(Settings);
                return rows.Length > 0 && string.Equals(rows[0][0] as string, "true", StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>The store user linked to the current Windows account, or null.</summary>
        public DataRow CurrentUser()
        {
            return FindOne(Users, "LINKED_WINDOWS_USER", System.Security.Principal.WindowsIdentity.GetCurrent().Name);
        }

        public bool IsRoleMember(string userId, string roleName)
        {
            DataRow role = FindOne(Roles, RoleName, roleName);
            return userId != null && role != null && Find(RoleUsers, RoleId, (string)role[RoleId], UserId, userId).Length > 0;
        }

        public static string HashPassword(string userId, string password)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(userId + ":" + password)));
            }
        }

        private DataRow[] Rows(string table)
        {
            DataRow[] rows = new DataRow[_data.Tables[table].Rows.Count];
            _data.Tables[table].Rows.CopyTo(rows, 0);
            return Array.FindAll(rows, r => r.RowState != DataRowState.Deleted);
        }

        private static bool Same(object stored, string value)
        {
            return value != null && string.Equals(stored as string, value, StringComparison.OrdinalIgnoreCase);
        }

        private void AddTable(string name, params string[] columns)
        {
            DataTable table = _data.Tables.Add(name);
            foreach (string column in columns)
            {
                table.Columns.Add(column, typeof(string));
            }
        }
    }
}
