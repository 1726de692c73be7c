using System;
using System.Windows.Forms;
using Sage.AOF;

namespace Sage.Windows.Forms.Controls
{
    /// <summary>Message boxes shown over their owner window.</summary>
    public static class MessageBoxHelper
    {
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(owner, text, caption, buttons, icon);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
        }
    }

    /// <summary>Direction in which a wizard page is being left.</summary>
    public enum ElementDeactivationDirection
    {
        Next,
        Back,
        Cancel,
        Finish
    }

    /// <summary>
    /// A page of a wizard-like sequence sharing one working set. The host calls OnElementActivate when the page is
    /// shown and OnElementDeactivate when it is left; false keeps the page.
    /// </summary>
    public class UIElementsBase : UserControl
    {
        private readonly WorkingSet _workingSet;

        public UIElementsBase() : this(new WorkingSet()) { }

        /// <param name="workingSet">The host's WorkingSet (handed over as object).</param>
        public UIElementsBase(object workingSet) { _workingSet = (WorkingSet)workingSet; }

        /// <summary>Raised when the page's state changed (e.g. whether Next may be enabled); the host re-reads it.</summary>
        public event EventHandler ElementStateChanged;

        protected void FireElementStateChanged() { if (ElementStateChanged != null) ElementStateChanged(this, EventArgs.Empty); }

        public WorkingSet WorkingSetReference() { return _workingSet; }

        public virtual bool OnElementActivate() { return true; }

        public virtual bool OnElementDeactivate(ElementDeactivationDirection direction) { return true; }
    }
}
