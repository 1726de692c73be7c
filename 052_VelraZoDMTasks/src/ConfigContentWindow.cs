/*
 * Shows the Document Management setup form in an app shell content window. The base class builds
 * the form through CreateContentWindow the first time it is accessed, and gives it a document
 * manager made from the shell's stored data folder and credentials. Closing waits on the form's
 * CanClose. Cleanup posts a RefreshSettings message carrying that manager before the base class
 * disposes the form and the manager.
 */
using System.Diagnostics.CodeAnalysis;
using Sage.Messaging;
using VelraZo.DMPresentation;
using System.Windows.Forms;

namespace VelraZo.DMTasks
{
	/// <summary>		 	  		 	
	/// Hosts the Document Management setup form in a content window.
	/// </summary>		 	  		 	
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    class ConfigContentWindow : FormContentWindow 
    {
        private VelraZo.DMBusiness.DocumentManager _dm;

        public ConfigContentWindow()
        {
            // The base GetName and GetDocumentName both return this name.
            WindowName = "Setup";
        }

        protected override Form CreateContentWindow()
        {
            // Create the document manager and hand it to the form.
            _dm = CreateDocumentManager();
            ConfigFrame frame = new ConfigFrame(_dm);
            return frame;
        }

        protected override bool PrepareClose()
        {
            return ((VelraZo.DMPresentation.ConfigFrame)this.ContentWindow).CanClose();            
        }        

        protected override void DoCleanUpOnClose(bool closeContentWindow)
        {
            IMessageTypeDescriptor topic = new MessageTypeDescriptor("DocumentManagement.RefreshSettings");
            AppShell.LocalMessageBoard.PostMessage(topic.Xml, _dm, null);
            base.DoCleanUpOnClose(closeContentWindow);
        }

    }
}
