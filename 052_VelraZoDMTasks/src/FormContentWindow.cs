using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Sage.Diagnostics;
using Sage.Messaging;
using VelraZo.DMBusiness;
using VelraZo.DMCommon;
using VelraZo.DMPresentation;
using VelraZo.DMPresentation.Utils;
using VelraZo.DMSecurityManager;
using Sage.UI.AppShell;
using Sage.UI.WindowsAPI;

namespace VelraZo.DMTasks
{
    /// <summary>
    /// A class that supports encapsulating in a content window, a Windows Form whose class implements IContentWindow		 	  		 	
    /// </summary>
    internal abstract class FormContentWindow : IContentWindow, IContentWindowContainerEvents, IMessageTarget
    {
        #region Constants

        const string _whatsThisHelpMsgId = "DM_WHATS_THIS_HELP";
        const string _appShellClosingMsgId = "APPSHELL_CLOSING";

        #endregion

        #region Fields		 	  		 	

        bool _appshellClosing = false;
        /// <summary>
        /// The IAppShell object passed to the operator.
        /// </summary>
        IAppShell _appshell;
        /// <summary>
        /// This is static, so the separator and help button are shared by all form content windows.
        /// They are added once and removed only when no window remains.
        /// </summary>
        static StringCollection _toolBarButtonIdList = new StringCollection();

        /// <summary>
        /// These members are associated with the IContentWindow interface		 	  		 	
        /// </summary>
        string _id = Guid.NewGuid().ToString();
        string _name = string.Empty;
        int _icon = -1;

        Form _contentWindow;
        /// <summary>
        /// This counts windows whose form has been created. It goes up when the form is lazily
        /// built and down in DoCleanUpOnClose, which decides when the shared toolbar buttons may be
        /// removed.
        /// </summary>
        static int _dmContentWindowCount;
        
        /// <summary>
        /// The task that was associated with the window during initalization
        /// </summary>
        ITask _task;
        
        DocumentManager _documentManager;

        #endregion

        #region Constructors

        public FormContentWindow()
        {
        }

        #endregion

        /// <summary>
        /// This function creates a content window from the content of an application form
        /// </summary>
        /// <returns>A form that implements IContentWindow</returns>
        protected abstract Form CreateContentWindow();

        #region Protected properties

        protected Form RawContentWindow { get { return _contentWindow; } }

        #endregion

        #region IContentWindowContainerEvents Members

        public virtual void OnLoad()
        {
        }

        public virtual void OnUnload()
        {
        }

        public virtual void OnActivate()
        {
            AddToolBarButtons();
        }

        public virtual void OnDeactivate()
        {
            RemoveToolBarButtons();
        }

        #endregion

        #region IContentWindow Members

        /// <summary>
        /// These members are implementations of the IContentWindow interface.
        /// </summary>
        public Form ContentWindow
        {
            get
            {
                if (_contentWindow == null)
                {
                    // The security cache is flushed before each new form is built, so a newly
                    // opened window sees current permissions.
                    SageSecurityCache.Flush();
                    _dmContentWindowCount++;
                    _contentWindow = CreateContentWindow();
                    // Closing the form directly (not through Close) is routed to
                    // FormClosedHandler, so cleanup still runs and the shell's window list stays
                    // consistent.
                    _contentWindow.Closed += new EventHandler(FormClosedHandler);

                    INeedAppShell na = _contentWindow as INeedAppShell;
                    if (na != null)
                    {
                        // The shell is handed to forms that ask for it, and this happens only
                        // once, when the form is created.
                        na.AppShell = AppShell;
                    }
                }
                return _contentWindow;
            }
        }

        protected bool IsContentWindowInitialized
        {
            get { return _contentWindow != null; }
        }

        ITask Task
        {
            get { return _task; }
            set { _task = value; }
        }

