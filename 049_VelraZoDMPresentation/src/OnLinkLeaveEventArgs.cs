using System;

namespace VelraZo.DMPresentation
{
	/// <summary>
	/// Summary description for OnLinkLeaveEventArgs.
	/// </summary>
	public class OnLinkLeaveEventArgs : EventArgs
	{
		/// <summary>
		/// Carries no data; raising the event is the whole signal of leaving a link.
		/// </summary>
		public OnLinkLeaveEventArgs()
		{
		}
	}
}
