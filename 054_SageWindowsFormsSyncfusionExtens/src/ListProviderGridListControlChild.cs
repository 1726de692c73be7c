using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Tools;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;

namespace Sage.Windows.Forms.SyncfusionExtensions
{
    /// <summary>
    /// Manage the mouse messages as they were handled by the gridlistcontrolchild
    /// </summary>
    public class ListProviderGridListControlChild : MCGridListControlChild
    {
        MethodInfo _WmMouseDownMethod;

        public ListProviderGridListControlChild(GridListControl listControl)
            : base(listControl)
        { }

        protected override void WndProc(ref Message m)
        {
            // 0x201 is WM_LBUTTONDOWN, and it bypasses the base handling.
            if (m.Msg == 0x201)
            { // WM_LBUTTONDOWN
                // Call the logic manually to avoid explicitly referencing WmMouseDown.
                // This gets around the problem that our code compiled against an
                // assembly of a particular version could break on a different version
                // that no longer uses is overloaded method internally.
                CallWmMouseDown(ref m);
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        private void CallWmMouseDown(ref Message m)
        {
            if (_WmMouseDownMethod == null)
            {
                // The lookup is cached on first use. If it fails, the click is dropped silently
                // and is never passed to base.WndProc.
                _WmMouseDownMethod = typeof(Control).GetMethod("WmMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
            }
            if (_WmMouseDownMethod != null)
            {
                // The message is boxed into the arguments, so changes the callee makes to it do
                // not reach m.
                _WmMouseDownMethod.Invoke(this, new object[] { m, MouseButtons.Left, 1 });
            }
        }
    }
}
