/*
 * Hosts the security migration wizard, without a border, in an app shell content window. A
 * document manager is made when the base class first builds the form, so the wizard can read the
 * stored settings. Both hiding and closing are gated by the wizard. On close, a RefreshSettings
 * message carrying the manager is posted before the base cleanup disposes the form and the
 * manager.
 */
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using Sage.Messaging;
using VelraZo.DMPresentation;
using VelraZo.DMSecurityManager;

namespace VelraZo.DMTasks
{
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
	internal class DmSecurityMigrationWizardContentWindow : FormContentWindow
    {
        private VelraZo.DMBusiness.DocumentManager _dm;

        public DmSecurityMigrationWizardContentWindow()
        {
        }

        protected override bool PrepareClose()
        {
            return ((VelraZo.DMPresentation.DmSecurityMigrationWizard)this.ContentWindow).CanClose();
        }

        protected override void DoCleanUpOnClose(bool closeContentWindow)
        {
            IMessageTypeDescriptor topic = new MessageTypeDescriptor("DocumentManagement.RefreshSettings");
            AppShell.LocalMessageBoard.PostMessage(topic.Xml, _dm, null);

            // This call must follow the post, because base cleanup disposes the manager passed as
            // the message argument.
            base.DoCleanUpOnClose(closeContentWindow);
        }
        
        protected override bool PrepareHide()
        {
            return ((VelraZo.DMPresentation.DmSecurityMigrationWizard)this.ContentWindow).CanHide();
        }		 	  		 	

        protected override Form CreateContentWindow()
        {
            //we need to create a document manager here so that the settings
            //in sto can be accessed by the wizard
            _dm = CreateDocumentManager();
            DmSecurityMigrationWizard dmWizard = new DmSecurityMigrationWizard(_dm);
            dmWizard.FormBorderStyle = FormBorderStyle.None;
            return dmWizard;
        }
    }
}
