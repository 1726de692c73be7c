/*
 * Content window that creates a borderless NoDMForm only when first needed, through the private
 * Form property. Most interface members do nothing or return fixed values such as true, an empty
 * string or zero. Close and Dispose drop the form, so a later Show, Hide or GetWindow builds a new
 * one.
 */
using System;
using Sage.UI.AppShell;
using System.Windows.Forms;

namespace VelraZo.DMTasks
{
	public class NoDMContentWindow : IContentWindow, IDisposable
	{
		private NoDMForm _form;
		/// <summary>
		/// Each instance gets its own random GUID string as its ID.
		/// </summary>
		private string _id = Guid.NewGuid().ToString();

		public NoDMContentWindow()
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_form != null)
				{
					_form.Dispose();
					_form = null;
				}
			}
		}

		public void Close()
		{
			if( _form != null )
			{
				_form.Close();
				_form = null;
			}
		}

		public void Show()
		{
			// Show is called only on a newly created form; later calls just set Visible.
			if (_form == null)
			{
				Form.Show();
			}
			Form.Visible = true;
		}

		public void Hide()
		{
			Form.Visible = false;
		}

		public string ID
		{
			get { return _id; }
		}

		public void InitializeWithArguments(IAppShell appshell, string arguments)
		{
		}

		public string GetDocumentName()
		{
			return string.Empty;
		}

		public int GetWindow()
		{
			return Form.Handle.ToInt32();
		}
    
		public bool CanClose()
		{
			return true;
		}

		public bool CanHide()
		{
			return true;
		}

		public string GetName()
		{
			return string.Empty;
		}

		public void Initialize(IAppShell appshell)
		{
		}

		public int GetIcon()
		{
			return 0;
		}

		private Form Form
		{
			get
			{
				if (_form == null)
				{
					_form = new NoDMForm();
					_form.FormBorderStyle = FormBorderStyle.None;
				}
				return _form;
			}
		}
	}
}
