/*
 * Exposes a process's message board to remoting clients as both a message channel and a target
 * cache. Every ITargetCache call, SendMessage and PostMessage is forwarded to a board created on
 * first use. The board comes from the overridable CreateCatalogFactoryMethod, so a derived class
 * chooses which catalog backs it, and the target cache is always the one that board owns. Because
 * the object derives from MarshalByRefObject and returns a null lease, a published instance stays
 * reachable for as long as the hosting process runs.
 */
using System;
using System.Runtime.InteropServices;
using Sage.Diagnostics;

namespace Sage.Messaging
{
	/// <summary>
	/// Represents the remote target message channel.
	/// </summary>
	[ComVisible(false)]
	public class RemoteMessageChannel : MarshalByRefObject, Sage.Messaging.ITargetCache, IMessageChannel
	{
		/// <summary>
		/// Constructs the instance.
		/// </summary>
		public RemoteMessageChannel()
		{}

		/// <see cref="System.MarshalByRefObject.InitializeLifetimeService"/>
		public override object InitializeLifetimeService ()
		{
			// lease never expires
			return null;
		}

		/// <see cref="ITargetCache.RemoveUniversalTargets"/>
		void ITargetCache.RemoveUniversalTargets()
		{
			// Each cache call goes through LocalTargetCache, so the first call of any kind also
			// creates the message board.
			this.LocalTargetCache.RemoveUniversalTargets();
		}

		/// <see cref="ITargetCache.AddRunningTarget"/>
		void ITargetCache.AddRunningTarget(string msgId, object target)
		{
			this.LocalTargetCache.AddRunningTarget(msgId, target);
		}

		/// <see cref="ITargetCache.RemoveRunningTargets"/>
		void ITargetCache.RemoveRunningTargets(string msgId)
		{
			this.LocalTargetCache.RemoveRunningTargets(msgId);
		}

		/// <see cref="ITargetCache.RemoveRunningTarget"/>
		void ITargetCache.RemoveRunningTarget(string msgId, object target)
		{
			this.LocalTargetCache.RemoveRunningTarget(msgId, target);
		}

		/// <see cref="ITargetCache.AddUniversalTarget"/>
		void ITargetCache.AddUniversalTarget(object target)
		{
			this.LocalTargetCache.AddUniversalTarget(target);
		}

		/// <see cref="ITargetCache.RemoveUniversalTarget"/>
		void ITargetCache.RemoveUniversalTarget(object target)
		{
			this.LocalTargetCache.RemoveUniversalTarget(target);
		}

		/// <see cref="IMessageChannel.SendMessage"/>
		string IMessageChannel.SendMessage(string xmlMsgTypeDescriptor, object argument)
		{
			// The board's Id is traced before dispatch, and the cast requires whatever
			// CreateCatalogFactoryMethod returns to also implement IMessageBoardIdentifier.
			VerboseTrace.WriteLine(this, "SendMessage MB Identity ={0}", ((IMessageBoardIdentifier)this.LocalMessageBoard).Id);
			return LocalMessageBoard.SendMessage(xmlMsgTypeDescriptor, argument);
		}

		/// <see cref="IMessageChannel.PostMessage"/>
		void IMessageChannel.PostMessage(string xmlMsgTypeDescriptor, object argument, IPostMessageReturn msgResponseSink)
		{
			VerboseTrace.WriteLine(this, "PostMessage MB Identity ={0}", ((IMessageBoardIdentifier)this.LocalMessageBoard).Id);
			LocalMessageBoard.PostMessage(xmlMsgTypeDescriptor, argument, msgResponseSink);
		}

		/// <summary>
		/// Returns the message board to use.
		/// </summary>
		protected IMessageBoard LocalMessageBoard
		{
			get {
				// The board is built on first access and kept in _mb, so every later send, post
				// and cache call shares one board and its routing catalog.
				if (_mb == null) 
				{
					_mb = this.CreateCatalogFactoryMethod ();
					VerboseTrace.WriteLine(this,Strings.CreatingLocalMessageBoardFormat, ((IMessageBoardIdentifier)_mb).Id);
				}
				return _mb;
			}
		}
		
		/// <summary>
		/// Returns the target cache to use.
		/// </summary>
		protected ITargetCache LocalTargetCache
		{
			get { return LocalMessageBoard.TargetCache; }
		}

		/// <summary>
		/// Creates the RoutingCatalog folder instance.
		/// </summary>
		/// <returns></returns>
		protected virtual IMessageBoard CreateCatalogFactoryMethod()
		{
			// This is the default board from the factory; RemoteTargetDispatcher overrides this
			// method to load a specific catalog folder instead.
			return Sage.Messaging.MessageBoardFactory.Make();
		}

		private IMessageBoard _mb;
	}
}
