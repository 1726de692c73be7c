using System;
using System.Collections;
using System.Xml.XPath;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using Sage.Diagnostics;
using Sage.Remoting;
using Sage.Xml;

namespace Sage.Messaging
{
    /// <summary>
    /// Creates one target per InvokeTarget call. Remote channels are released after each call.
    /// </summary>
    [ComVisible(false)]
	internal class TargetProxy
	{
		#region Constructors and private variables

        /// <summary>
        /// ctor
        /// </summary>
		protected TargetProxy()
		{}
			
		/// <summary>
		/// Create the TargetProxy class.
		/// </summary>
		/// <param name="targetFactories">TargetFactories</param>
		/// <param name="catalogTarget"></param>
		internal TargetProxy(TargetFactories targetFactories, RoutingCatalogTarget catalogTarget) : this()
		{
			_targetTypeInfo = catalogTarget;
			_targetFactories = targetFactories;
		}
		
		private TargetFactories _targetFactories;

		/// <summary>
		/// Replaced by the constructor argument. Only the protected constructor, used by
		/// CachedTargetProxy(object), keeps this empty default.
		/// </summary>
		private RoutingCatalogTarget _targetTypeInfo = new RoutingCatalogTarget();
		#endregion
		#region Public methods

		/// <summary>
		/// Called after Create to send the message to the receiver.
		/// </summary>
		/// <param name="xmlMsgTypeDescriptor"></param>
		/// <param name="argForTarget"></param>
		internal string InvokeTarget(string xmlMsgTypeDescriptor, object argForTarget)
        {
            // Remote unmanaged targets are refused before any creation is attempted, so no channel
            // is registered that would need releasing.
            if ("remote" == this.TargetTypeInfo.Location && "unmanaged" == this.TargetTypeInfo.ExecutionEnvironment)
            {
                throw new MessageTargetInvokeException(Strings.DCOMRemoteCreationAndInvocationNotSupported);
            }

			object realTarget = null;
			string targetMessage = string.Empty;
			try
			{
				realTarget = CreateTargetInstance(xmlMsgTypeDescriptor, argForTarget);				
				targetMessage = TargetInvoker(realTarget, xmlMsgTypeDescriptor, argForTarget);			
			}
			finally
			{
				// Runs even when creation or the call fails, so the remote client channel count is
				// always decremented once per invoke.
				UnregisterTargetChannel();
			}		

			return targetMessage;
		}

		/// <summary>
		/// Method used to clean up any resources that the proxy is using. Needs to be call by the object
		/// that instantiated the proxy.
		/// </summary>
		internal virtual void Dispose()
		{
			// do nothing here.
		}
		
		/// <summary>
		/// Creates an instance of the target.
		/// </summary>
		/// <param name="xmlMsgTypeDescriptor"></param>
		/// <param name="argForTarget"></param>
		/// <returns></returns>
		protected virtual object CreateTargetInstance(string xmlMsgTypeDescriptor, object argForTarget)
		{
            IMessageTargetFactory targetFactory;
            try
            {
                // Every creation failure, including a factory lookup failure, is wrapped in a
                // MessageTargetInvokeException that carries the target id.
                targetFactory = this.TargetFactories[this.TargetTypeInfo];
                return targetFactory.Create(this.TargetTypeInfo, xmlMsgTypeDescriptor, argForTarget);
            }
            catch (Exception e)
            {
                StringBuilder errorBuilder = new StringBuilder();
                errorBuilder.AppendFormat(Strings.ErrorCreatingNetMessageTargetFormat, this.TargetTypeInfo.TargetId, e.Message);
                throw new MessageTargetInvokeException(errorBuilder.ToString(), e);
            }
		}
		
		/// <summary>
		/// Unregisters the TcpChannel on the client side that gets created when .NET Remoting is used to communicate
		/// back and forth.
		/// </summary>
		protected virtual void UnregisterTargetChannel()
		{
            // Only remote managed targets use a counted remoting channel. Local and unmanaged
            // targets return without unregistering.
            if("managed" == this.TargetTypeInfo.ExecutionEnvironment)
            {
                if("local" == this.TargetTypeInfo.Location)
                {
                    return;
                }                
                CountedChannelRegistrar.UnregisterClient(this.TargetTypeInfo.URI);
            }						
		}
		
