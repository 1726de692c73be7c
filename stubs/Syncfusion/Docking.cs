// Stand-in for the grid suite's docking manager (Syncfusion.Windows.Forms.Tools.DockingManager): docks a control on an
// edge of its host form with a plain splitter and caption; floating, auto-hide and dragging are not offered, so
// DragAllow is never raised.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public enum DockingStyle { Top, Bottom, Left, Right, Fill, Tabbed }

    public class DragAllowEventArgs : CancelEventArgs
    {
        public DragAllowEventArgs(Control control) { Control = control; }
        public Control Control { get; private set; }
    }
    public delegate void DragAllowEventHandler(object sender, DragAllowEventArgs e);

    public class DockStateChangeEventArgs : EventArgs
    {
        public DockStateChangeEventArgs(Control[] controls) { Controls = controls; }
        public Control[] Controls { get; private set; }
    }
    public delegate void DockStateChangeEventHandler(object sender, DockStateChangeEventArgs e);

    public class DockActivationChangedEventArgs : EventArgs
    {
        public DockActivationChangedEventArgs(Control control, bool activated) { Control = control; Activated = activated; }
        public Control Control { get; private set; }
        public bool Activated { get; private set; }
    }
    public delegate void DockActivationChangedEventHandler(object sender, DockActivationChangedEventArgs e);

    public class DockVisibilityChangedEventArgs : EventArgs
    {
        public DockVisibilityChangedEventArgs(Control control) { Control = control; }
        public Control Control { get; private set; }
    }
    public delegate void DockVisibilityChangedEventHandler(object sender, DockVisibilityChangedEventArgs e);

    /// <summary>Caption look of a docked control, filled in by handlers of ProvideGraphicsItems.</summary>
    public class ProvideGraphicsItemsEventArgs : EventArgs
    {
        public ProvideGraphicsItemsEventArgs(Control control) { Control = control; }
        public Control Control { get; private set; }
        public Font CaptionFont { get; set; }
        public Color CaptionForeground { get; set; }
        public Brush CaptionBackground { get; set; }
    }
    public delegate void ProvideGraphicsItemsEventHandler(object sender, ProvideGraphicsItemsEventArgs e);

    public class DockingManager : Component
    {
        private class DockHost : Panel
        {
            public readonly Control Docked;
            public readonly Label Caption = new Label { Dock = DockStyle.Top, Height = 20, TextAlign = ContentAlignment.MiddleLeft };
            public Splitter Splitter;
            public DockHost(Control docked) { Docked = docked; docked.Dock = DockStyle.Fill; Controls.Add(docked); Controls.Add(Caption); }
        }

        private readonly Dictionary<Control, DockHost> _hosts = new Dictionary<Control, DockHost>();

        public DockingManager() { }
        public DockingManager(IContainer container) { if (container != null) container.Add(this); }

        public Form HostForm { get; set; }
        /// <summary>
        /// DisallowFloating, AutoHideEnabled, PersistState, MenuButtonEnabled and EnableContextMenu
        /// are only stored in this stub and change nothing, whereas the suite's manager honours
        /// them, for example saving the dock layout when PersistState is set.
        /// </summary>
        public bool DisallowFloating { get; set; }
        public bool AutoHideEnabled { get; set; }
        public bool PersistState { get; set; }
        public bool MenuButtonEnabled { get; set; }
        public bool EnableContextMenu { get; set; }
        /// <summary>The docked control holding the focus, if any.</summary>
        public Control ActiveControl { get; private set; }

        public event DragAllowEventHandler DragAllow;
        public event DockStateChangeEventHandler DockStateChanged;
        public event DockActivationChangedEventHandler DockControlActivated;
        public event DockVisibilityChangedEventHandler DockVisibilityChanged;
        public event ProvideGraphicsItemsEventHandler ProvideGraphicsItems;

        /// <summary>Docks the control on an edge of the parent, with the given width (or height).</summary>
        public void DockControl(Control control, Control parent, DockingStyle style, int size)
        {
            DockHost host = new DockHost(control);
            // DockingStyle.Tabbed falls through to the right edge here, whereas the suite's
            // manager adds the control as a tab beside the parent docked control.
            DockStyle dock = style == DockingStyle.Left ? DockStyle.Left : style == DockingStyle.Top ? DockStyle.Top
                : style == DockingStyle.Bottom ? DockStyle.Bottom : style == DockingStyle.Fill ? DockStyle.Fill : DockStyle.Right;
            host.Dock = dock;
            if (dock == DockStyle.Left || dock == DockStyle.Right) host.Width = size; else host.Height = size;
            host.Splitter = new Splitter { Dock = dock };
            parent.Controls.Add(host.Splitter);
            parent.Controls.Add(host);
            _hosts[control] = host;
            control.Enter += delegate { SetActive(control, true); };
            control.Leave += delegate { SetActive(control, false); };
            host.Caption.Paint += delegate(object s, PaintEventArgs e) { PaintCaption(host, e); };
            if (DockStateChanged != null) DockStateChanged(this, new DockStateChangeEventArgs(new Control[] { control }));
        }

        private void SetActive(Control control, bool active)
        {
            ActiveControl = active ? control : null;
            if (DockControlActivated != null) DockControlActivated(this, new DockActivationChangedEventArgs(control, active));
            _hosts[control].Caption.Invalidate();
        }

        private void PaintCaption(DockHost host, PaintEventArgs e)
        {
            ProvideGraphicsItemsEventArgs args = new ProvideGraphicsItemsEventArgs(host.Docked) { CaptionFont = host.Caption.Font, CaptionForeground = SystemColors.ControlText };
            if (ProvideGraphicsItems != null) ProvideGraphicsItems(this, args);
            if (args.CaptionBackground != null) e.Graphics.FillRectangle(args.CaptionBackground, host.Caption.ClientRectangle);
            else e.Graphics.Clear(SystemColors.Control);
            TextRenderer.DrawText(e.Graphics, host.Caption.Text, args.CaptionFont, host.Caption.ClientRectangle, args.CaptionForeground, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }

        public void SetDockLabel(Control control, string label)
        {
            DockHost host;
            if (_hosts.TryGetValue(control, out host)) { host.Caption.Text = label; host.Caption.Invalidate(); }
        }

        public bool GetDockVisibility(Control control)
        {
            DockHost host;
            return _hosts.TryGetValue(control, out host) && host.Visible;
        }

        public void SetDockVisibility(Control control, bool visible)
        {
            DockHost host;
            if (!_hosts.TryGetValue(control, out host) || host.Visible == visible) return;
            host.Visible = visible;
            host.Splitter.Visible = visible;
            if (DockVisibilityChanged != null) DockVisibilityChanged(this, new DockVisibilityChangedEventArgs(control));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (DockHost host in _hosts.Values) { host.Parent?.Controls.Remove(host.Splitter); host.Parent?.Controls.Remove(host); host.Controls.Remove(host.Docked); }
                _hosts.Clear();
            }
            base.Dispose(disposing);
        }
    }
}
