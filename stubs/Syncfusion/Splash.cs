// Stand-in for the grid suite's splash panel (Syncfusion.Windows.Forms.Tools.SplashPanel): a panel shown for a while in
// a borderless top-most window placed on the desktop, closing itself after TimerInterval.
using System;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms.Tools
{
    public enum SplashAlignment { Center, SystemTray, LeftTop, RightTop, LeftBottom, RightBottom, Custom }

    public class SplashPanel : Panel
    {
        private BrushInfo _background;
        private Form _window;
        private Timer _timer;
        private Control _homeParent;

        public SplashPanel() { SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true); }

        /// <summary>
        /// AnimationSpeed and ShowAnimation are only stored and never read here, so the splash
        /// always appears at once, unlike the suite's panel, which can animate.
        /// </summary>
        public int AnimationSpeed { get; set; }
        public BrushInfo BackgroundColor { get { return _background; } set { _background = value; Invalidate(); } }
        public new Border3DStyle BorderStyle { get; set; } = Border3DStyle.Raised;
        public SplashAlignment DesktopAlignment { get; set; }
        public Point DiscreetLocation { get; set; }
        public bool ShowAnimation { get; set; }
        public bool SuspendAutoCloseWhenMouseOver { get; set; }
        /// <summary>Milliseconds the splash stays up.</summary>
        public int TimerInterval { get; set; } = 5000;
        private bool IsShowing { get { return _window != null && _window.Visible; } }

        public event EventHandler SplashDisplayed;

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (_background == null) base.OnPaintBackground(e); else _background.Fill(e.Graphics, ClientRectangle);
            ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, BorderStyle);
        }

        /// <summary>Shows the panel at its DesktopAlignment (Custom: at <paramref name="location"/>) for TimerInterval.</summary>
        public void ShowSplash(Point location, Form owner, bool modal)
        {
            if (IsShowing) { _timer.Stop(); _timer.Start(); return; }
            Size size = Size;
            _homeParent = Parent;
            if (_homeParent != null) _homeParent.Controls.Remove(this);
            _window = new Form { FormBorderStyle = FormBorderStyle.None, ShowInTaskbar = false, TopMost = true, StartPosition = FormStartPosition.Manual, ClientSize = size };
            Dock = DockStyle.Fill;
            Visible = true;
            _window.Controls.Add(this);
            _window.Location = Place(location, size);
            _timer = new Timer { Interval = Math.Max(1, TimerInterval) };
            _timer.Tick += delegate
            {
                if (SuspendAutoCloseWhenMouseOver && _window.Bounds.Contains(Control.MousePosition)) return;
                HideSplash();
            };
            _window.Shown += delegate { _timer.Start(); if (SplashDisplayed != null) SplashDisplayed(this, EventArgs.Empty); };
            if (modal) _window.ShowDialog(owner); else if (owner != null) _window.Show(owner); else _window.Show();
        }

        private void HideSplash()
        {
            if (_window == null) return;
            _timer.Stop();
            _timer.Dispose();
            Form window = _window;
            _window = null;
            window.Controls.Remove(this);
            Dock = DockStyle.None;
            Visible = false;
            if (_homeParent != null) _homeParent.Controls.Add(this);
            window.Close();
            window.Dispose();
        }

        private Point Place(Point location, Size size)
        {
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            switch (DesktopAlignment)
            {
                case SplashAlignment.Custom: return location;
                case SplashAlignment.LeftTop: return area.Location;
                case SplashAlignment.RightTop: return new Point(area.Right - size.Width, area.Top);
                case SplashAlignment.LeftBottom: return new Point(area.Left, area.Bottom - size.Height);
                case SplashAlignment.RightBottom:
                case SplashAlignment.SystemTray: return new Point(area.Right - size.Width, area.Bottom - size.Height);
                default: return new Point(area.Left + (area.Width - size.Width) / 2, area.Top + (area.Height - size.Height) / 2);
            }
        }
    }
}
