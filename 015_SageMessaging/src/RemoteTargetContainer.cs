/*
 * Publishes in-process targets under remoting URIs and keeps the remote target service's routing
 * catalog in step with them. _msgDictionary maps a message id to an inner ListDictionary, which
 * maps a target key to the target object. Add marshals the object and then sends an
 * AddRunningTarget message to the service. Both Remove overloads send RemoveRunningTarget and
 * disconnect the object before dropping it from the maps. These notifications go through a message
 * board created on the first send; at that point the board gets a catalog entry that routes
 * RemoteTargetCache messages to the service's dispatcher.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using Sage.Diagnostics;

namespace Sage.Messaging
{
	/// <summary>
	/// Represents a remote target container.
	/// </summary>
	/// <remarks>
	/// Responsible for marshaling an object using a URI and notifying RTS 
	/// Dispatcher of the URI.
	/// </remarks>
	internal class RemoteTargetContainer 
	{
		private RemoteTargetContainer()
		{}
		
		/// <summary>
		/// Constructs that instance using the given URL builder.
		/// </summary>
		/// <param name="urlBuilder"></param>
		internal RemoteTargetContainer(RtsUrlBuilder urlBuilder)
		{
			_urlBuilder = urlBuilder;
			_msgDictionary = new ListDictionary();
		}

		/// <summary>
		/// Add a message target to the dictionary.
		/// </summary>
		/// <param name="msgId"></param>
		/// <param name="realTarget"></param>
		internal void Add(string msgId, MarshalByRefObject realTarget)
		{
			ValidateMbrTarget(realTarget);

			// For a message id not yet seen, the ListDictionary indexer returns null, which starts
			// a new inner dictionary for that id.
			ListDictionary tgtDictionary = _msgDictionary[msgId] as ListDictionary;

			if (tgtDictionary == null) 
			{
				tgtDictionary = new ListDictionary ();
				_msgDictionary[msgId] = tgtDictionary;
			}

			// Worked example: on machine HOST, in process 42, a target whose hash code is 7 gets
			// the key HOST_42_7, and for msgId Order the URI becomes Order_HOST_42_7.rem.
			string targetKeyForMsg = this.BuildTargetHashKey(realTarget);
			string uri = _urlBuilder.GetTargetUri(msgId, targetKeyForMsg);
			VerboseTrace.WriteLine(this,Strings.PublishingTargetAtUriFormat, uri);

			// note: this activates the server to listen at the specified URI
			RemotingServices.Marshal(realTarget, uri);
			// The notification follows marshaling, so when the service records the URL, the object
			// is already published at that URI.
			this.SendMessage("AddRunningTarget", msgId, targetKeyForMsg);

			// note: we don't have to have an entry in our Remote Target Service's
			// Message Transformation Catalog as the Cache already has a
			// catalog entry for all cached Target types.

			tgtDictionary[targetKeyForMsg] = realTarget;
		}

		/// <summary>
		/// Removes a message target for a specified message type.
		/// </summary>
		/// <param name="msgId"></param>
		/// <param name="realTarget"></param>
		internal void Remove(string msgId, MarshalByRefObject realTarget)
		{
			ValidateMbrTarget(realTarget);

			ListDictionary tgtDictionary = _msgDictionary[msgId] as ListDictionary;
			if (tgtDictionary != null) 
			{
				string targetKeyForMsg = this.BuildTargetHashKey(realTarget);
				if (realTarget != null) 
				{
					this.SendMessage("RemoveRunningTarget", msgId, targetKeyForMsg);
					RemotingServices.Disconnect(realTarget);
					tgtDictionary.Remove(targetKeyForMsg);
					// When the last target for a message id is removed, the id itself is dropped,
					// so a later Add starts a fresh inner dictionary.
					if (tgtDictionary.Count == 0)
					{
						_msgDictionary.Remove(msgId);
					}
				}
			}
		}

		/// <summary>
		/// Removes all message targets for a specified message type.
		/// </summary>
		/// <param name="msgId"></param>
		internal void Remove(string msgId)
		{
			ListDictionary tgtDictionary = _msgDictionary[msgId] as ListDictionary;
			if (tgtDictionary != null)
			{
				// Each target is reported to the service and disconnected before the inner
				// dictionary is cleared. The key is rebuilt from the object's hash code, giving
				// the same key that Add stored.
				foreach (MarshalByRefObject realTarget in tgtDictionary.Values)
				{
					string targetKeyForMsg = this.BuildTargetHashKey(realTarget);
					this.SendMessage("RemoveRunningTarget", msgId, targetKeyForMsg);
					RemotingServices.Disconnect(realTarget);
				}
				tgtDictionary.Clear();
				_msgDictionary.Remove(msgId);
			}
		}

		private string BuildTargetHashKey(object target)
		{
			// The key combines the machine name, the current process id and the target's hash
			// code, so it depends on GetHashCode staying stable for the object's lifetime.
			return string.Format("{0}_{1}_{2}", 
					System.Environment.MachineName, 
					Process.GetCurrentProcess().Id, 
					target.GetHashCode());
		}

		private void ValidateMbrTarget(MarshalByRefObject realTarget)
		{
			if (realTarget == null) 
			{
				string mesg = Strings.MessageTargetDoesNotDeriveFromMarshalByRefObject;
				throw new ArgumentException(mesg);
			}
		}

		private void SendMessage(string addRemoveMsg, string msgIdForTarget, string targetId)
		{
			// The single descriptor _mtd is reused for every notification, and its four fields are
			// overwritten before each send.
			_mtd["Method"] = addRemoveMsg;
			_mtd["TargetMsgId"] = msgIdForTarget;
			_mtd["TargetId"] = targetId;
			_mtd["Url"] = _urlBuilder.GetTargetUrl(msgIdForTarget, targetId);
			VerboseTrace.WriteLine(this, Strings.SendingTargetAtUrlFormat, _mtd["Url"]);

			// The message is sent with a null argument, because all its data travels in the
			// descriptor's fields.
			this.MessageBoard.SendMessage(_mtd.Xml, null);
		}

		private IMessageBoard MessageBoard
		{
			get {
				if (_mb == null) 
				{
					_mb = MessageBoardFactory.Make();
					// The callback entry is added right after the board is created, before the
					// first notification is sent through it.
					this.CreateRtsClientTargetEntry();
				}
				return _mb;
			}
		}

		private void CreateRtsClientTargetEntry()
		{
			// This entry routes RemoteTargetCache messages to a remote, non-cached
			// IMessageTargetWithReturn at the builder's dispatcher URL, where AddRunningTarget and
			// RemoveRunningTarget are handled.
			RoutingCatalogTarget target = new RoutingCatalogTarget();
			target.TargetId = "RtsCallback";
			target.ExecutionEnvironment = "managed";
			target.QualifiedTypeName = "Sage.Messaging.IMessageTargetWithReturn";
			target.Assembly = "Sage.LS1.Messaging.Interfaces,Version=1.0.2.0,Culture=neutral,PublicKeyToken=3e78b2cabf12f868";
			target.Location = "remote";
			target.URI = _urlBuilder.GetDispatcherUrl();
			target.HasReturnParams = "true";
			target.CacheTarget = "false";

			IRoutingCatalogMessage msg = new RoutingCatalogMessage();
			msg.MessageId = "RemoteTargetCache";
			msg.RoutingCatalogTargets.Add(target);
			_mb.RoutingCatalog.RoutingCatalogMessages.Add(msg);
		}

		private RtsUrlBuilder _urlBuilder;
		private ListDictionary _msgDictionary;
		private MessageTypeDescriptor _mtd = new MessageTypeDescriptor("RemoteTargetCache");
		private IMessageBoard _mb;
	}
}
