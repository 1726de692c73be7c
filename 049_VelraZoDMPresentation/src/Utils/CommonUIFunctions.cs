using System;
using System.Drawing;
using System.Windows.Forms;

using Sage.Windows.Forms.Controls;
using VelraZo.DMBusiness;
using VelraZo.DMItems;
using VelraZo.DMPresentation.Resources;

namespace VelraZo.DMPresentation.Utils
{
    /// <summary>
    /// Message boxes and small layout helpers shared by the DM screens.
    /// </summary>
    public static class CommonUIFunctions
    {
        // Room left beside the text for the drop-down button of a combo.
        private const int _COMBO_BUTTON_WIDTH = 25;
        private const int _MIN_COMBO_WIDTH = 120;

        /// <summary>
        /// Shows a message box with the Document Management caption.
        /// </summary>
        public static DialogResult DMMessageBox(IWin32Window owner, string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBoxHelper.Show(owner, text, DMResources.msgDmTitle, buttons, icon);
        }

        /// <summary>
        /// Shows a message built from a format string and one argument.
        /// </summary>
        public static DialogResult FormattedMessageBox(IWin32Window owner, string format, string arg, string caption, MessageBoxIcon icon)
        {
            return MessageBoxHelper.Show(owner, string.Format(format, arg), caption, MessageBoxButtons.OK, icon);
        }

        /// <summary>
        /// Shows the message of a failed viewer-control call.
        /// </summary>
        public static void ShowMessageOnCypressAdapterException(IWin32Window owner, string message)
        {
            DMMessageBox(owner, message, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Shows an informational message with a "do not show again" box; once ticked, the message
        /// identified by <paramref name="key"/> is not shown again to this user.
        /// </summary>
        public static void ShowDoNotShowAgainMessageBox(Control owner, string title, string message, string caption, string key)
        {
            StateSerializer state = new StateSerializer("DM", key);
            if (state.Deserialize() is bool && (bool)state.Deserialize())
            {
                return;
            }

            using (Form dialog = new Form())
            {
                dialog.Text = caption;
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.MinimizeBox = dialog.MaximizeBox = dialog.ShowInTaskbar = false;
                dialog.ClientSize = new Size(360, 150);

                Label lblTitle = new Label();
                lblTitle.Text = title;
                lblTitle.Font = new Font(dialog.Font, FontStyle.Bold);
                lblTitle.SetBounds(12, 10, 336, 20);
                Label lblMessage = new Label();
                lblMessage.Text = message;
                lblMessage.SetBounds(12, 34, 336, 54);
                CheckBox chkDoNotShow = new CheckBox();
                chkDoNotShow.Text = "Do not show this message again";
                chkDoNotShow.SetBounds(12, 116, 240, 22);
                Button btnOk = new Button();
                btnOk.Text = "OK";
                btnOk.DialogResult = DialogResult.OK;
                btnOk.SetBounds(272, 114, 76, 24);
                dialog.AcceptButton = btnOk;
                dialog.Controls.AddRange(new Control[] { lblTitle, lblMessage, chkDoNotShow, btnOk });

                dialog.ShowDialog(owner);
                if (chkDoNotShow.Checked)
                {
                    state.Serialize(true);
                }
            }
        }

        /// <summary>
        /// Repaints each control of the collection.
        /// </summary>
        public static void RefreshControls(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                control.Refresh();
            }
        }

        /// <summary>
        /// Width a combo needs to show the given text with its drop-down button.
        /// </summary>
        public static int CalculateWidthOfCombo(string text)
        {
            using (Font font = new Font("Tahoma", 8.25F))
            {
                int width = TextRenderer.MeasureText(text ?? string.Empty, font).Width + _COMBO_BUTTON_WIDTH;
                return Math.Max(width, _MIN_COMBO_WIDTH);
            }
        }

        /// <summary>
        /// Display text of the operator whose framework user id is given, or an empty string.
        /// </summary>
        public static string GetUserDescriptionFromId(Guid userId, DocumentManager dm)
        {
            DMOperator oper = dm.Settings.OperatorList[userId.ToString()];
            return (oper == null) ? string.Empty : oper.ToString();
        }
    }
}