        public string ID
        {
            get { return _id; }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public string WindowName
        {
            get { return _name; }
            set { _name = value; }
        }

        public IAppShell AppShell
        {
            get { return _appshell; }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
        public void Initialize(IAppShell appshell)
        {
            ArgumentValidator.ValidateNonNullReference(appshell, "appshell", "FormContentWindow.Initialize");

            _appshell = appshell;
            // The window registers for the shell-closing message so that CanClose can skip the
            // form's own close prompt during shutdown.
            _appshell.LocalMessageBoard.TargetCache.AddRunningTarget(_appShellClosingMsgId, this);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
        public void InitializeWithArguments(IAppShell appshell, string arguments)
        {
            ArgumentValidator.ValidateNonNullReference(appshell, "appshell", "FormContentWindow.InitializeWithArguments");

            _appshell = appshell;
            _appshell.LocalMessageBoard.TargetCache.AddRunningTarget(_appShellClosingMsgId, this);
        }

        public int GetIcon()
        {
            return _icon;
        }

        public string GetName()
        {
            return _name;
        }

        public int GetWindow()
        {
            int window = 0;

            //Return the window when it has been added to the content window collection only. Add to the
            //collection initializes the window
            if (AppShell.ContentWindows.Contains(ID))
            {
                // Reading ContentWindow creates the form, so the handle is taken only once the
                // shell lists this window. Otherwise 0 is returned.
                window = (int) ContentWindow.Handle;
            }

            return window;
        }

        public string GetDocumentName()
        {
            return _name;
        }

        public void Show()
        {
            if (Task == null)
            {
                // The task is resolved lazily, at first show, from the shell's window-to-task
                // mapping. The cast assumes the shell always returns an ITaskReference.
                Task = ((ITaskReference)_appshell.ContentWindows.TaskForWindow(ID)).ReferencedTask;
            }
            ContentWindow.Visible = true;
            ContentWindow.Focus();
            ContentWindow.Select();
        }

        public void Hide()
        {
        }

        public bool CanClose()
        {
            if (AppShellClosing)
            {
                // The flag is reset so that a later close request, made when the shell is not
                // shutting down, goes through PrepareClose again.
                _appshellClosing = false;
                return true;
            }

            return PrepareClose();
        }

        public bool CanHide()
        {
            return PrepareHide();
        }
         
        protected virtual bool PrepareClose() { return true; }

        protected virtual bool PrepareHide() { return true; }

        public void Close()
        {
            DoCleanUpOnClose(true);
        }
        #endregion

        #region Protected methods

        protected virtual void DoCleanUpOnClose(bool closeContentWindow)
        {
            // Only a window whose form was created (and not yet cleaned up) was counted.
            if (_contentWindow != null)
            {
                _dmContentWindowCount--;
                UnregisterTask();
                SendTaskExitMessage();
                // The handler is detached before Close so that FormClosedHandler does not re-enter
                // this cleanup.
                ContentWindow.Closed -= new EventHandler(FormClosedHandler);
                if (closeContentWindow)
                {
                    // This is false when called from FormClosedHandler, where the form is already
                    // closing.
                    _contentWindow.Close();
                }
                _contentWindow.Dispose();
                _contentWindow = null;
                if (_documentManager != null)
                {
                    _documentManager.Dispose();
                }
            }
        }

        protected bool AppShellClosing
        {
            get { return _appshellClosing; }
        }

        #endregion

        /// <summary>
        /// Unregister with the actvie task registry indicating that this content window is 
        /// no longer active. The DM code uses the active task registry to determine whether
        /// any of the DM content windows are active
        /// We assume that the content window and the DM code are running within the same
        /// process in the application.
        /// </summary>
        private void UnregisterTask()
        {
            IActiveTaskRegistryProvider activeTaskRegistryProvider = _appshell as IActiveTaskRegistryProvider;
            if (activeTaskRegistryProvider != null)
            {
                // Entries are keyed by task and process ID, so this assumes the window and the DM
                // code run in the same process.
                activeTaskRegistryProvider.ActiveTaskRegistry.Unregister(Task, Process.GetCurrentProcess().Id);
            }
        }

        /// <summary>
        /// Post a TaskExit message to notify the DM code that this content window is going
        /// away.
        /// </summary>
        private void SendTaskExitMessage()
        {
            IMessageTypeDescriptor topic = new MessageTypeDescriptor("DocumentManagement.TaskExit");
            topic.ExtendedXml = "<" + "Task Id='" + Task.ID + "'" + "/>";
            _appshell.LocalMessageBoard.SendMessage(topic.Xml, null);
        }


        /// <summary>
        /// Make cleanup calls when the Form's Close method is called, the DoCleanUpOnClose(closeContentWindow) command performs all duties
        /// such as: unsubscribing for DM, closing the Form, removing the tool bar....etc.
        /// </summary>
        /// <param name="sender">The instance that called this function.</param>
        /// <param name="args">Any arguments passed by the sender.</param>
        private void FormClosedHandler(Object sender, EventArgs args)
        {
            AppShell.ContentWindows.Remove(ID);
            DoCleanUpOnClose(false);
        }

        /// <summary>
        /// Utility function to reduce redundant code
        /// </summary>
        private string InternalGetGlobalDataProp(string prop)
        {
            string ret = string.Empty;
            // Keys are prefixed with the shell ID, so each shell instance keeps its own values. A
            // missing key yields an empty string, but a non-string value yields null.
            string key = _appshell.ID + prop;
            if (_appshell.GlobalDataStore.Contains(key))
            {
                ret = _appshell.GlobalDataStore.GetData(key) as string;
            }
            return ret;
        }

        #region Protected methods

        protected DocumentManager CreateDocumentManager()
        {
            string strDataFolder = InternalGetGlobalDataProp("DataFolder");
            string strOperatorId = InternalGetGlobalDataProp("UserID");
            string strPassword = InternalGetGlobalDataProp("Password");
            // The handler is attached only for the duration of Make, so progress dialogs show for
            // this window's connection setup only. The static event would otherwise keep this
            // instance alive.
            DocumentManager.ConnectionCacheUpdate += new EventHandler<WorkerHandlerEventArgs>(OnConnectionCacheUpdate);
            _documentManager = DocumentManager.Make(strDataFolder, strOperatorId, strPassword);
            DocumentManager.ConnectionCacheUpdate -= new EventHandler<WorkerHandlerEventArgs>(OnConnectionCacheUpdate);
            return _documentManager;
        }

        void OnConnectionCacheUpdate(object sender, WorkerHandlerEventArgs args)
        {
            try
            {
                WaitProgress.ShowDialog(args.WorkerDelegate, (object[])args.Parameters, Resources.DMTasks.msgEstablishingDataConnections);
            }
            catch (WaitProgressException exc)
            {
                CommonUIFunctions.DMMessageBox(null, exc.Message, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        protected void AddToolBarButtons()
        {
            // The buttons are added only if none are present, so activating a second window does
            // not duplicate them.
            if (_toolBarButtonIdList.Count == 0)
            {
                IToolBar toolbar = AppShell.ToolBar;
                IToolBarItemFactory factory = (IToolBarItemFactory)toolbar;

                IToolBarItem separator = factory.CreateSeparator(ID);
                toolbar.Append(separator);
                _toolBarButtonIdList.Add(separator.ID);

                IToolBarButton toolBarItem = factory.CreateButton(WhatsThisHelpIconIndex, VelraZo.DMTasks.Resources.DMTasks.btnWhatsThis,
                                                                  _whatsThisHelpMsgId, ID, Guid.NewGuid().ToString());
                // The window registers for the help button's message; ReceiveMessage handles it.
                AppShell.LocalMessageBoard.TargetCache.AddRunningTarget(_whatsThisHelpMsgId, this);

                toolbar.Append(toolBarItem);
                _toolBarButtonIdList.Add(toolBarItem.ID);
            }
        }

        protected void RemoveToolBarButtons()
        {
            // The buttons stay while any form content window is still open. Deactivating one
            // window among several leaves them in place.
            if (_toolBarButtonIdList.Count > 0 && _dmContentWindowCount == 0)
            {
                Trace.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    "!!!!!!Form content window count={0}", _dmContentWindowCount));

                AppShell.LocalMessageBoard.TargetCache.RemoveRunningTarget(_whatsThisHelpMsgId, this);

                IToolBar toolBar = AppShell.ToolBar;
                foreach (string id in _toolBarButtonIdList)
                {
                    toolBar.Remove(id);
                }
                _toolBarButtonIdList.Clear();
            }
        }

        #endregion

        private int WhatsThisHelpIconIndex
        {
            get
            {
                // The icon is reused if the image list already has it. Otherwise it is loaded from
                // the embedded resource and added once.
                if (AppShell.ImageManager.Contains(_whatsThisHelpMsgId))
                {
                    return AppShell.ImageManager.IndexOfIcon(_whatsThisHelpMsgId);
                }

                using (Icon icon = new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream("VelraZo.DMTasks.Res.WhatsThis.ico")))
                {
                    return AppShell.ImageManager.AddIconToImageList(_whatsThisHelpMsgId, icon.Handle);
                }
            }
        }

        /// <summary>
        /// Handles messages that are designated for this whats this help suppoorted content form. 
        /// The AppShell calls this method when when a message that has targeted this window via the MessageTargetCache, was sent using the
        /// LocalMessageBoard.PostMessage().
        /// </summary>
        /// <param name="xmlTypeDescriptor">The message descriptor.</param>
        /// <param name="argument">The argument for the periodic event.</param>
        public void ReceiveMessage(string xmlTypeDescriptor, object argument)
        {
            IMessageTypeDescriptorReader msgTypeDescriptorReader = new MessageTypeDescriptorReader(xmlTypeDescriptor);
            if (msgTypeDescriptorReader.MessageId == _whatsThisHelpMsgId)
            {
                Win32Window w = new Win32Window(ContentWindow.Handle);
                // This posts WM_SYSCOMMAND with SC_CONTEXTHELP, which puts the form into
                // context-help (What's This) mode.
                w.PostMessage(0x112, 0xf180, 0x0);
            }
            else if (msgTypeDescriptorReader.MessageId == _appShellClosingMsgId)
            {
                // The flag is consumed by the next CanClose, which then allows closing without
                // prompting.
                _appshellClosing = true;
            }
        }
    }
}
