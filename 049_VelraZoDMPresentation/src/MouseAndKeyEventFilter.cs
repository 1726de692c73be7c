/*
 * Blocks all mouse and keyboard input while installed as a Windows Forms message filter. It does
 * this by reporting those messages as handled so they are never dispatched.
 */
namespace VelraZo.DMPresentation {
	using System;
	using System.Security.Permissions;
	using System.Windows.Forms;

	/// <summary>
	/// Message filter that swallows all mouse and keyboard messages.
	/// </summary>
	[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
	public class MouseAndKeyEventFilter : IMessageFilter
	{
		private const int WM_MOUSEFIRST = 0x0200;
		private const int WM_MOUSEWHEEL = 0x020A;
		private const int WM_KEYFIRST = 0x0100;
		private const int WM_UNICHAR = 0x0109;

		public MouseAndKeyEventFilter()
		{
		}

		public bool PreFilterMessage(ref Message m)
		{
			// Both ranges are inclusive: mouse messages up to the wheel message, and key messages
			// up to the Unicode character message. Every other message returns false and is
			// dispatched as usual.
			if ((m.Msg >= WM_MOUSEFIRST && m.Msg <= WM_MOUSEWHEEL) ||
				(m.Msg >= WM_KEYFIRST && m.Msg <= WM_UNICHAR))
			{
				return true;
			}
			return false;
		}
	}
}
