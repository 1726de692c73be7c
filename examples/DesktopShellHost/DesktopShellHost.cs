// Does the desktop shell's part for the DM plug-in (052) and no more: creates the shell window,
// loads the AppDriver from VelraZo.DMTasks.dll, initializes it, lists the user queries (052's QueryTaskFolder)
// in the shell's task list and starts one task from its task XML.
// Usage: DesktopShellHost.exe [query "<query name>" [queryType number] | settings | inbox | scan | security]
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Sage.UI.AppShell;

namespace DesktopShellHost
{
    public static class Program
    {
        const string Tasks = "VelraZo.DMTasks";

        [STAThread]
        public static void Main(string[] args)
        {
            string kind = args.Length > 0 ? args[0] : "query";
            System.Net.ServicePointManager.MaxServicePointIdleTime = 0; // a fresh connection per call: Mono's client may hang on a kept-alive one (README)
            AppShellWindow shell = new AppShellWindow("DesktopShell") { Width = 1000, Height = 700 };
            Assembly plugin = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Tasks + ".dll"));
            IAppDriver driver = (IAppDriver)Activator.CreateInstance(plugin.GetType(Tasks + ".AppDriver"));
            if (!driver.Initialize(shell)) return;
            shell.LocalMessageBoard.SendMessage(new Sage.Messaging.MessageTypeDescriptor("APP_DRIVERS_LOADED").Xml, null);
            shell.LocalMessageBoard.SendMessage(new Sage.Messaging.MessageTypeDescriptor("DATA_FOLDER_CHANGED").Xml, null); // the shell opened its data folder
            TaskFolderBase queries = (TaskFolderBase)Activator.CreateInstance(plugin.GetType(Tasks + ".QueryTaskFolder"));
            queries.Initialize(shell, "<TaskInfo Name='User queries' QueryType='2'><DynamicProvider><TaskElement><TaskInfo Type='" + Tasks + ".QueryTask, " + Tasks
                + "' ContentWindow='" + Tasks + ".QueryContentWindow, " + Tasks + "' /></TaskElement></DynamicProvider></TaskInfo>");
            shell.AddTaskFolder(queries);

            string window = kind == "settings" ? "ANNA-BORIS-CLARA-DIEGO-ELENA-FELIX' ShortName='Settings' ContentWindow='ConfigContentWindow"
                : kind == "inbox" ? "DM-Inbox' ShortName='Inbox' ContentWindow='InboxContentWindow"
                : kind == "scan" ? "DM-Scan' ShortName='Scan' ContentWindow='ScanContentWindow"
                : kind == "security" ? "7B259C9F-309C-483a-A43E-6CAA30DBA5AD' ShortName='Security' ContentWindow='DmSecurityMigrationWizardContentWindow" : null;
            string info = window != null
                ? "ID='" + window.Replace("ContentWindow='", "ContentWindow='" + Tasks + ".") + ", " + Tasks + "' Type='" + Tasks + ".DMTask, " + Tasks + "'"
                : "ID='DM-Query-" + (args.Length > 2 ? args[2] : "2") + "-" + (args.Length > 1 ? args[1] : "") + "' QueryName='" + (args.Length > 1 ? args[1] : "")
                  + "' QueryType='" + (args.Length > 2 ? args[2] : "2") + "' Type='" + Tasks + ".QueryTask, " + Tasks + "' ContentWindow='" + Tasks + ".QueryContentWindow, " + Tasks + "'";
            ITaskFactory factory = new TaskReferenceFactory();
            factory.Initialize(shell);
            shell.Shown += delegate { factory.CreateTask("<Task><TaskInfo " + info + " /></Task>").Execute(); };
            Application.Run(shell);
            driver.Close();
        }
    }
}