		/// <summary>
		/// This method invokes the target after it has been created. This method uses type checking
		/// to determine how to call the target.
		/// </summary>
		/// <param name="realTarget"></param>
		/// <param name="xmlMsgTypeDescriptor"></param>
		/// <param name="argForTarget"></param>
		/// <returns></returns>
		private string TargetInvoker(object realTarget, string xmlMsgTypeDescriptor, object argForTarget)
		{
            // for debugging:
            VerboseTrace.WriteLine(this, "TargetInvoker mtd={0}[...]", xmlMsgTypeDescriptor.Substring(0, Math.Min(xmlMsgTypeDescriptor.Length, 100)));

			string  targetMessage = string.Empty;
		
			#region IsTransparentProxy
			// if the instance is a RealProxy instance, that means we are using .NET Remoting
			// and need to check against types.
			if (RemotingServices.IsTransparentProxy(realTarget))
			{
				#region Return Params
				// The HasReturnParams flag only picks which interface is tried first. If the cast
				// or remote call fails, the other interface is used.
				if ("true" == this.TargetTypeInfo.HasReturnParams)
				{					
					try
					{
						// Try to cast it to a type that allows us to get a return.
						IMessageTargetWithReturn target = (IMessageTargetWithReturn) realTarget;

						targetMessage =  target.ReceiveMessage(xmlMsgTypeDescriptor, argForTarget);
					}
					catch (RemotingException)
					{
						// oh well, the user might be hooped. The assembly may have been loaded locally, but
						// the proxy may have been turned on because of the dispacher uri (assumed incorrectly).
						// remote
						IMessageTarget target = (IMessageTarget) realTarget;
						// On this fallback path the result is discarded, so the response stays an
						// empty string.
						target.ReceiveMessage(xmlMsgTypeDescriptor, argForTarget);
					}
					catch (InvalidCastException)
					{
						// We know that the locations is local because remoting is being used.
						// local or unmanaged
						IMessageTarget target = (IMessageTarget) realTarget;
						target.ReceiveMessage(xmlMsgTypeDescriptor, argForTarget);
					}
				}
				else
				{
					try
					{
						IMessageTarget target = (IMessageTarget) realTarget;
						target.ReceiveMessage(xmlMsgTypeDescriptor, argForTarget);
					}
					catch (RemotingException)
					{
						// oh well, the user might be hooped. The assembly may have been loaded locally, but
						// the proxy may have been turned on because of the dispacher uri (assumed incorrectly).
						// remote
						IMessageTargetWithReturn target = (IMessageTargetWithReturn) realTarget;
						targetMessage =  target.ReceiveMessage(xmlMsgTypeDescriptor, argForTarget);
					}
					catch (InvalidCastException)
					{
						// local
						IMessageTargetWithReturn target = (IMessageTargetWithReturn) realTarget;
						targetMessage =  target.ReceiveMessage(xmlMsgTypeDescriptor, argForTarget);
					}
				}				
				#endregion
			}
			#endregion
			
			#region local
			else
			{
				// Local objects are checked with "is" before casting, so the fallback cast is
				// still attempted and throws InvalidCastException when the object implements
				// neither interface.
				if ("true" == this.TargetTypeInfo.HasReturnParams)
				{					
					// Normally, you could just do an as cast, but in this case we really need to know what happened. An as would return null if the 
					// cast did not work.
					if (realTarget is IMessageTargetWithReturn)
					{

						IMessageTargetWithReturn target = (IMessageTargetWithReturn) realTarget;

						targetMessage =  target.ReceiveMessage(xmlMsgTypeDescriptor, argForTarget);
					}
					else
					{
						IMessageTarget target = (IMessageTarget) realTarget;
						target.ReceiveMessage(xmlMsgTypeDescriptor, argForTarget);
					}

				}
				else
				{
					// Normally, you could just do an as cast, but in this case we really need to know what happened. An as would return null if the 
					// cast did not work.
					if (realTarget is IMessageTarget)
					{
						IMessageTarget target = (IMessageTarget) realTarget;
						target.ReceiveMessage(xmlMsgTypeDescriptor, argForTarget);
					}
					else
					{
						IMessageTargetWithReturn target = (IMessageTargetWithReturn) realTarget;
						targetMessage =  target.ReceiveMessage(xmlMsgTypeDescriptor, argForTarget);
					}
				}
			}
			#endregion

			return targetMessage;
		}
		#endregion
		#region Protected and Internal properties

