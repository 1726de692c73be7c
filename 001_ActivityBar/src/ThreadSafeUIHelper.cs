using System;
using System.Windows.Forms;
using System.Drawing;

namespace ActivityBar
{
	/// <summary>
	/// This entire class is threadsafe.
	/// </summary>
	public static class ThreadSafeUIHelper
	{
		#region Delegates

		// use delegates for thread-safe control setting.
		private delegate void SetControlVisibleCallback(Control parent, Control control, bool visible);
		private delegate void SetControlEnabledCallback(Control parent, Control control, bool enabled);
		private delegate void SetControlFocusCallback(Control parent, Control control);
		private delegate void SetControlTextCallback(Control parent, Control control, string text);
		private delegate void SetControlForeColorCallback(Control parent, Control control, Color color);
		private delegate void ActivateFormCallback(Form control);
		private delegate DialogResult DisplayMessageBoxCallback(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon);
		private delegate DialogResult DisplayMessageBoxCallback1(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton button1, MessageBoxOptions option, string helpFile, HelpNavigator navig, string topic);
		private delegate void SetActiveControlCallback(Form parent, Control control);
		private delegate void SetWaitCursorCallback(Control cntrl);
		private delegate void SetDefaultCursorCallback(Control cntrl);
		private delegate void BringToFrontCallback(Control parent, Control cntrl);
		
		#endregion Delegates
		
		#region Methods

		// SetControlVisible - does property assignation to Control with thread safety
		public static void SetControlVisibleThreadSafe(Control parent, Control control, bool visible)
		{
			// Returns without doing anything until the parent handle exists, because InvokeRequired is
			// false on any thread while no handle exists and the assignment would then run on the
			// worker thread.
			if (!parent.IsHandleCreated)
			{
				return;
			}
			if(control.InvokeRequired || parent.InvokeRequired)
			{
				// The thread test is on control and parent and the call is marshalled through parent, which
				// only works if both were created on the same thread.
				parent.Invoke(new SetControlVisibleCallback(SetControlVisibleThreadSafe), parent, control, visible);
			}
			else
			{
				control.Visible = visible;
			}
		}

		// SetControlEnabled - does property assignation to Control with thread safety
		public static void SetControlEnabledThreadSafe(Control parent, Control control, bool enabled)
		{
			if(control.InvokeRequired)
			{
				// Blocks the worker until the interface thread has run the assignment; if the
				// interface thread is waiting on this worker, both threads stall.
				parent.Invoke(new SetControlEnabledCallback(SetControlEnabledThreadSafe), parent, control, enabled);
			}
			else
			{
				control.Enabled = enabled;
			}
		}

		// SetControlFocus - does property assignation to Control with thread safety
		public static void SetControlFocusThreadSafe(Control parent, Control control)
		{
			if(control.InvokeRequired)
			{
				parent.Invoke(new SetControlFocusCallback(SetControlFocusThreadSafe), parent, control);
			}
			else
			{
				control.Focus();
			}
		}

		// SetControlText - does property assignation to Control with thread safety
		public static void SetControlTextThreadSafe(Control parent, Control control, string text)
		{
			if(control.InvokeRequired)
			{
				parent.Invoke(new SetControlTextCallback(SetControlTextThreadSafe), parent, control, text);
			}
			else
			{
				control.Text = text;
			}
		}

		// SetControlForeColor - does property assignation to Control with thread safety
		public static void SetControlForeColorThreadSafe(Control parent, Control control, Color color)
		{
			if(control.InvokeRequired)
			{
				parent.Invoke(new SetControlForeColorCallback(SetControlForeColorThreadSafe), parent, control, color);
			}
			else
			{
				control.ForeColor = color;
			}
		}

		// ActivateForm - activates the Form with thread safety
		public static void ActivateFormThreadSafe(Form form)
		{
			if(form.InvokeRequired)
			{
				// Re-enters this same method on the form's thread, where InvokeRequired is false,
				// so the recursion is always one level deep.
				form.Invoke(new ActivateFormCallback(ActivateFormThreadSafe), form);
			}
			else
			{
				form.Activate();
			}
		}

		/// <summary>
		///     this is an overload for DisplayThreadSafeMessageBox.  Plug it into the MessageBox call, with
		///     this option you can quickly plug in and make something threadsafe.
		/// </summary>
		public static DialogResult DisplayThreadSafeMessageBox(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			// Throws InvalidCastException when owner is an IWin32Window that is not a Control,
			// since only a Control can marshal the call to its creating thread.
			Control control = (Control) owner;
			if(control.InvokeRequired)
			{
				// Invoke blocks the worker until the user closes the box on the interface thread,
				// so the worker receives the real DialogResult.
				return (DialogResult) control.Invoke(new DisplayMessageBoxCallback(DisplayThreadSafeMessageBox), owner, text, caption, buttons, icon);
			}
			else
			{
				return MessageBox.Show(owner, text, caption, buttons, icon);
			}
		}

		// DisplayThreadSafeMessageBox
		public static DialogResult DisplayThreadSafeMessageBox(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton button1, MessageBoxOptions option, string helpFile, HelpNavigator navig, string topic)
		{
			Control control = (Control) owner;
			if(control.InvokeRequired)
			{
				// cannot pass a primitive type object (NULL or HELPTARGET in this case) to Invoke(), convert to a type like String.
				return (DialogResult) control.Invoke(new DisplayMessageBoxCallback1(DisplayThreadSafeMessageBox),owner, text, caption, buttons, icon, button1, option, helpFile, navig, topic);
			}
			else
			{
				return MessageBox.Show(owner,text,caption,buttons,icon,button1,option,helpFile,navig,topic);
			}
		}

		// SetWaitCursor
		public static void SetWaitCursor(Control cntrl)
		{
			if(cntrl.InvokeRequired)
			{
				// Sets the cursor of this control only, so the wait cursor shows only while the
				// pointer is over it and its children.
				cntrl.Invoke(new SetWaitCursorCallback(SetWaitCursor), cntrl);
			}
			else
			{
				cntrl.Cursor = Cursors.WaitCursor;
			}
		}

		// SetDefaultCursor - i.e. return to pointer
		public static void SetDefaultCursor(Control cntrl)
		{
			if(cntrl.InvokeRequired)
			{
				// Pairs with SetWaitCursor and undoes it for the same control.
				cntrl.Invoke(new SetDefaultCursorCallback(SetDefaultCursor), cntrl);
			}
			else
			{
				cntrl.Cursor = Cursors.Default;
			}
		}

		// BringToFront
		public static void BringToFront(Control parent, Control cntrl)
		{
			if(cntrl.InvokeRequired)
			{
				// Routed through parent like the other paired calls, so parent must share the
				// thread of cntrl.
				parent.Invoke(new BringToFrontCallback(BringToFront), parent, cntrl);
			}
			else
			{
				cntrl.BringToFront();
			}
		}
		
		/// <summary>
		///     This basically just plugs in for the ActiveControl statement
		/// </summary>
		public static void SetActiveControl(Form parent, Control control)
		{
			// The thread test is on the form rather than the control because the ActiveControl
			// assignment is made on the form.
			if(parent.InvokeRequired)
			{
				parent.Invoke(new SetActiveControlCallback(SetActiveControl), parent, control);
			}
			else
			{
				parent.ActiveControl = control;
			}
		}

		#endregion Methods

	}
}
