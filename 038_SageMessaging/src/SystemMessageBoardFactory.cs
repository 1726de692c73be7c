using System;
using System.Runtime.InteropServices;
using Sage.Remoting;

namespace Sage.Messaging
{
    /// <summary>
    /// Reaches the system message board: the board of the remote target service (RTS) that serves the
    /// Document Management server, published at {RemoteTargetServiceUrl}/RemoteTargetDispatcher.rem
    /// (see <see cref="DataStoreUrlReader"/>; default tcp://127.0.0.1:9000/).
    /// </summary>
    [ComVisible(false)]
    public static class SystemMessageBoardFactory
    {
        /// <summary>
        /// Message id answered by the RTS ping target (015 RemoteTargetServicePing: ping=alive).
        /// </summary>
        public const string PingMessageId = "RemoteTargetServicePing";

        public static IMessageChannel ServerMessageBoardChannel
        {
            get
            {
                string url = new DataStoreUrlReader().GetUrl("RemoteTargetDispatcher.rem");
                CountedChannelRegistrar.RegisterClient(url);
                return (IMessageChannel)Activator.GetObject(typeof(IMessageChannel), url);
            }
        }

        /// <summary>
        /// True when the system board answers a ping with ping=alive; false when it cannot be reached.
        /// </summary>
        public static bool IsServerResponsive
        {
            get
            {
                try
                {
                    MessageResponseCollection responses = new MessageResponseCollection(
                        ServerMessageBoardChannel.SendMessage(new MessageTypeDescriptor(PingMessageId).Xml, null));
                    ISuccessResponses successes = responses.Successes;
                    for (int i = 0; successes != null && i < successes.Count; i++)
                    {
                        IReturnParam ping = successes.Item(i).ReturnParams.Find("ping");
                        if (ping != null && ping.Value == "alive")
                        {
                            return true;
                        }
                    }
                }
                catch (Exception)
                {
                }
                return false;
            }
        }
    }
}
