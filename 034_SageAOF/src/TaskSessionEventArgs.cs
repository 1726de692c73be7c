/*
 * Event data that carries a TaskSession, given at construction or set later through the property;
 * it stays null when never set.
 */
using System;

namespace Sage.AOF
{
	public class TaskSessionEventArgs : EventArgs
	{
		public TaskSessionEventArgs()
		{}

		public TaskSessionEventArgs(TaskSession session) : this()
		{
			_taskSession = session;
		}

		public TaskSession TaskSession
		{
			get
			{
				return _taskSession;
			}

			set
			{
				_taskSession = value;
			}
		}
		
		private TaskSession _taskSession;
	}
}
