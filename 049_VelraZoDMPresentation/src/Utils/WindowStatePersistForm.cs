using System;
using System.Windows.Forms;

namespace VelraZo.DMPresentation.Utils
{
    /// <summary>
    /// A form that comes back at the position and size it was closed with (FormStatePersist).
    /// </summary>
    public class WindowStatePersistForm : Form
    {
        protected override void OnLoad(EventArgs e)
        {
            FormStatePersist.LoadWindowPosition(this);
            base.OnLoad(e);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (!e.Cancel)
            {
                FormStatePersist.SaveWindowPosition(this);
            }
        }
    }
}
