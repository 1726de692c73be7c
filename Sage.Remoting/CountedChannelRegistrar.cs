using System;
using System.Collections;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

namespace Sage.Remoting
{
    /// <summary>
    /// Keeps one TCP client channel per remote endpoint (scheme, host and port of a URL) while any
    /// caller uses it: RegisterClient counts up and registers on the first use, UnregisterClient
    /// counts down and unregisters on the last.
    /// </summary>
    public static class CountedChannelRegistrar
    {
        private static readonly Hashtable _counts = new Hashtable();

        public static void RegisterClient(string url)
        {
            string name = ChannelName(url);
            lock (_counts)
            {
                int count = _counts.Contains(name) ? (int)_counts[name] : 0;
                if (count == 0 && ChannelServices.GetChannel(name) == null)
                {
                    IDictionary props = new Hashtable();
                    props["name"] = name;
                    ChannelServices.RegisterChannel(new TcpClientChannel(props, new BinaryClientFormatterSinkProvider()), false);
                }
                _counts[name] = count + 1;
            }
        }

        public static void UnregisterClient(string url)
        {
            string name = ChannelName(url);
            lock (_counts)
            {
                if (!_counts.Contains(name))
                {
                    return;
                }
                int count = (int)_counts[name] - 1;
                if (count > 0)
                {
                    _counts[name] = count;
                    return;
                }
                _counts.Remove(name);
                IChannel channel = ChannelServices.GetChannel(name);
                if (channel != null)
                {
                    ChannelServices.UnregisterChannel(channel);
                }
            }
        }

        private static string ChannelName(string url)
        {
            Uri uri = new Uri(url);
            return "SageCounted_" + uri.Host + "_" + uri.Port;
        }
    }
}
