/*
 * Runs a document management task while guarding against re-entrant execution. When the task's
 * content window is not already open, the method asks message-board listeners to approve the start
 * and shows the first error if any reply fails. On success it registers the task in
 * ActiveTaskRegistry under the current process id before the base class opens the window.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.AccessControl;
using System.Windows.Forms;
using System.Xml;
using Sage.Data.CRE;
using Sage.Messaging;
using VelraZo.DMPresentation.Utils;
using VelraZo.DMTasks.Resources;
using Sage.UI.AppShell;
using Sage.Xml;

namespace VelraZo.DMTasks
{
    /// <summary>
    /// Summary description for DMTask.
    /// </summary>
    public class DMTask : DMBaseTask
    {
        #region overridden methods
        protected override void ExecuteTask(ITaskReference outerTask)
        {
            // The flag is static, so while any DMTask is executing, an Execute call on any other
            // DMTask instance is ignored.
            if (!_dmTaskExecuting)
            {
                _dmTaskExecuting = true;
                bool contentWindowCreated = true;

                // A window that is already open skips the start message and registration, and goes
                // straight to base execution.
                if (!_appshell.ContentWindows.Contains(_contentWindow.ID))
                {
                    IMessageTypeDescriptor dmTaskStart = new MessageTypeDescriptor(AppDriver.DMTaskStart);
                    // The task's _ID is passed inside the message so listeners know which task is
                    // starting.
                    dmTaskStart.ExtendedXml = "<Task Id='" + _ID + "'/>";

                    string responsesXml = _appshell.LocalMessageBoard.SendMessage(dmTaskStart.Xml, null);

                    MessageResponseCollection responses = new MessageResponseCollection(responsesXml);
                    // Only the first error is reported; any error at all stops the window from
                    // being opened.
                    if (responses.ErrorCount > 0)
                    {
                        // An error containing this text gets the restart message instead of the
                        // raw error text.
                        if (responses.Errors.Item(0).Message.Contains("TCP error code 10061:"))
                        {
                            System.Windows.Forms.MessageBox.Show(DMTasks.msgRestartIIS, DMTasks.msgAppName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        }
                        else
                        {
                            CommonUIFunctions.DMMessageBox((Control)_appshell, XmlStringEscape.UnEscape(responses.Errors.Item(0).Message), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        }
                        contentWindowCreated = false;
                    }

                    if (contentWindowCreated)
                    {
                        lock(ActiveTaskRegistry)
                        {
                            ActiveTaskRegistry.Register(this, System.Diagnostics.Process.GetCurrentProcess().Id);                            
                        }                       
                    }
                }

                if (contentWindowCreated)
                {
                    base.ExecuteTask(outerTask);
                }

                // Window messages are pumped while the flag is still set, so any execute requests
                // handled during this call are rejected by the guard.
                Application.DoEvents();
                _dmTaskExecuting = false;
            }
        }

        #endregion

        #region Private Data Members
        private static bool _dmTaskExecuting;
        #endregion
    }
}
