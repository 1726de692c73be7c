/*
 * Base class for document management shell tasks. It picks the shared task icon, shows a wait
 * cursor while the derived task executes, and answers ITaskInstance with fixed values. Those
 * values are the task itself, the current process id, the short name as the window title, a zero
 * handle and non-modal. Every setter in this interface ignores the value it is given.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Xml;

using Sage.UI.AppShell;

namespace VelraZo.DMTasks
{
    public class DMBaseTask : SDIWindowTask, ITaskInstance
	{
        #region overriden methods
        protected override void SetIcon(XmlNode taskNode)
        {
            // Falls back to icon index 0 when the shell's image manager has no icon under this
            // key.
            if (_appshell.ImageManager.Contains("TimberlineTask"))
            {
                _iconIndex = _appshell.ImageManager.IndexOfIcon("TimberlineTask");
            }
            else
            {
                _iconIndex = 0;
            }
        }

        
        protected override void ExecuteTask(ITaskReference outerTask)
        {
            //Set the cursor Wait until the child class do the execute task
            Cursor.Current = Cursors.WaitCursor;

            // The cursor is set back only after the base execution returns normally.
            base.ExecuteTask(outerTask);

            //Set the cursor back to the default
            Cursor.Current = Cursors.Default;
        }

        #endregion
        
        #region ITaskInstance implementation
        
        public ITask Task
        {
            get { return this; }
        }

        public int ProcessId
        {
            get
            {
                // The Process object is disposed on leaving the using block, after its Id has been
                // read.
                using (Process p = Process.GetCurrentProcess())
                {
                    return p.Id;
                }
            }
        }

        public string WindowTitle
        {
            get
            {
                return _shortName;
            }
            set
            {
            }
        }

        public System.IntPtr WindowHandle
        {
            get { return IntPtr.Zero; }
            set { }
        }

        public bool IsModal
        {
            get
            {
                return false;
            }
            set
            {
            }
        }
        #endregion
    }
}
