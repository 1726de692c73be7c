using System;
using System.Drawing;
using System.Windows.Forms;

namespace VelraZo.DMPresentation
{
    /// <summary>
    /// The band across the top of the settings wizard: shows the caption of the form it sits on.
    /// </summary>
    public class HeaderPanel : Panel
    {
        public HeaderPanel()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Form form = FindForm();
            if (form == null)
                return;
            using (Font font = new Font("Tahoma", 12F, FontStyle.Bold))
            {
                TextRenderer.DrawText(e.Graphics, form.Text, font, new Rectangle(16, 0, Width - 32, Height),
                    Color.White, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            }
        }
    }
}
