using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;

namespace Sage.Remoting
{
    /// <summary>
    /// Kinds of .NET Remoting channels.
    /// </summary>
    public enum ChannelType
    {
        Tcp,
        Http,
        Ipc
    }

    /// <summary>
    /// Registers .NET Remoting channels once per name. Server channels listen on 127.0.0.1 only and
    /// accept object references as arguments (callbacks).
    /// </summary>
    public class ChannelRegistrar
    {
        public const string LoopbackAddress = "127.0.0.1";
        private const string TcpClientChannelName = "SageTcpClient";

        /// <summary>
        /// Registers the TCP client channel used to call remote objects.
        /// </summary>
        public static void RegisterTcpClient()
        {
            lock (typeof(ChannelRegistrar))
            {
                if (ChannelServices.GetChannel(TcpClientChannelName) == null)
                {
                    IDictionary props = new Hashtable();
                    props["name"] = TcpClientChannelName;
                    ChannelServices.RegisterChannel(new TcpClientChannel(props, new BinaryClientFormatterSinkProvider()), false);
                }
            }
        }

        /// <summary>
        /// Registers a TCP server channel of the given name on the given port (once per name and port).
        /// </summary>
        public static void RegisterTcpServerWithCallback(string name, int port)
        {
            IDictionary props = new Hashtable();
            props["name"] = name + ":" + port;
            props["port"] = port;
            new ChannelRegistrar().RegisterServer(ChannelType.Tcp, props);
        }

        /// <summary>
        /// Returns the first port in [first, last] that is free on 127.0.0.1.
        /// </summary>
        public static int GetFreePort(int first, int last)
        {
            for (int port = first; port <= last; port++)
            {
                TcpListener listener = new TcpListener(IPAddress.Parse(LoopbackAddress), port);
                try
                {
                    listener.Start();
                    return port;
                }
                catch (SocketException)
                {
                }
                finally
                {
                    listener.Stop();
                }
            }
            throw new InvalidOperationException(string.Format("No free port between {0} and {1}.", first, last));
        }

        /// <summary>
        /// Registers a server channel; props are the channel's properties ("name", "port" for TCP,
        /// "pipe" or "portName" for IPC).
        /// </summary>
        public void RegisterServer(ChannelType type, IDictionary props)
        {
            lock (typeof(ChannelRegistrar))
            {
                string name = props["name"] as string;
                if (name != null && ChannelServices.GetChannel(name) != null)
                {
                    return;
                }
                BinaryServerFormatterSinkProvider server = new BinaryServerFormatterSinkProvider();
                server.TypeFilterLevel = TypeFilterLevel.Full;
                IDictionary channelProps = new Hashtable();
                foreach (DictionaryEntry entry in props)
                {
                    channelProps[entry.Key] = entry.Value;
                }
                IChannel channel;
                switch (type)
                {
                    case ChannelType.Tcp:
                        channelProps["bindTo"] = LoopbackAddress;
                        channelProps["machineName"] = LoopbackAddress;
                        channel = new TcpChannel(channelProps, new BinaryClientFormatterSinkProvider(), server);
                        break;
                    case ChannelType.Ipc:
                        if (!channelProps.Contains("portName"))
                        {
                            channelProps["portName"] = channelProps["pipe"];
                        }
                        channelProps.Remove("pipe");
                        channelProps.Remove("machine");
                        channel = new IpcChannel(channelProps, new BinaryClientFormatterSinkProvider(), server);
                        break;
                    default:
                        throw new NotSupportedException(type + " channels are not supported.");
                }
                ChannelServices.RegisterChannel(channel, false);
            }
        }
    }
}
