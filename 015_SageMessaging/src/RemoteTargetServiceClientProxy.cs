/*
 * Gives clients proxies to a remote target service: message channels that forward sends to it, and
 * target caches for registering in-process targets with it. Each property builds its object on
 * first use and then reuses it. The channels and RemoteTargetCache2 are remoting proxies found
 * through TypeReader and TypeFactory. LocalHostTargetCache and RemoteTargetCache instead wrap a
 * RemoteTargetCacheProxy, which publishes targets from this process.
 */
using System;
using Sage.Activation;
using Sage.Diagnostics;
using Sage.Remoting;

namespace Sage.Messaging
{
	/// <summary>
	/// Encapsulates binding to an out of process RTS instance.
	/// </summary>
	public class RemoteTargetServiceClientProxy
	{
		/// <summary>
		/// Constructs an instance for the local machine.
		/// </summary>
		public RemoteTargetServiceClientProxy ()	: this(System.Environment.MachineName)
		{}

		/// <summary>
		/// Constructs an instance using the given machine name.
		/// </summary>
		/// <param name="machineName"></param>
		public RemoteTargetServiceClientProxy (string machineName)
		{
			// The TCP builder supplies the dispatcher URL on the given machine and the port for
			// targets that this process publishes.
			_urlBuilder = new RemoteTcpUrlBuilder(machineName);
		}

		/// <summary>
		/// Returns the message channel of the local RTS.
		/// </summary>
		public IMessageChannel  LocalHostMessageChannel
		{
			get {
				if (_localChannel == null) 
				{
					// The local channel URL is looked up by name through DataStoreUrlReader rather
					// than built.
					_localChannel = CreateMessageChannel(_reader.GetUrl("LocalChannel.rem"));
				}
				return _localChannel;
			}
		}

		/// <summary>
		/// Returns the RTS message channel for 
		/// communicating with a remote RTS.
		/// </summary>
		/// <returns></returns>
		public IMessageChannel RemoteMessageChannel
		{
			get { 
				if (_rtsChannel == null) 
				{
					_rtsChannel = this.CreateMessageChannel(_urlBuilder.GetDispatcherUrl());
				}
				return _rtsChannel;
			}
		}

		/// <summary>
		/// Returns the target cache of the local RTS.
		/// </summary>
		public ITargetCache LocalHostTargetCache
		{
			get {
				// _localCache is static, so every instance of this class shares one local-pipe
				// cache proxy, created by whichever instance asks for it first.
				if (_localCache == null) _localCache = new RemoteTargetCacheProxy(new LocalPipeUrlBuilder());
				return _localCache;
			}
		}
		
		/// <summary>
		/// Returns the RTS Target Cache for the out-of-process RTS.
		/// </summary>
		/// <returns></returns>
		public ITargetCache RemoteTargetCache 
		{
			get {
				if (_rtsCache == null) _rtsCache = new RemoteTargetCacheProxy(_urlBuilder);
				return _rtsCache;
			}
		}

		/// <summary>
		/// Returns the remote RTC Target Cache.
		/// </summary>
		public ITargetCache RemoteTargetCache2 
		{
			get {
				if (_rtsCache2 == null) 
				{
					// Unlike RemoteTargetCache, this is a remoting proxy to the dispatcher itself,
					// so cache calls run in the service's process rather than publishing targets
					// from this one.
					_rtsCache2 = CreateTargetCache(_urlBuilder.GetDispatcherUrl());
				}
				return _rtsCache2;
			}
		}

		/// <returns></returns>
		private ITargetCache CreateTargetCache (string url)
		{
			// A TCP client channel is registered before the proxy is created.
			ChannelRegistrar.RegisterTcpClient();
			TypeReader reader = new TypeReader("Sage.Messaging.ITargetCache", InterfacesAssembly, "", url);
			TypeFactory factory = new TypeFactory (reader);
			// The as cast yields null if the remote object is not an ITargetCache.
			return factory.GetRemoteObject() as ITargetCache;
		}

		/// <returns></returns>
		private IMessageChannel CreateMessageChannel (string url)
		{
			TypeReader reader = new TypeReader("Sage.Messaging.IMessageChannel", InterfacesAssembly, "", url);
			VerboseTrace.WriteLine (this, "Channel Url={0}", url);
			TypeFactory factory = new TypeFactory (reader);
			return factory.GetRemoteObject() as IMessageChannel;
		}

		private const string InterfacesAssembly = "Sage.LS1.Messaging.Interfaces,Version=1.0.2.0,Culture=neutral,PublicKeyToken=3e78b2cabf12f868";

		private ITargetCache _rtsCache;
		private static ITargetCache _localCache;
		private ITargetCache _rtsCache2;
		private DataStoreUrlReader _reader = new DataStoreUrlReader();

		private RtsUrlBuilder _urlBuilder;
		private IMessageChannel _rtsChannel;
		private IMessageChannel _localChannel;
	}
}
