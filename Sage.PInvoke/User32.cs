/*
 * Wraps three user32 calls so that the same code runs with or without Windows. On Win32NT each
 * public method goes straight to its native import. Elsewhere GetKeyState reads the Windows Forms
 * modifier state, SendMessage calls the target control's WndProc directly, and PostMessage queues
 * that same call on the control's thread. The enums and structs hold key codes, message numbers
 * and native layouts for callers.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Sage.PInvoke
{
    /// <summary>
    /// user32.dll functions. Where Windows' user32 is absent (Mono on Linux), GetKeyState answers for the modifier keys
    /// from the Windows Forms keyboard state, and messages go to the Windows Forms control owning the handle.
    /// </summary>
    public static class User32
    {
        /// <summary>
        /// Win32NT covers the NT-based Windows versions; every other platform takes the managed
        /// fallbacks below.
        /// </summary>
        private static bool IsWindows { get { return Environment.OSVersion.Platform == PlatformID.Win32NT; } }

        [DllImport("user32.dll", EntryPoint = "GetKeyState")]
        private static extern short NativeGetKeyState(int virtualKey);

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr NativeSendMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "PostMessage")]
        private static extern bool NativePostMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>Key state; negative while the key is down.</summary>
        public static short GetKeyState(int virtualKey)
        {
            if (IsWindows) return NativeGetKeyState(virtualKey);
            Keys mods = Control.ModifierKeys;
            // Only SHIFT, CONTROL and MENU can read as down off Windows; any other key, such as
            // TAB or F1, always reports 0.
            bool down = (virtualKey == (int)VirtualKeys.SHIFT && (mods & Keys.Shift) != 0)
                || (virtualKey == (int)VirtualKeys.CONTROL && (mods & Keys.Control) != 0)
                || (virtualKey == (int)VirtualKeys.MENU && (mods & Keys.Alt) != 0);
            // unchecked is needed because 0x8000 is outside short's range; as a short it is
            // -32768, so callers testing for a negative value see the key as down.
            return down ? unchecked((short)0x8000) : (short)0;
        }

        public static IntPtr SendMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            if (IsWindows) return NativeSendMessage(hwnd, msg, wParam, lParam);
            // FromHandle gives null for a handle that no Windows Forms control of this process
            // owns, and then nothing is delivered.
            Control target = Control.FromHandle(hwnd);
            if (target == null) return IntPtr.Zero;
            Message m = Message.Create(hwnd, msg, wParam, lParam);
            // WndProc is protected, so it is reached through reflection and runs synchronously on
            // the calling thread.
            typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(target, new object[] { m });
            return m.Result;
        }

        public static bool PostMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            if (IsWindows) return NativePostMessage(hwnd, msg, wParam, lParam);
            Control target = Control.FromHandle(hwnd);
            if (target == null) return false;
            // BeginInvoke returns at once and later runs SendMessage's fallback on the control's
            // thread, which gives post-style delivery.
            target.BeginInvoke(new MethodInvoker(delegate { SendMessage(hwnd, msg, wParam, lParam); }));
            return true;
        }
    }

    /// <summary>Virtual-key codes.</summary>
    public enum VirtualKeys
    {
        TAB = 0x09,
        RETURN = 0x0D,
        /// <summary>
        /// These three codes are the ones GetKeyState's fallback maps to Keys.Shift, Keys.Control
        /// and Keys.Alt.
        /// </summary>
        SHIFT = 0x10,
        CONTROL = 0x11,
        MENU = 0x12,
        ESCAPE = 0x1B,
        F1 = 0x70
    }

    /// <summary>Window message numbers.</summary>
    public enum Msgs
    {
        NEXTDLGCTL = 0x0028,
        KEYDOWN = 0x0100,
        KEYUP = 0x0101,
        CHAR = 0x0102,
        HSCROLL = 0x0114,
        VSCROLL = 0x0115
    }

    /// <summary>The MSG structure of a thread's message queue.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MSG
    {
        /// <summary>
        /// Sequential layout keeps these fields in the native MSG order; ptX and ptY take the place
        /// of its POINT member.
        /// </summary>
        public IntPtr hwnd;
        public UInt32 message;
        public IntPtr wParam;
        public IntPtr lParam;
        public UInt32 time;
        public int ptX;
        public int ptY;
    }

    /// <summary>The USER_INFO_0 structure: a user name.</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct USER_INFO_0
    {
        /// <summary>
        /// With CharSet.Unicode this string marshals as a pointer to a UTF-16 name.
        /// </summary>
        public string usri0_name;
    }

    /// <summary>The SERVER_INFO_100 structure: platform and server name.</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SERVER_INFO_100
    {
        public int sv100_platform_id;
        public string sv100_name;
    }
}
