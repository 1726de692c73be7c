namespace VelraZo.DMIndexUpdater
{
    using System.Windows.Forms;

    /// <summary>
    /// UI helper functions
    /// </summary>
    public static class UIHelpers
    {
        #region Public methods

        /// <summary>
        /// Displays a message box
        /// </summary>
        /// <param name="thisControl">Parent control</param>
        /// <param name="msgText">Message text</param>
        /// <param name="title">Message box title</param>
        /// <param name="msgButtons">Message box buttons</param>
        /// <param name="msgIcon">Message box icon</param>
        /// <returns>Message box result</returns>
        public static DialogResult DMMessageBox(Control thisControl, string msgText, string title, 
            MessageBoxButtons msgButtons, MessageBoxIcon msgIcon)
        {
            // Default options give left-to-right layout; they change only when the control chain
            // resolves to right-to-left.
            MessageBoxOptions opt = (MessageBoxOptions) 0;
            
            RightToLeft rtl = thisControl == null ? RightToLeft.No : thisControl.RightToLeft;
            // Walks up the parent chain while the setting is Inherit, so the first ancestor with
            // an explicit Yes or No decides.
            for (Control ctl = thisControl; rtl == RightToLeft.Inherit && ctl != null; ctl = ctl.Parent, rtl = ctl.RightToLeft)
            {
            }
            if (rtl == RightToLeft.Yes)
            {
                // Right alignment and RTL reading are applied only when the resolved value is Yes.
                opt = MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading;
            }

            return MessageBox.Show(thisControl, msgText, title, msgButtons, msgIcon, MessageBoxDefaultButton.Button1, opt);
        }

        #endregion
    }
}
