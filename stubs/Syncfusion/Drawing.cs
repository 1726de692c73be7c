// Stand-in for the grid suite's drawing types (Syncfusion.Drawing): a brush description kept as colours.
using System.Drawing;

namespace Syncfusion.Drawing
{
    public enum GradientStyle { None, Horizontal, Vertical, ForwardDiagonal, BackwardDiagonal, PathRectangle }

    public class BrushInfo
    {
        public BrushInfo() : this(SystemColors.Window) { }
        public BrushInfo(Color color) { BackColor = color; ForeColor = color; }
        /// <summary>
        /// Only the first and last colours are kept; the middle colours of a longer list are
        /// dropped.
        /// </summary>
        public BrushInfo(GradientStyle style, Color[] colors) : this(style, colors[0], colors[colors.Length - 1]) { }
        public BrushInfo(GradientStyle style, Color foreColor, Color backColor) { GradientStyle = style; ForeColor = foreColor; BackColor = backColor; }

        public Color BackColor { get; private set; }
        public Color ForeColor { get; private set; }
        public GradientStyle GradientStyle { get; private set; }

        /// <summary>Fills the rectangle with the back colour, or a two-colour gradient.</summary>
        public void Fill(Graphics g, Rectangle r)
        {
            if (r.Width <= 0 || r.Height <= 0) return;
            if (GradientStyle == GradientStyle.None)
            {
                using (Brush b = new SolidBrush(BackColor)) g.FillRectangle(b, r);
                return;
            }
            if (GradientStyle == GradientStyle.PathRectangle)
            {
                using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())
                {
                    path.AddRectangle(r);
                    using (System.Drawing.Drawing2D.PathGradientBrush b = new System.Drawing.Drawing2D.PathGradientBrush(path) { CenterColor = BackColor, SurroundColors = new Color[] { ForeColor } })
                        g.FillRectangle(b, r);
                }
                return;
            }
            // BackwardDiagonal gets the same 45° angle as ForwardDiagonal here, not the opposite
            // diagonal.
            float angle = GradientStyle == GradientStyle.Vertical ? 90f : GradientStyle == GradientStyle.Horizontal ? 0f : 45f;
            using (Brush b = new System.Drawing.Drawing2D.LinearGradientBrush(r, ForeColor, BackColor, angle)) g.FillRectangle(b, r);
        }
    }
}
