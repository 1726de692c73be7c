// Stand-in for the desktop application shell's main window: the IAppShell a plug-in (052) is given.
// Content windows are shown docked in its content area, which grows to the screen's working area; the toolbar is a ToolStrip.
using System;
using System.Collections;
using System.Windows.Forms;
using Sage.Messaging;

namespace Sage.UI.AppShell
{
    public class AppShellWindow : Form, IAppShell, IActiveTaskRegistryProvider, IToolBar, IToolBarItemFactory, IContentWindows
    {
        private readonly StatusBar _statusBar = new StatusBar();
        private readonly ToolStrip _toolStrip = new ToolStrip();
        private readonly Panel _content = new Panel { Dock = DockStyle.Fill };
        private readonly Hashtable _windows = new Hashtable();
        private readonly Hashtable _tasks = new Hashtable();
        private readonly ActiveTaskRegistry _registry = new ActiveTaskRegistry();
        private readonly ListBox _taskList = new ListBox { Name = "TaskList", Dock = DockStyle.Left, Width = 200 };
        private readonly ArrayList _folders = new ArrayList();

        public AppShellWindow(string id)
        {
            ID = id;
            Text = "Desktop";
            LocalMessageBoard = MessageBoardFactory.Make();
            BroadcastMessageBoard = MessageBoardFactory.Make();
            DesktopBroadcastProxySupport.Board = BroadcastMessageBoard;
            GlobalDataStore = new GlobalDataStore();
            ImageManager = new ImageManager();
            Controls.Add(_content);
            Controls.Add(_taskList);
            Controls.Add(_toolStrip);
            Controls.Add(_statusBar);
        }

        public string ID { get; private set; }
        public StatusBar StatusBar { get { return _statusBar; } }
        public IMessageBoard LocalMessageBoard { get; private set; }
        public IMessageBoard BroadcastMessageBoard { get; private set; }
        public IGlobalDataStore GlobalDataStore { get; private set; }
        public IContentWindows ContentWindows { get { return this; } }
        public IImageManager ImageManager { get; private set; }
        public IToolBar ToolBar { get { return this; } }
        public ActiveTaskRegistry ActiveTaskRegistry { get { return _registry; } }

        /// <summary>Lists a task folder's tasks in the task list, again whenever its contents change.</summary>
        public void AddTaskFolder(TaskFolderBase folder)
        {
            _folders.Add(folder);
            folder.FolderContentsChanged += delegate { BeginInvoke(new MethodInvoker(ShowTasks)); };
            ShowTasks();
        }

        private void ShowTasks()
        {
            _taskList.Items.Clear();
            foreach (TaskFolderBase folder in _folders)
                foreach (ITask task in folder.SubElements) _taskList.Items.Add(task.ShortName);
        }

        // IContentWindows: the window's form is docked in the content area.
        public bool Contains(string id) { return _windows.ContainsKey(id); }
        public object TaskForWindow(string id) { return _tasks[id]; }
        public void Add(IContentWindow window, ITaskReference task)
        {
            _windows[window.ID] = window;
            _tasks[window.ID] = task;
            Control form = Control.FromHandle(new IntPtr(window.GetWindow()));
            Form f = form as Form;
            if (f != null)
            {
                f.TopLevel = false;
                f.FormBorderStyle = FormBorderStyle.None;
                f.Load += delegate
                {
                    // Loaded, the form is scaled to the font, and its parts may want more room than its own size (the settings
                    // wizard's pages are wider than its page area): the shell grows to the screen's working area.
                    System.Drawing.Rectangle screen = Screen.FromControl(this).WorkingArea;
                    Width = screen.Right - Left;
                    Height = screen.Bottom - Top;
                    f.Dock = DockStyle.Fill;
                    RestoreStacking(f);
                };
                _content.Controls.Add(f);
            }
            IContentWindowContainerEvents events = window as IContentWindowContainerEvents;
            if (events != null) { events.OnLoad(); events.OnActivate(); }
        }
        /// <summary>
        /// Leaving top level recreates the form's window; once it is loaded, Mono has stacked each child window above the
        /// ones before it, so the first control of a collection (the front one) would lie behind the others. Each is sent
        /// back in turn, which restores the collection's order on screen.
        /// </summary>
        private static void RestoreStacking(Control parent)
        {
            Control[] children = new Control[parent.Controls.Count];
            parent.Controls.CopyTo(children, 0);
            foreach (Control child in children)
            {
                child.SendToBack();
                RestoreStacking(child);
            }
        }
        public void Remove(string id)
        {
            IContentWindowContainerEvents events = _windows[id] as IContentWindowContainerEvents;
            _windows.Remove(id);
            _tasks.Remove(id);
            if (events != null) { events.OnDeactivate(); events.OnUnload(); }
        }

        // IToolBar / IToolBarItemFactory: a button posts its message on the local board.
        private class Item : IToolBarButton
        {
            public string ID { get; set; }
            public string MessageId { get; set; }
            public ToolStripItem Strip;
        }
        public IToolBarItem CreateSeparator(string ownerId)
        {
            return new Item { ID = Guid.NewGuid().ToString(), Strip = new ToolStripSeparator() };
        }
        public IToolBarButton CreateButton(int iconIndex, string text, string messageId, string ownerId, string id)
        {
            ToolStripButton button = new ToolStripButton(text);
            button.Click += delegate { LocalMessageBoard.PostMessage(new MessageTypeDescriptor(messageId).Xml, null, null); };
            return new Item { ID = id, MessageId = messageId, Strip = button };
        }
        public void Append(IToolBarItem item)
        {
            ToolStripItem strip = ((Item)item).Strip;
            strip.Name = item.ID;
            _toolStrip.Items.Add(strip);
        }
        void IToolBar.Remove(string id) { _toolStrip.Items.RemoveByKey(id); }
    }

    /// <summary>
    /// The shell's named board "DESKTOP_BROADCAST" for 038's MessageBoardProvider (listed in the
    /// SupportedProxies folder): a proxy over the broadcast board of the shell running in this process.
    /// </summary>
    public class DesktopBroadcastProxySupport : ISupportMessageBoardProxy
    {
        internal static IMessageBoard Board;

        public bool CanParseName(string namedMsgBoard, out IMessageBoardProxy mbProxy)
        {
            mbProxy = null;
            if (Board == null || !string.Equals(namedMsgBoard, "DESKTOP_BROADCAST", StringComparison.OrdinalIgnoreCase))
                return false;
            mbProxy = new MessageBoardProxy(namedMsgBoard, Board);
            return true;
        }
    }
}
