/*
 * Builds the names and addresses used to publish targets and to reach the remote target service's
 * dispatcher, with one subclass per transport: TCP, a named pipe on the machine, and a local pipe.
 * RegisterServerChannel must run before targets are published, so that objects marshaled under
 * GetTargetUri can be reached at the matching GetTargetUrl. The URI and the last part of every
 * target URL share the msgId_targetId.rem form, which lets the service's routing entry point at
 * the published object.
 */
using System;
using System.Collections.Specialized;
using Sage.Remoting;

namespace Sage.Messaging
{
	/// <summary>
	/// Represents the url builder for the RTS.
	/// </summary>
	internal abstract class RtsUrlBuilder
	{
		/// <summary>
		/// Constructs the RTS URL Builder.
		/// </summary>
		internal RtsUrlBuilder() : this(System.Environment.MachineName)
		{}

		/// <summary>
		/// Constructs the RTS URL Buider using the given machineName.
		/// </summary>
		/// <param name="machineName"></param>
		internal RtsUrlBuilder(string machineName)
		{
			_machineName = machineName;
		}

		/// <summary>
		/// Builds a target URI.
		/// </summary>
		internal string GetTargetUri(string msgId, string targetId)
		{
			// Example: msgId Order and targetId HOST_42_7 give Order_HOST_42_7.rem.
			return string.Format("{0}_{1}.rem", msgId, targetId);
		}

		/// <summary>
		/// Returns url for the target itself.
		/// </summary>
		internal abstract string GetTargetUrl (string msgId, string targetId);

		/// <summary>
		/// Returns the url for the dispatcher.
		/// </summary>
		internal abstract string GetDispatcherUrl ();

		/// <summary>
		/// Requests the server channel registration.
		/// </summary>
		internal abstract void RegisterServerChannel ();

		/// <summary>
		/// Returns the machine name.
		/// </summary>
		internal string MachineName 
		{
			get { return _machineName; }
			set {_machineName = value; }
		}

		private string _machineName;
	}


	/// <summary>
	/// Represents a RemoteTargetUrlBuilder using the tcp protocol.
	/// </summary>
	internal class RemoteTcpUrlBuilder : RtsUrlBuilder
	{
		internal RemoteTcpUrlBuilder()
		{}

		internal RemoteTcpUrlBuilder(string machineName) : base (machineName)
		{}

		/// <summary>
		/// Uses the port chosen for this builder instance, the same one RegisterServerChannel
		/// listens on, so target URLs match the registered channel.
		/// </summary>
		internal override string GetTargetUrl(string msgId, string targetId)
		{
			// The target channel listens on the loopback address only (ChannelRegistrar).
			return string.Format("tcp://{0}:{1}/{2}_{3}.rem", 
				ChannelRegistrar.LoopbackAddress, _portNum, msgId, targetId);
		}

		internal override void RegisterServerChannel()
		{
			ChannelRegistrar.RegisterTcpServerWithCallback ("TargetChannel", _portNum);
		}

		internal override string GetDispatcherUrl ()
		{
			// The dispatcher port comes from the RemoteTargetServicePort app setting and falls
			// back to 9000 when it is absent. The host is MachineName, so the dispatcher may be on
			// another machine.
			return string.Format ("tcp://{0}:{1}/RemoteTargetDispatcher.rem", this.MachineName,
				System.Configuration.ConfigurationManager.AppSettings["RemoteTargetServicePort"] ?? "9000");
		}

		/// <summary>
		/// The port is picked once per builder from 9001 to 9999, a range that excludes the default
		/// dispatcher port 9000.
		/// </summary>
		private int _portNum = ChannelRegistrar.GetFreePort(9001,9999);
	}

	/// <summary>
	/// Represents a RemoteTargetCacheUrlBuilder using the Pipe protocol.
	/// </summary>
	internal class RemotePipeUrlBuilder : RtsUrlBuilder
	{
		internal RemotePipeUrlBuilder()
		{}

		internal RemotePipeUrlBuilder(string machineName) : base(machineName)
		{}

		internal override string GetTargetUrl(string msgId, string targetId)
		{
			// Always uses the current machine's name rather than MachineName, matching the machine
			// property the server channel registers.
			return string.Format("pipe://{0}/RTS/{1}_{2}.rem", 
				System.Environment.MachineName, msgId, targetId);
		}

		internal override void RegisterServerChannel()
		{
			// The channel and pipe name RTS match the RTS segment in the URLs this builder
			// produces.
			ListDictionary props = new ListDictionary ();
			props.Add("machine", System.Environment.MachineName);
			props.Add("name", "RTS");
			props.Add("pipe", "RTS");

			ChannelRegistrar ipc = new ChannelRegistrar();
			ipc.RegisterServer(ChannelType.Ipc, props);
		}

		internal override string GetDispatcherUrl ()
		{
			// Here MachineName does pick the host, so the dispatcher can be addressed on another
			// machine.
			return string.Format ("pipe://{0}/RTS/RemoteTargetDispatcher.rem", this.MachineName);
		}
	}

	/// <summary>
	/// Represents a RtsUrlBuilder using the a local Pipe connection.
	/// </summary>
	internal class LocalPipeUrlBuilder : RtsUrlBuilder
	{
		internal LocalPipeUrlBuilder()
		{}

		internal LocalPipeUrlBuilder(string machineName) : base(machineName)
		{}

		internal override string GetTargetUrl(string msgId, string targetId)
		{
			// The LOCAL pipe URL contains no machine name, so every target URL points at the LOCAL
			// pipe on this host.
			return string.Format("pipe://LOCAL/{0}_{1}.rem", msgId, targetId);
		}

		internal override void RegisterServerChannel()
		{
			ListDictionary props = new ListDictionary ();
			props.Add("name", "LOCAL");
			props.Add("pipe", "LOCAL");

			ChannelRegistrar ipc = new ChannelRegistrar();
			ipc.RegisterServer(ChannelType.Ipc, props);
		}

		internal override string GetDispatcherUrl ()
		{
			return _dispatcherUrl;
		}

		/// <summary>
		/// The URL is fixed, so the machine name passed to the constructor has no effect on where
		/// the dispatcher is reached.
		/// </summary>
		private static readonly string _dispatcherUrl = "pipe://LOCAL/RemoteTargetDispatcher.rem";
	}
}
