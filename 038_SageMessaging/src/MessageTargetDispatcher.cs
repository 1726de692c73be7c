/*
 * Lets an object expose named methods as running message targets. Each registration wraps one
 * method in a MessageTargetDelegator, adds it to the board's target cache under a message id, and
 * records the id, object and method name. Unregistering with the same triple later finds that
 * record. The board must be set, through the constructor or MessageChannel, before any
 * registration or unregistration. MessageTargetDelegator then receives messages from the board and
 * calls its single delegate, with or without a return value.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Sage.Messaging
{
    /// <summary>
    /// Registers methods of an object as running targets of a message board: each registration
    /// puts a <see cref="MessageTargetDelegator"/> for the method into the board's target cache.
    /// </summary>
    [ComVisible(false)]
    public class MessageTargetDispatcher : IMessageTargetDispatcher
    {
        private IMessageBoard _board;
        /// <summary>
        /// Registration records, guarded by locking this list itself. The cache holds only the
        /// delegators.
        /// </summary>
        private readonly ArrayList _registrations = new ArrayList();

        public MessageTargetDispatcher()
        {
        }

        public MessageTargetDispatcher(IMessageBoard messageBoard)
        {
            _board = messageBoard;
        }

        public IMessageBoard MessageChannel
        {
            set { _board = value; }
        }

        public void RegisterMessageTargetWithReturnDelegate(string msgId, object delegateImplementor, string methodName)
        {
            MessageTargetDelegator delegator = new MessageTargetDelegator();
            // Delegate.CreateDelegate throws when the method cannot bind to
            // MessageWithReturnHandler, so a bad method name or signature registers nothing.
            delegator.AddDelegate((MessageWithReturnHandler)Delegate.CreateDelegate(typeof(MessageWithReturnHandler), delegateImplementor, methodName));
            Register(msgId, delegateImplementor, methodName, delegator);
        }

        public void UnRegisterMessageTargetWithReturnDelegate(string msgId, object delegateImplementor, string methodName)
        {
            UnRegister(msgId, delegateImplementor, methodName);
        }

        public void RegisterMessageTargetDelegate(string msgId, object delegateImplementor, string methodName)
        {
            MessageTargetDelegator delegator = new MessageTargetDelegator();
            // Same as the returning form, but the method must fit MessageHandler.
            delegator.AddDelegate((MessageHandler)Delegate.CreateDelegate(typeof(MessageHandler), delegateImplementor, methodName));
            Register(msgId, delegateImplementor, methodName, delegator);
        }

        public void UnRegisterMessageTargetDelegate(string msgId, object delegateImplementor, string methodName)
        {
            UnRegister(msgId, delegateImplementor, methodName);
        }

        public void UnRegisterAll()
        {
            lock (_registrations)
            {
                foreach (Registration registration in _registrations)
                {
                    // Each delegator is removed from the cache under its own message id, so
                    // entries that other registrants put in the cache stay.
                    _board.TargetCache.RemoveRunningTarget(registration.MessageId, registration.Delegator);
                }
                _registrations.Clear();
            }
        }

        private void Register(string msgId, object implementor, string methodName, MessageTargetDelegator delegator)
        {
            lock (_registrations)
            {
                // The cache entry is added first. If adding it throws, no record is kept.
                _board.TargetCache.AddRunningTarget(msgId, delegator);
                _registrations.Add(new Registration(msgId, implementor, methodName, delegator));
            }
        }

        private void UnRegister(string msgId, object implementor, string methodName)
        {
            lock (_registrations)
            {
                // Walks backwards so RemoveAt is safe. The object is compared by reference, and
                // every matching registration is removed, not only the first.
                for (int i = _registrations.Count - 1; i >= 0; i--)
                {
                    Registration registration = (Registration)_registrations[i];
                    if (registration.MessageId == msgId && ReferenceEquals(registration.Implementor, implementor)
                        && registration.MethodName == methodName)
                    {
                        _board.TargetCache.RemoveRunningTarget(msgId, registration.Delegator);
                        _registrations.RemoveAt(i);
                    }
                }
            }
        }

        private sealed class Registration
        {
            internal readonly string MessageId;
            internal readonly object Implementor;
            internal readonly string MethodName;
            internal readonly MessageTargetDelegator Delegator;

            internal Registration(string messageId, object implementor, string methodName, MessageTargetDelegator delegator)
            {
                MessageId = messageId;
                Implementor = implementor;
                MethodName = methodName;
                Delegator = delegator;
            }
        }
    }

    /// <summary>
    /// A message target that calls one delegate, with or without a return.
    /// </summary>
    [ComVisible(false)]
    public class MessageTargetDelegator : MarshalByRefObject, IMessageTarget, IMessageTargetWithReturn
    {
        /// <summary>
        /// At most one of the two handlers is set. CheckFree enforces this until RemoveDelegate
        /// clears both.
        /// </summary>
        private MessageHandler _handler;
        private MessageWithReturnHandler _handlerWithReturn;

        public void AddDelegate(MessageHandler handler)
        {
            CheckFree();
            _handler = handler;
        }

        public void AddDelegate(MessageWithReturnHandler handler)
        {
            CheckFree();
            _handlerWithReturn = handler;
        }

        public void RemoveDelegate()
        {
            _handler = null;
            _handlerWithReturn = null;
        }

        /// <summary>
        /// The no-return form routes through the returning form and discards its result.
        /// </summary>
        public void ReceiveMessage(string xmlTypeDescriptor, object argument)
        {
            ((IMessageTargetWithReturn)this).ReceiveMessage(xmlTypeDescriptor, argument);
        }

        string IMessageTargetWithReturn.ReceiveMessage(string xmlTypeDescriptor, object argument)
        {
            // A return handler takes precedence. A plain handler runs and the empty string is
            // returned.
            if (_handlerWithReturn != null)
            {
                return _handlerWithReturn(xmlTypeDescriptor, argument);
            }
            if (_handler == null)
            {
                throw new MessagingBaseException(Strings.NoDelegateAssignedToMessageTargetDelegator);
            }
            _handler(xmlTypeDescriptor, argument);
            return string.Empty;
        }

        /// <summary>
        /// Returning null gives the remoted delegator an infinite lease while the board holds it.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        private void CheckFree()
        {
            if (_handler != null || _handlerWithReturn != null)
            {
                throw new MessagingBaseException(Strings.OnlyOneDelegateCanBeAssignedToMessageTargetDelegator);
            }
        }
    }
}
