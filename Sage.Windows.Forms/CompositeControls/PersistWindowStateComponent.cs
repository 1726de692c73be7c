/*
 * Saves a form's bounds and window state to an XML file when the form closes and applies them when
 * it next loads. Setting Form moves the Load and FormClosed handlers from the previous form to the
 * new one, and both handlers do nothing unless PersistenceEnabled is true. OnClosed writes the
 * normal-state bounds and the state as invariant-culture attributes. OnLoad reads them back
 * through Int and applies them only when they describe a window that can be seen.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Sage.Configuration;

namespace Sage.Windows.Forms.CompositeControls
{
    /// <summary>
    /// Keeps a form's position, size and window state between runs, in
    /// &lt;UserConfigLocation&gt;\WindowState\&lt;SettingsFolderName&gt;\&lt;SettingsFileName&gt;: restored on Load, saved on FormClosed.
    /// </summary>
    public class PersistWindowStateComponent : Component
    {
        private Form _form;

        public PersistWindowStateComponent() { }
        /// <summary>
        /// Adding itself to the container means it is disposed along with the container.
        /// </summary>
        public PersistWindowStateComponent(IContainer container) { if (container != null) container.Add(this); }

        public bool PersistenceEnabled { get; set; }
        public string SettingsFolderName { get; set; }
        public string SettingsFileName { get; set; } = "WindowState.xml";

        public Form Form
        {
            get { return _form; }
            set
            {
                if (_form != null) { _form.Load -= OnLoad; _form.FormClosed -= OnClosed; }
                _form = value;
                if (_form != null) { _form.Load += OnLoad; _form.FormClosed += OnClosed; }
            }
        }

        private string SettingsFile
        {
            // When SettingsFolderName is null, the form's Name is used, so a form named OrderForm
            // gets WindowState\OrderForm\WindowState.xml under the user configuration folder. That
            // case needs Form to be set.
            get { return Path.Combine(Path.Combine(Path.Combine(LibraryManager.UserConfigLocation, "WindowState"), SettingsFolderName ?? _form.Name), SettingsFileName); }
        }

        private void OnLoad(object sender, EventArgs e)
        {
            if (!PersistenceEnabled || !File.Exists(SettingsFile)) return;
            XmlDocument doc = new XmlDocument();
            doc.Load(SettingsFile);
            XmlElement el = doc.DocumentElement;
            Rectangle bounds = new Rectangle(Int(el, "X"), Int(el, "Y"), Int(el, "Width"), Int(el, "Height"));
            // A missing or unreadable attribute reads as 0. A zero or negative size keeps the
            // form's default placement. So do bounds that no longer overlap the working area of
            // the screen nearest to them, for example on a monitor that has since been removed.
            if (bounds.Width <= 0 || bounds.Height <= 0 || !Screen.GetWorkingArea(bounds).IntersectsWith(bounds)) return;
            // The Manual start position keeps the form's own positioning from overriding the
            // restored bounds. Setting Maximized after the bounds makes those bounds the size the
            // form returns to when it is restored.
            _form.StartPosition = FormStartPosition.Manual;
            _form.Bounds = bounds;
            if (el.GetAttribute("State") == FormWindowState.Maximized.ToString()) _form.WindowState = FormWindowState.Maximized;
        }

        private void OnClosed(object sender, FormClosedEventArgs e)
        {
            if (!PersistenceEnabled) return;
            // A maximized or minimized window saves RestoreBounds, its normal size and place, so
            // the form never reopens with its maximized size as its normal bounds.
            Rectangle b = _form.WindowState == FormWindowState.Normal ? _form.Bounds : _form.RestoreBounds;
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
            XmlDocument doc = new XmlDocument();
            XmlElement el = doc.CreateElement("WindowState");
            doc.AppendChild(el);
            el.SetAttribute("X", b.X.ToString(CultureInfo.InvariantCulture));
            el.SetAttribute("Y", b.Y.ToString(CultureInfo.InvariantCulture));
            el.SetAttribute("Width", b.Width.ToString(CultureInfo.InvariantCulture));
            el.SetAttribute("Height", b.Height.ToString(CultureInfo.InvariantCulture));
            // Minimized is saved as Normal, so a form never reopens minimized; OnLoad acts only on
            // Maximized.
            el.SetAttribute("State", _form.WindowState == FormWindowState.Minimized ? FormWindowState.Normal.ToString() : _form.WindowState.ToString());
            doc.Save(SettingsFile);
        }

        private static int Int(XmlElement el, string name)
        {
            int v;
            return int.TryParse(el.GetAttribute(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
        }
    }
}
