using System;

namespace VelraZo.DMPresentation
{
	/// <summary>
	/// Summary description for OnLinkEnterEventArgs.
	/// </summary>
	public class OnLinkEnterEventArgs : EventArgs
	{
		/// <summary>
		/// Carries no data; raising the event is the whole signal of entering a link.
		/// </summary>
		public OnLinkEnterEventArgs()
		{
		}
	}
}
