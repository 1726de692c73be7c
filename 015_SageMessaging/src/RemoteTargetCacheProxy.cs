/*
 * Implements ITargetCache for targets that live in this process but must be reachable from a
 * remote target service. Running targets are checked for IMessageTargetWithReturn and handed to a
 * RemoteTargetContainer. The container publishes them over the channel chosen by the RtsUrlBuilder
 * and notifies the service. Universal targets are not supported, and every such call throws
 * NotImplementedException.
 */
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;

namespace Sage.Messaging
{
	/// <summary>
	/// Represents a remote target cache.
	/// </summary>
	internal sealed class RemoteTargetCacheProxy : ITargetCache
	{
		/// <summary>
		/// Constructs that instance.
		/// </summary>
		/// <param name="urlBuilder"></param>
		internal RemoteTargetCacheProxy (RtsUrlBuilder urlBuilder)
		{
			_urlBuilder = urlBuilder;
			// The server channel is registered in the constructor, so targets the container
			// publishes later can be reached at the URLs this builder produces.
			_urlBuilder.RegisterServerChannel();
		}

		/// <see cref="ITargetCache.AddRunningTarget"/>
		public void AddRunningTarget(string msgId, object target)
		{
			lock (this) 
			{
				// A target that passes this check but is not a MarshalByRefObject becomes null
				// after the cast below, and the container then rejects it with an
				// ArgumentException.
				if (!(target is IMessageTargetWithReturn))	
				{
					string mesg = Strings.RemoteTargetDoesNotImplementIMessageTargetWithReturn;
					throw new System.ArgumentException (mesg);
				}

				this.InternalTargets.Add(msgId, target as System.MarshalByRefObject);
			}
		}
		
		/// <see cref="ITargetCache.RemoveRunningTargets"/>
		public void RemoveRunningTargets(string msgId)
		{
			lock(this)
			{
				InternalTargets.Remove(msgId);
			}
		}

		/// <see cref="ITargetCache.RemoveRunningTarget"/>
		public void RemoveRunningTarget(string msgId, object target)
		{
			lock(this)
			{
				InternalTargets.Remove(msgId, target as System.MarshalByRefObject);
			}
		}

		/// <see cref="ITargetCache.AddUniversalTarget"/>
		public void AddUniversalTarget(object target)
		{
			ThrowNotImplementedException("RemoteTargetCacheProxy.AddUniversalTarget");
		}

		/// <see cref="ITargetCache.RemoveUniversalTarget"/>
		public void RemoveUniversalTarget(object target)
		{
			ThrowNotImplementedException("RemoteTargetCacheProxy.RemoveUniversalTarget");
		}

		/// <see cref="ITargetCache.RemoveUniversalTargets"/>
		public void RemoveUniversalTargets()
		{
			ThrowNotImplementedException("RemoteTargetCacheProxy.RemoveUniversalTargets");
		}

		private RemoteTargetContainer InternalTargets
		{
			get {
				// The container is created on first need and reuses the builder given to the
				// constructor.
				if (_targets == null) _targets = new RemoteTargetContainer(_urlBuilder);
				return _targets;
			}
		}

		private void ThrowNotImplementedException(string method)
		{
			string mesg = string.Format(Strings.IsNotImplementedFormat, method);
			throw new System.NotImplementedException(mesg);
		}

		private RtsUrlBuilder _urlBuilder;
		private RemoteTargetContainer _targets;
	}
}
