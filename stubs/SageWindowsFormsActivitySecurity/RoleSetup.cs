// Stands in for the host suite's role-setup dialog (Sage.Windows.Forms.ActivitySecurity.STO.RoleSetup,
// a part of the suite's security manager that cannot be had here): shows one role's members and
// activity categories from the security store (stubs/SageBusinessSecurity), lets users be added and
// removed (each change first raised to the caller, who may cancel it) and saves them on OK.
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Sage.Business.Security;

namespace Sage.Windows.Forms.ActivitySecurity
{
    /// <summary>Raised before a user is added to or removed from a role; set Cancel to refuse.</summary>
    public class AddOrRemoveUserEventHandlerArgs : CancelEventArgs
    {
        public AddOrRemoveUserEventHandlerArgs(string userId)
        {
            UserId = userId;
        }

        public string UserId { get; private set; }
    }
}

namespace Sage.Windows.Forms.ActivitySecurity.STO
{
    public static class RoleSetup
    {
        private class UserItem
        {
            public string Id, Name;
            public override string ToString() { return Name; }
        }

        /// <summary>
        /// Shows the role (by name) in a dialog; returns OK after saving member changes, else Cancel.
        /// An empty title shows displayName; editMembers enables Add/Remove; showMembers and
        /// showCategories show those lists.
        /// </summary>
        public static DialogResult ShowDialogWithRole(Sage.AOF.ISession session, IWin32Window owner, string roleName,
            string title, string helpTopic, string instructions, string displayName, bool editMembers,
            EventHandler<AddOrRemoveUserEventHandlerArgs> removeUser, EventHandler<AddOrRemoveUserEventHandlerArgs> addUser,
            bool showMembers, bool showCategories)
        {
            RoleServices rs = new RoleServices();
            rs.SessionInfo = session;
            if (!rs.GetRoleById(new RoleDecoder(rs.EntityService).GetIdFromName(roleName)))
            {
                throw new ArgumentException("No role named '" + roleName + "'.", "roleName");
            }
            using (Form form = new Form())
            {
                form.Text = string.IsNullOrEmpty(title) ? displayName : title;
                form.Width = 560;
                form.Height = 460;
                Label text = new Label { Text = instructions, Left = 10, Top = 10, Width = 520, Height = 80 };
                ListBox members = new ListBox { Left = 10, Top = 100, Width = 200, Height = 220, Visible = showMembers };
                ListBox others = new ListBox { Left = 330, Top = 100, Width = 200, Height = 220, Visible = showMembers };
                ListBox categories = new ListBox { Left = 10, Top = 330, Width = 520, Height = 50, Visible = showCategories };
                Button add = new Button { Text = "< Add", Left = 220, Top = 150, Enabled = editMembers };
                Button remove = new Button { Text = "Remove >", Left = 220, Top = 190, Enabled = editMembers };
                Button ok = new Button { Text = "OK", Left = 370, Top = 390, DialogResult = DialogResult.OK };
                Button cancel = new Button { Text = "Cancel", Left = 455, Top = 390, DialogResult = DialogResult.Cancel };
                form.Controls.AddRange(new Control[] { text, members, others, categories, add, remove, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;

                foreach (DataRow user in UserServices.GetUsers(rs.EntityService).Rows)
                {
                    UserItem item = new UserItem { Id = (string)user[EntityService.UserId], Name = (string)user[EntityService.UserName] };
                    (rs.RoleUsersRelations.AssociationExistsById(item.Id) ? members : others).Items.Add(item);
                }
                foreach (DataRow category in rs.EntityService.Find(EntityService.RoleCategories, EntityService.RoleId, rs.CachedRole.SecurityRoleId))
                {
                    categories.Items.Add(category[EntityService.CategoryName]);
                }
                add.Click += delegate { Move(others, members, addUser, rs.RoleUsersRelations.AddAssociationById); };
                remove.Click += delegate { Move(members, others, removeUser, rs.RoleUsersRelations.RemoveAssociationById); };

                DialogResult result = form.ShowDialog(owner);
                if (result == DialogResult.OK)
                {
                    rs.SaveRole();
                }
                return result;
            }
        }

        private static void Move(ListBox from, ListBox to, EventHandler<AddOrRemoveUserEventHandlerArgs> handler, Action<string> apply)
        {
            UserItem item = from.SelectedItem as UserItem;
            if (item == null)
            {
                return;
            }
            AddOrRemoveUserEventHandlerArgs args = new AddOrRemoveUserEventHandlerArgs(item.Id);
            if (handler != null)
            {
                handler(from, args);
            }
            if (!args.Cancel)
            {
                apply(item.Id);
                from.Items.Remove(item);
                to.Items.Add(item);
            }
        }
    }
}