		/// <summary>
		/// Wrapper property to get simple information on the current target such as the assembly and type name
		/// for dynamically loading the target.
		/// </summary>
		internal RoutingCatalogTarget TargetTypeInfo
		{
			get
			{
				return _targetTypeInfo;
			}
		}
			
		/// <summary>
		/// This property gets the collection of target factories used to create the target.
		/// </summary>
		protected TargetFactories TargetFactories
		{
			get
			{
				return _targetFactories;
			}
		}
		#endregion
	}

	/// <summary>
	/// Used when a target is cached. Caching is used because the object needs to 
	/// keep state between invocations.
	/// </summary>
	internal class CachedTargetProxy : TargetProxy
	{
		#region Constructors and private variables

		/// <summary>
		/// Create the cached object proxy.
		/// </summary>
		/// <param name="targetFactories"></param>
		/// <param name="catalogTarget"></param>
		internal CachedTargetProxy(TargetFactories targetFactories, RoutingCatalogTarget catalogTarget)
			: base(targetFactories, catalogTarget)
		{
		}
			
		/// <summary>
		/// Create the cached object proxy with a target instance.
		/// </summary>
		/// <param name="target"></param>
		internal CachedTargetProxy(object target)
		{
			// Created without factories or catalog info. This works only because
			// CreateTargetInstance never reaches the base when the target is set.
			_cachedTarget = target;
		}

		private object _cachedTarget;
		#endregion
		/// <summary>
		/// Called to disposed of resource (proxies, cached objects, etc)
		/// when we are done executing in rcatalog.
		/// </summary>
		internal override void Dispose()
		{
			// A proxy whose target was never created has nothing to release. The channel is only
			// unregistered here, once, when the proxy is disposed.
			if (_cachedTarget != null)
			{				
				// Decrement reference of channels used to communicate with
				// any remote objects.
				base.UnregisterTargetChannel();

				// See if the target is disposable.
				IDisposable disposableObject = _cachedTarget as IDisposable;
				
				// if it is dispose of it.
				if (disposableObject != null)
				{	
					disposableObject.Dispose();
				}
			}
		}

		/// <summary>
		/// Called by Invoke to actually create the instance that will be 
		/// invoked.
		/// </summary>
		/// <param name="xmlMsgTypeDescriptor"></param>
		/// <param name="argForTarget"></param>
		/// <returns></returns>
		protected override object CreateTargetInstance(string xmlMsgTypeDescriptor, object argForTarget)
		{
			if (_cachedTarget == null)
			{
                // Created once on first invoke and reused by later calls. State persists until
                // Dispose.
                _cachedTarget = base.CreateTargetInstance(xmlMsgTypeDescriptor, argForTarget);
			}
			
			return _cachedTarget;
		}
		
		/// <summary>
		/// Do nothing here so that the object is not decremented in count.
		/// </summary>
		protected override void UnregisterTargetChannel()
		{}
	}
	
	/// <summary>
	/// Wrapper class for a collection of target factories.
	/// </summary>
    [ComVisible(false)]
	internal class TargetFactories : IDisposable
	{
		#region Contructors and private variables

        /// <summary>
        /// ctor
        /// </summary>
		internal TargetFactories()
		{}

		// Collection of message target factories
		private Hashtable _internal = new Hashtable();

    #endregion
    #region Internal static fields

        /// <summary>
        /// Default key for managed target factory
        /// </summary>
        internal static readonly string DEF_MANAGED_TARGET_FACTORY_KEY = "DefaultManagedTargetFactory";

