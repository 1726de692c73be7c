// Stand-in for the desktop application shell (Sage.UI.AppShell): the task, policy, driver and toolbar
// contract that the DM task plug-in (052) is written against, with the shell's own task plumbing.
// Task XML: <Task><TaskInfo ID= ShortName= LongName= Type="task type" ContentWindow="window type" .../></Task>.
using System;
using System.Collections;
using System.Diagnostics;
using System.Xml;
using Sage.Messaging;

namespace Sage.UI.AppShell
{
    /// <summary>A plug-in the shell loads at start-up.</summary>
    public interface IAppDriver
    {
        string ID { get; }
        string Name { get; }
        string Xml { get; }
        bool Initialize(IAppShell appshell);
        void InitializeFromXml(string xml);
        bool CanClose();
        void Close();
    }

    /// <summary>A window the shell shows in its content area.</summary>
    public interface IContentWindow
    {
        string ID { get; }
        void Initialize(IAppShell appshell);
        void InitializeWithArguments(IAppShell appshell, string arguments);
        int GetIcon();
        string GetName();
        int GetWindow();
        string GetDocumentName();
        void Show();
        void Hide();
        bool CanClose();
        bool CanHide();
        void Close();
    }

    /// <summary>Container events the shell raises on a content window.</summary>
    public interface IContentWindowContainerEvents
    {
        void OnLoad();
        void OnUnload();
        void OnActivate();
        void OnDeactivate();
    }

    public interface ITask
    {
        string ID { get; }
        string ShortName { get; }
        string LongName { get; }
        string Xml { get; }
        bool Enabled { get; set; }
        void Execute();
    }

    public interface ITaskReference
    {
        ITask ReferencedTask { get; }
    }

    /// <summary>A running task as the active-task registry lists it.</summary>
    public interface ITaskInstance
    {
        ITask Task { get; }
        int ProcessId { get; }
        string WindowTitle { get; set; }
        IntPtr WindowHandle { get; set; }
        bool IsModal { get; set; }
    }

    public interface ITaskFactory
    {
        void Initialize(IAppShell appshell);
        ITask CreateTask(string xml);
    }

    public interface ITaskFolderPolicy
    {
        bool ValueForFolder { get; }
    }

    public interface IActiveTaskRegistryProvider
    {
        ActiveTaskRegistry ActiveTaskRegistry { get; }
    }

    /// <summary>The tasks running in each process.</summary>
    public class ActiveTaskRegistry
    {
        private readonly ArrayList _entries = new ArrayList();
        public void Register(ITask task, int processId) { _entries.Add(new DictionaryEntry(task.ID, processId)); }
        public void Unregister(ITask task, int processId) { _entries.Remove(new DictionaryEntry(task.ID, processId)); }
        public bool IsRegistered(string taskId)
        {
            foreach (DictionaryEntry e in _entries) if ((string)e.Key == taskId) return true;
            return false;
        }
    }

    /// <summary>Builds a task from its XML: the TaskInfo "Type" attribute names the task class.</summary>
    public class TaskReferenceFactory : ITaskFactory
    {
        private IAppShell _appshell;
        public void Initialize(IAppShell appshell) { _appshell = appshell; }
        public ITask CreateTask(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            XmlElement info = (XmlElement)doc.DocumentElement.SelectSingleNode("TaskInfo");
            Type type = info.HasAttribute("Type") ? Type.GetType(info.GetAttribute("Type"), true) : typeof(SDIWindowTask);
            SDIWindowTask task = (SDIWindowTask)Activator.CreateInstance(type, true);
            task.Initialize(_appshell, doc.DocumentElement.OuterXml);
            return task;
        }
    }

    /// <summary>A task that opens one content window (named by the TaskInfo "ContentWindow" attribute).</summary>
    public class SDIWindowTask : ITask, ITaskReference
    {
        protected IAppShell _appshell;
        protected string _ID = string.Empty;
        protected string _shortName = string.Empty;
        protected string _longName = string.Empty;
        protected int _iconIndex;
        protected IContentWindow _contentWindow;
        private string _contentWindowType = string.Empty;
        private string _rootName = "Task";
        private static readonly ActiveTaskRegistry _localRegistry = new ActiveTaskRegistry();

        public string ID { get { return _ID; } }
        public string ShortName { get { return _shortName; } }
        public string LongName { get { return _longName; } }
        public bool Enabled { get; set; } = true;
        public ITask ReferencedTask { get { return this; } }

        protected ActiveTaskRegistry ActiveTaskRegistry
        {
            get
            {
                IActiveTaskRegistryProvider provider = _appshell as IActiveTaskRegistryProvider;
                return provider != null ? provider.ActiveTaskRegistry : _localRegistry;
            }
        }

        public void Initialize(IAppShell appshell, string xml)
        {
            _appshell = appshell;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            _rootName = doc.DocumentElement.Name;
            XmlNode taskNode = doc.DocumentElement.SelectSingleNode("TaskInfo");
            LoadFromXml(taskNode);
            SetIcon(taskNode);
        }

