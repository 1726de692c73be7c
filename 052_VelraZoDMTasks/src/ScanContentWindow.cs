/*
 * Hosts a ScanForm as a borderless shell content window built with its own document manager. Close
 * and hide requests are passed on to the form.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using VelraZo.DMBusiness;
using VelraZo.DMCommon;
using VelraZo.DMPresentation;

namespace VelraZo.DMTasks
{
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    internal class ScanContentWindow : FormContentWindow
    {
        #region Overridden Methods

        protected override bool PrepareClose()
        {
            return ((ScanForm)ContentWindow).CanClose();
        }

        protected override bool PrepareHide()
        {
            return ((ScanForm)ContentWindow).CanHide();
        }

        protected override Form CreateContentWindow()
        {
            try
            {
                // Sends any queued messages first; any failure is swallowed so the scan form is
                // still created.
                DMMessageHelper.SendQueuedMessages();
            }
            catch (System.Exception){}
            
            ScanForm scanForm = new ScanForm(CreateDocumentManager());
            scanForm.FormBorderStyle = FormBorderStyle.None;
            return scanForm;
        }
        #endregion
    }
}
