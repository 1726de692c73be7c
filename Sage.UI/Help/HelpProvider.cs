/*
 * Extender component that attaches help file and page settings to a form's controls and shows
 * Windows Forms help when F1 is pressed. Setting Parent moves the HelpRequested handler from the
 * old control to the new one. The handler finds the innermost focused control and walks up its
 * parents, taking the first file and the first page found on the way, and falls back to the
 * form-level values for whichever is missing. Help files given with a scheme are resolved through
 * Paths.ResolveUrl before display.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Sage.Configuration;

namespace Sage.UI.Help
{
    /// <summary>
    /// Context help for a form: each control may name its own help file and page, else the form's (FormHelpFile,
    /// FormHelpTopicPage) apply. F1 on the Parent shows the help of the focused control. Help files may be given as
    /// tsPath:// URLs.
    /// </summary>
    [ProvideProperty("HelpFile", typeof(Control))]
    [ProvideProperty("HelpPage", typeof(Control))]
    public class HelpProvider : Component, IExtenderProvider
    {
        /// <summary>
        /// Values per control; a control with no entry reads as null.
        /// </summary>
        private readonly Dictionary<Control, string> _files = new Dictionary<Control, string>();
        private readonly Dictionary<Control, string> _pages = new Dictionary<Control, string>();
        private Control _parent;

        public HelpProvider() { }
        public HelpProvider(IContainer container) { if (container != null) container.Add(this); }

        public string FormHelpFile { get; set; }
        public string FormHelpTopicPage { get; set; }

        public Control Parent
        {
            get { return _parent; }
            set
            {
                // Detaching before reassigning stops the old parent from firing the handler and
                // keeps it from being attached twice.
                if (_parent != null) _parent.HelpRequested -= OnHelpRequested;
                _parent = value;
                if (_parent != null) _parent.HelpRequested += OnHelpRequested;
            }
        }

        /// <summary>
        /// Every control gets the HelpFile and HelpPage properties in the designer.
        /// </summary>
        public bool CanExtend(object extendee) { return extendee is Control; }

        public string GetHelpFile(Control control) { string v; return _files.TryGetValue(control, out v) ? v : null; }
        public void SetHelpFile(Control control, string value) { _files[control] = value; }
        public string GetHelpPage(Control control) { string v; return _pages.TryGetValue(control, out v) ? v : null; }
        public void SetHelpPage(Control control, string value) { _pages[control] = value; }

        /// <summary>Shows the form's help topic.</summary>
        public void ShowFormHelp()
        {
            ShowHelpPage(_parent, FormHelpFile, FormHelpTopicPage);
        }

        /// <summary>Shows a page of a help file.</summary>
        public void ShowHelpPage(Control parent, string helpFile, string page)
        {
            if (string.IsNullOrEmpty(helpFile)) return;
            string file = helpFile.IndexOf("://", StringComparison.Ordinal) > 0 ? Paths.ResolveUrl(helpFile) : helpFile;
            // Without a page the file opens at its default view; otherwise it navigates to that
            // topic.
            if (string.IsNullOrEmpty(page)) System.Windows.Forms.Help.ShowHelp(parent, file);
            else System.Windows.Forms.Help.ShowHelp(parent, file, HelpNavigator.Topic, page);
        }

        private void OnHelpRequested(object sender, HelpEventArgs e)
        {
            // Descends through nested containers to the control that actually has focus; a Parent
            // that is not a ContainerControl leaves c null, and the form-level values are used.
            Control c = _parent is ContainerControl ? ((ContainerControl)_parent).ActiveControl : null;
            while (c is ContainerControl && ((ContainerControl)c).ActiveControl != null) c = ((ContainerControl)c).ActiveControl;
            string file = null, page = null;
            // The walk stops before Parent, so values set on Parent itself are never read. The
            // nearest value wins, and file and page are resolved separately, so a button's page
            // can pair with its panel's file.
            for (Control walk = c; walk != null && walk != _parent; walk = walk.Parent)
            {
                if (file == null) file = GetHelpFile(walk);
                if (page == null) page = GetHelpPage(walk);
            }
            // An empty string counts as unset and falls back to the form's value.
            ShowHelpPage(_parent, string.IsNullOrEmpty(file) ? FormHelpFile : file, string.IsNullOrEmpty(page) ? FormHelpTopicPage : page);
            // Marks the F1 request as handled so no other help handler runs for it.
            e.Handled = true;
        }
    }
}
