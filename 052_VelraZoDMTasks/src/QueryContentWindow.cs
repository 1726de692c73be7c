/*
 * Hosts a QueryForm in a shell content window. Creation first flushes queued messages, ignoring
 * failures. It then finds the QueryTask that owns this window to get the query name and type, and
 * subscribes to the form's save and delete events. Saving under a new name or type rewrites the
 * owning task's XML and launches the result as a new task, while deleting removes this window from
 * the shell. Close and hide requests are passed on to the form once it exists, and cleanup removes
 * the event subscriptions.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Xml;
using Sage.Diagnostics;
using Sage.UI.AppShell;
using VelraZo.DMPresentation;
using VelraZo.DMQuery;
using VelraZo.DMTasks.Resources;
using Sage.Xml;
using VelraZo.DMCommon;

namespace VelraZo.DMTasks
{
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
	internal class QueryContentWindow : FormContentWindow
    {
        #region Overridden Methods

        protected override Form CreateContentWindow()
        {
            // make sure any messages that were queued are sent first..
            try
            {
                DMMessageHelper.SendQueuedMessages();
            }
            catch (System.Exception){}

            // These defaults are always overwritten from the task below or an exception is thrown
            // first.
            string queryName = string.Empty;
            Query.QueryType queryType = Query.QueryType.Prebuilt;
           
            // The shell maps this window's ID to a task reference. A reference of the wrong type,
            // or a referenced task that is not a QueryTask, raises InvalidCastException with a
            // resource message.
            ITaskReference taskReference = AppShell.ContentWindows.TaskForWindow(this.ID) as ITaskReference;
            if (taskReference == null)
            {
                throw new InvalidCastException(DMTasks.msgCouldNotCastITask);
            }

            QueryTask task = taskReference.ReferencedTask as QueryTask;
            if (task == null)
            {
                throw new InvalidCastException(DMTasks.msgCouldNotGetQueryInfoFromTask);
            }
            
            queryName = task.QueryName;
            queryType = task.QueryType;
            

            QueryForm queryForm = new QueryForm(
                queryName,
                queryType,
                CreateDocumentManager(),
                QueryForm.QueryWindowStyle.DesktopContentWindow);
            
            queryForm.ParentForm = AppShell as Form;

            queryForm.QuerySavedEvent   += new System.EventHandler<QuerySavedEventArgs>(this.OnQuerySaved);
            queryForm.QueryDeletedEvent += new System.EventHandler<QueryDeletedEventArgs>(this.OnQueryDeleted); 

            return queryForm;
        }

        /// <summary>
        /// Returns true before the form exists, so a window that was never opened can close;
        /// hiding still waits until initialized.
        /// </summary>
        protected override bool PrepareClose()
        {
            bool status = true;

            if (IsContentWindowInitialized)
            {
                status = ((QueryForm)ContentWindow).CanClose();
            }
            
            return status;
        }

		protected override bool PrepareHide()
		{
			bool status = false;
            if (IsContentWindowInitialized)
            {
                status = ((QueryForm)ContentWindow).CanHide();
            }

            return status;
        }

        protected override void DoCleanUpOnClose(bool closeContentWindow)
        {
            // Checked through RawContentWindow so the handlers are removed only when a form was
            // actually built. Removing by a new delegate works because delegates compare equal on
            // target and method.
            if (RawContentWindow != null)
            {
                ((QueryForm)ContentWindow).QuerySavedEvent -= new System.EventHandler<QuerySavedEventArgs>(this.OnQuerySaved);
                ((QueryForm)ContentWindow).QueryDeletedEvent -= new System.EventHandler<QueryDeletedEventArgs>(this.OnQueryDeleted);
            }

            base.DoCleanUpOnClose(closeContentWindow);
        }
        #endregion

        #region Private Event Handlers
        
        /// <summary>
        /// Remove the window for the Query from the content windows collection
        /// </summary>
        private void RemoveFromContentWindows()
        {
            if (AppShell.ContentWindows.Contains(ID))
            {
                AppShell.ContentWindows.Remove(ID);
            }
        }       

        /// <summary>
        /// Create a new query task when the query was saved under another name or type, and open it
        /// </summary>
        private void OnQuerySaved(object sender, QuerySavedEventArgs eventArgs)
        {
            ArgumentValidator.ValidateNonNullReference(eventArgs, "eventArgs", "QueryContentWindow.OnQuerySaved");

            // Nothing happens while the shell is closing.
            if (!AppShellClosing)
            {
                // Saving under the same name and type does nothing here; only a rename or type
                // change opens a new task.
                if ((eventArgs.NewQueryName != eventArgs.OrigQueryName) || (eventArgs.NewQueryType != eventArgs.OrigQueryType))
                {
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                    ITaskReference taskReference = AppShell.ContentWindows.TaskForWindow(ID) as ITaskReference;
                    if (taskReference == null)
                    {
                        throw new InvalidCastException(DMTasks.msgCouldNotCastITask);
                    }

                    ITask currentTask = taskReference.ReferencedTask;

                    //create the xml..
                    XmlAttributeWriter xmlAttributeWriter = new XmlAttributeWriter(currentTask.Xml);

                    // Built from the enum's name plus the query name. For example, type Prebuilt
                    // with name "Open Invoices" gives "DM-Query-Prebuilt-Open Invoices", and the
                    // long name becomes "DM > Open Invoices Query".
                    string taskId        = "DM-Query-" + eventArgs.NewQueryType + "-" + eventArgs.NewQueryName;
                    string shortName     = eventArgs.NewQueryName;
                    string longName      = string.Format(
                        System.Globalization.CultureInfo.InvariantCulture, 
                        "DM > {0} Query",
                        eventArgs.NewQueryName);
                    string windowType    = string.Empty;

                    // Rewrites the TaskInfo attributes in the XML taken from the current task, so
                    // the other task settings carry over to the new one.
                    xmlAttributeWriter.WriteAttribute("/Task/TaskInfo", "ShortName", shortName);
                    xmlAttributeWriter.WriteAttribute("/Task/TaskInfo", "LongName", longName);
                    xmlAttributeWriter.WriteAttribute("/Task/TaskInfo", "ID", taskId);
                    xmlAttributeWriter.WriteAttribute("/Task/TaskInfo", "QueryName", shortName);

                    // The type is written as its integer text, which is the form
                    // QueryTask.SetQueryType parses back with Convert.ToInt32.
                    windowType = Convert.ToInt32(eventArgs.NewQueryType, System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture);

                    xmlAttributeWriter.WriteAttribute("/Task/TaskInfo", "QueryType", windowType);

                    //use the adjusted xml to create a new task..
                    ITaskFactory factory = new TaskReferenceFactory();
                    factory.Initialize(AppShell);
                    
                    // The factory is initialized with the shell before it turns the adjusted XML
                    // into a task.
                    ITask newTask = factory.CreateTask(xmlAttributeWriter.ToString());
                    newTask.Execute();

                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                }
            }
        }

        private void OnQueryDeleted(object sender, QueryDeletedEventArgs eventArgs)
        {
            // Contains is checked first, so a window already gone from the collection is not
            // removed twice.
            RemoveFromContentWindows();
        }
        #endregion
    }
}
