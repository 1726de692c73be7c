/*
 * Hosts the document inbox in a content window: before creating the form it tries to send any
 * queued DM messages, then builds a borderless InboxForm around a new document manager, and it
 * passes close and hide requests to that form's CanClose and CanHide.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using VelraZo.DMCommon;
using VelraZo.DMPresentation;


namespace VelraZo.DMTasks
{
	/// ------------------------------------------------------------
	/// <summary>
	/// Content window hosting the document inbox.
	/// </summary>
	/// ------------------------------------------------------------
	[SuppressMessage("Microsoft.Performance", 
						"CA1812:AvoidUninstantiatedInternalClasses")]
	class InboxContentWindow : FormContentWindow
	{
		public InboxContentWindow()
		{   	}
		#region Overrides

		protected override bool PrepareClose()
		{
			return ((InboxForm)this.ContentWindow).CanClose();
		}

		protected override bool PrepareHide()
		{
			return ((InboxForm)this.ContentWindow).CanHide();
		}

		protected override Form CreateContentWindow()
        {
            try
            {
                // Any exception here is swallowed, so a send failure never stops the inbox from
                // opening.
                DMMessageHelper.SendQueuedMessages();
            }
            catch (System.Exception)
            { }

			InboxForm form = new InboxForm(CreateDocumentManager());
			form.FormBorderStyle = FormBorderStyle.None;
			return form;
		}
		#endregion
	}
}
