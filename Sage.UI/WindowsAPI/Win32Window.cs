using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Sage.PInvoke;

namespace Sage.UI.WindowsAPI
{
    /// <summary>A window known by its handle, to which messages can be sent or posted.</summary>
    public class Win32Window : IWin32Window
    {
        private readonly IntPtr _handle;
        public Win32Window(IntPtr handle) { _handle = handle; }
        public IntPtr Handle { get { return _handle; } }

        public int SendMessage(int msg, int wParam, int lParam)
        {
            return User32.SendMessage(_handle, msg, new IntPtr(wParam), new IntPtr(lParam)).ToInt32();
        }

        public bool PostMessage(int msg, int wParam, int lParam)
        {
            return User32.PostMessage(_handle, msg, new IntPtr(wParam), new IntPtr(lParam));
        }
    }

    /// <summary>One message taken from the thread's queue: HookCode, WParam (remove flag), LParam (pointer to a MSG).</summary>
    public class GetMessageHookEventArgs : EventArgs
    {
        internal bool PassedOn;
        public GetMessageHookEventArgs(int hookCode, IntPtr wParam, IntPtr lParam) { HookCode = hookCode; WParam = wParam; LParam = lParam; }
        public int HookCode { get; private set; }
        public IntPtr WParam { get; private set; }
        public IntPtr LParam { get; private set; }
        /// <summary>True when the message is being removed from the queue (PM_REMOVE).</summary>
        public bool RemoveFromMsgQueue { get { return WParam.ToInt32() == 1; } }
    }

    /// <summary>
    /// A form that sees the messages its windows take from the thread's queue before they are dispatched
    /// (OnGetMessageHookEvent). A message that an override does not pass on to the base method is not dispatched.
    /// </summary>
    public class GetMessageHookForm : Form, IMessageFilter
    {
        private readonly bool _hookEnabled = true;

        public GetMessageHookForm() { }

        /// <summary>With <paramref name="hookEnabled"/> false the form sees no queued messages.</summary>
        public GetMessageHookForm(bool hookEnabled) { _hookEnabled = hookEnabled; }

        public event EventHandler<GetMessageHookEventArgs> GetMessageHook;

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (_hookEnabled) Application.AddMessageFilter(this);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            Application.RemoveMessageFilter(this);
            base.OnHandleDestroyed(e);
        }

        /// <summary>Passes the message on: raises GetMessageHook and lets the message be dispatched.</summary>
        protected virtual void OnGetMessageHookEvent(object sender, GetMessageHookEventArgs args)
        {
            args.PassedOn = true;
            if (GetMessageHook != null) GetMessageHook(sender, args);
        }

        bool IMessageFilter.PreFilterMessage(ref Message m)
        {
            Control target = Control.FromChildHandle(m.HWnd);
            if (target == null || target.FindForm() != this) return false;
            MSG msg = new MSG { hwnd = m.HWnd, message = unchecked((uint)m.Msg), wParam = m.WParam, lParam = m.LParam };
            IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(MSG)));
            try
            {
                Marshal.StructureToPtr(msg, p, false);
                GetMessageHookEventArgs args = new GetMessageHookEventArgs(0, new IntPtr(1), p);
                OnGetMessageHookEvent(this, args);
                return !args.PassedOn;
            }
            finally { Marshal.FreeHGlobal(p); }
        }
    }
}
