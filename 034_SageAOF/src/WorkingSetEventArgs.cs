using System;

namespace Sage.AOF
{
	/// <summary>
	/// Carries the WorkingSet an event concerns. It is null unless passed in or set.
	/// </summary>
	public class WorkingSetEventArgs : EventArgs
	{
		public WorkingSetEventArgs()
		{}

		public WorkingSetEventArgs(WorkingSet wSet) : this()
		{
			_wSet = wSet;
		}

		public WorkingSet WorkingSetReference
		{
			get
			{
				return _wSet;
			}

			set
			{
				_wSet = value;
			}
		}
		
		private WorkingSet _wSet;
	}
}