        protected virtual void LoadFromXml(XmlNode taskNode)
        {
            XmlElement info = (XmlElement)taskNode;
            _ID = info.GetAttribute("ID");
            _shortName = info.GetAttribute("ShortName");
            _longName = info.GetAttribute("LongName");
            _contentWindowType = info.GetAttribute("ContentWindow");
            if (_contentWindowType.Length > 0)
                _contentWindow = (IContentWindow)Activator.CreateInstance(Type.GetType(_contentWindowType, true), true);
        }

        protected virtual void SetIcon(XmlNode taskNode) { }

        protected virtual void WriteTaskInfoAttributes(XmlDocument taskDocument, XmlElement taskInfoElement)
        {
            taskInfoElement.SetAttribute("ID", _ID);
            taskInfoElement.SetAttribute("ShortName", _shortName);
            taskInfoElement.SetAttribute("LongName", _longName);
            taskInfoElement.SetAttribute("Type", GetType().AssemblyQualifiedName);
            taskInfoElement.SetAttribute("ContentWindow", _contentWindowType);
        }

        public string Xml
        {
            get
            {
                XmlDocument doc = new XmlDocument();
                XmlElement root = doc.CreateElement(_rootName);
                doc.AppendChild(root);
                XmlElement info = doc.CreateElement("TaskInfo");
                root.AppendChild(info);
                WriteTaskInfoAttributes(doc, info);
                return doc.OuterXml;
            }
        }

        public void Execute()
        {
            ExecuteTask(this);
        }

        /// <summary>Opens the task's window in the shell, or brings the open one up.</summary>
        protected virtual void ExecuteTask(ITaskReference outerTask)
        {
            if (!_appshell.ContentWindows.Contains(_contentWindow.ID))
            {
                _contentWindow.Initialize(_appshell);
                _appshell.ContentWindows.Add(_contentWindow, outerTask);
            }
            _contentWindow.Show();
        }
    }

    /// <summary>The tasks under a folder.</summary>
    public class TaskElements : CollectionBase
    {
        public void Add(ITask task) { List.Add(task); }
        public ITask this[int index] { get { return (ITask)List[index]; } }
    }

    /// <summary>A folder of tasks whose contents are built on demand.</summary>
    public abstract class TaskFolderBase
    {
        protected IAppShell _appshell;
        protected TaskElements _subTaskElements;
        private ITaskFactory _factory;

        public string Xml { get; private set; }
        public string Name { get; set; }
        public event EventHandler FolderContentsChanged;

        public void Initialize(IAppShell appshell, string xml)
        {
            _appshell = appshell;
            Xml = xml;
            LoadFromXml();
        }

        protected ITaskFactory TaskReferenceFactory
        {
            get
            {
                if (_factory == null)
                {
                    _factory = new TaskReferenceFactory();
                    _factory.Initialize(_appshell);
                }
                return _factory;
            }
        }

        public TaskElements SubElements
        {
            get
            {
                if (_subTaskElements == null) LoadSubElements();
                return _subTaskElements;
            }
        }

        protected abstract void LoadFromXml();
        protected abstract void LoadSubElements();

        /// <summary>Drops the listed tasks; they are rebuilt when next asked for.</summary>
        protected void OnFolderContentsChanged()
        {
            _subTaskElements = null;
            if (FolderContentsChanged != null) FolderContentsChanged(this, EventArgs.Empty);
        }
    }

    /// <summary>A rule that enables or disables a task.</summary>
    public abstract class BasicPolicy
    {
        private MessageTargetDispatcher _dispatcher;

        public ITask Task { get; private set; }
        public IAppShell AppShell { get; private set; }

        protected MessageTargetDispatcher LocalMessageDispatcher
        {
            get
            {
                if (_dispatcher == null) _dispatcher = new MessageTargetDispatcher(AppShell.LocalMessageBoard);
                return _dispatcher;
            }
        }

        /// <summary>Attaches the policy to a task and applies it.</summary>
        public void Initialize(IAppShell appshell, ITask task)
        {
            Task = task;
            DoInitialize(appshell);
            ApplyTaskPolicy();
        }

        public virtual void DoInitialize(IAppShell appshell) { AppShell = appshell; }
        public virtual void DoInitializeFromXml(IAppShell appshell, string xmlInfo) { AppShell = appshell; }

        public void ApplyTaskPolicy()
        {
            bool value = PolicyValue();
            if (Task != null) Task.Enabled = value;
            Trace.WriteLine(GetPolicyDescription(value));
        }

        protected abstract bool PolicyValue();
        public abstract string GetPolicyDescription(bool turnOn);
    }

    public interface IToolBarItem
    {
        string ID { get; }
    }

    public interface IToolBarButton : IToolBarItem
    {
        string MessageId { get; }
    }

    public interface IToolBar
    {
        void Append(IToolBarItem item);
        void Remove(string id);
    }

    public interface IToolBarItemFactory
    {
        IToolBarItem CreateSeparator(string ownerId);
        IToolBarButton CreateButton(int iconIndex, string text, string messageId, string ownerId, string id);
    }
}
