using Sage.Messaging;

namespace Sage.Business.CRE
{
	/// <summary>
	/// Requests the "EVENT" message board and returns it only when it is
	/// backed by an inner message board.
	/// </summary>
	internal sealed class DesktopChannelProvider
    {
        /// <summary>
        /// Returns null when the board is not a proxy or has no inner board, so callers must check
        /// for null.
        /// </summary>
        internal static IMessageBoard GetBroadcastChannel()
		{
			IMessageBoardProvider provider = new RequiredMessageBoardProvider();
			IMessageBoard board = provider.GetMessageBoard("EVENT");
			IMessageBoardProxy proxy = board as IMessageBoardProxy; 
			if (proxy == null || !proxy.HasInnerMessageBoard) 
			{ 
				board = null; 
			}
			return board;
		}
	}
}
