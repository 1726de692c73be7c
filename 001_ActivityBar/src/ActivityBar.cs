using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace ActivityBar
{
	/// <summary>
	/// A bar of segments in which one lit segment (ActivityColor) runs from left to right while
	/// work goes on. PerformActivity is called in a loop on a worker thread: each call waits
	/// Interval milliseconds, moves the lit segment one step on and repaints on the UI thread.
	/// </summary>
	public class ActivityBar : Control
	{
		private Color _activityColor = SystemColors.ActiveCaption;
		private int _interval = 100;
		private int _segments = 8;
		private volatile int _position = -1;

		public ActivityBar()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
		}

		/// <summary>Colour of the lit segment.</summary>
		public Color ActivityColor
		{
			get { return _activityColor; }
			set { _activityColor = value; Repaint(); }
		}

		/// <summary>Milliseconds PerformActivity waits before each step.</summary>
		public int Interval
		{
			get { return _interval; }
			set
			{
				if (value < 0) throw new ArgumentOutOfRangeException("value");
				_interval = value;
			}
		}

		/// <summary>Number of segments the bar is divided into.</summary>
		public int Segments
		{
			get { return _segments; }
			set
			{
				if (value < 1) throw new ArgumentOutOfRangeException("value");
				_segments = value;
				Repaint();
			}
		}

		/// <summary>Waits Interval milliseconds, then lights the next segment (after the last, the first). Callable from any thread.</summary>
		public void PerformActivity()
		{
			Thread.Sleep(_interval);
			_position = (_position + 1) % _segments;
			Repaint();
		}

		private void Repaint()
		{
			if (!IsHandleCreated || IsDisposed) return;
			try
			{
				if (InvokeRequired) BeginInvoke(new MethodInvoker(Invalidate));
				else Invalidate();
			}
			catch (InvalidOperationException)
			{
				// the handle went away between the test and the call: nothing left to paint
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Rectangle area = ClientRectangle;
			int segments = _segments;
			int position = _position;
			using (Brush lit = new SolidBrush(_activityColor))
			{
				for (int i = 0; i < segments; i++)
				{
					int left = area.Left + area.Width * i / segments;
					int right = area.Left + area.Width * (i + 1) / segments;
					Rectangle segment = new Rectangle(left + 1, area.Top + 1, Math.Max(0, right - left - 2), Math.Max(0, area.Height - 2));
					if (i == position) e.Graphics.FillRectangle(lit, segment);
					else e.Graphics.DrawRectangle(SystemPens.ControlDark, segment.X, segment.Y, segment.Width - 1, segment.Height - 1);
				}
			}
		}
	}
}