        /// <summary>
        /// Default key for unmanaged target factory
        /// </summary>
        internal static readonly string DEF_UNMANAGED_TARGET_FACTORY_KEY = "DefaultUnmanagedTargetFactory";

    #endregion
    #region Explicit interface implementations

        public void Dispose()
        {
            IDisposable disposableObject;
            // Disposes only the factories. The hashtable keeps its entries afterwards.
            foreach (IMessageTargetFactory targetFactory in _internal.Values)
            {
                disposableObject = targetFactory as IDisposable;
                if (disposableObject != null)
                {
                    disposableObject.Dispose();
                }
            }
        }

    #endregion
    #region Private methods

        private string GenerateKey(IRoutingCatalogTarget target)
        {
            string hashKey = string.Empty;

            // A target without a FactoryId shares a default factory for its execution environment.
            // Any value other than "managed" maps to the unmanaged default.
            if (target.FactoryId == null || target.FactoryId == string.Empty)
            {
                if (target.ExecutionEnvironment == "managed")
                {
                    hashKey = DEF_MANAGED_TARGET_FACTORY_KEY;
                }
                else
                {
                    hashKey = DEF_UNMANAGED_TARGET_FACTORY_KEY;
                }
            }
            else
            {
                hashKey = target.FactoryId;
            }

            return hashKey;
        }

    #endregion    
    #region Internal properties

        internal IMessageTargetFactory this[IRoutingCatalogTarget target]
        {
            get
            {
                string hashKey = GenerateKey(target);

                // Lookup then Add is not atomic. Two threads on a cold key could both create a
                // factory, and the second Add throws on the duplicate key.
                IMessageTargetFactory catalogTargetFactory = (IMessageTargetFactory)_internal[hashKey];

                // If we did not find the target, we need to create and cache it.
                if (catalogTargetFactory == null)
                {
                    // Create the target cache.
                    catalogTargetFactory = MessagingConfigLocator.CreateMessageTargetFactory(hashKey);

                    // Cache the object so it can get cleaned up in the expected place.
                    _internal.Add(hashKey, catalogTargetFactory);
                }

                return catalogTargetFactory;
            }
            set
            {
                string hashKey = GenerateKey(target);

                // Add the target factory if it does not already exist.
                if (!_internal.ContainsKey(hashKey))
                {
                    // The first registration wins. Later sets for the same key are ignored
                    // silently.
                    _internal[hashKey] = value;
                }
            }
        }
	#endregion
    }

    [ComVisible(false)]
	internal class TargetProxyFactory 
	{
        /// <summary>
        /// Create a proxy or cached target object, depending on the Cache attribute value.
        /// </summary>
        /// <param name="targetFactories"></param>
        /// <param name="catalogTarget"></param>
        internal static TargetProxy CreateProxy(TargetFactories targetFactories, RoutingCatalogTarget catalogTarget)
        {
            TargetProxy targetProxy;
            // Locks on a Type object, which is visible to any code, so creation is serialized
            // across all catalogs in the process.
            lock (typeof(Sage.Messaging.TargetProxy))
            {
                if ("managed" == catalogTarget.ExecutionEnvironment
                    || "unmanaged" == catalogTarget.ExecutionEnvironment)
                {
                    // Only the exact string "true" turns on caching. Any other value gives a
                    // per-call proxy.
                    if ("true" == catalogTarget.CacheTarget)
                    {
                        targetProxy = new CachedTargetProxy(targetFactories, catalogTarget);
                    }
                    else
                    {
                        targetProxy = new TargetProxy(targetFactories, catalogTarget);
                    }
                }
                else
                {
                    throw new RoutingCatalogParseException(Strings.ExecutionEnvironmentAttributeMustBeManagedOrUnmanaged);
                }
            }
            return targetProxy;
        }

        internal static TargetProxy CreateProxy(object realTarget)
        {
            TargetProxy targetProxy;
            lock (typeof(Sage.Messaging.TargetProxy))
            {
                targetProxy = new CachedTargetProxy(realTarget);
            }
            return targetProxy;
        }
    }
}
