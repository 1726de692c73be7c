using System;

namespace VelraZo.DMPresentation
{
	/// <summary>
	/// Summary description for OnLinkClickEventArgs.
	/// </summary>
	public class OnLinkClickEventArgs : EventArgs
	{
		/// <summary>
		/// Carries no data; raising the event is the whole signal of a link click.
		/// </summary>
		public OnLinkClickEventArgs()
		{
		}
	}
}
