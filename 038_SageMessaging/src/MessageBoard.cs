/*
 * Routes a message, identified by an XML type descriptor, to every target proxy that the routing
 * catalog returns for it, and gathers their replies into one response collection. SendMessage
 * calls the targets in turn on the caller's thread and returns the serialized responses.
 * PostMessage checks the descriptor and looks up the targets on the caller's thread, then hands
 * the calls to a thread-pool thread, which writes the result to the caller's return object if one
 * was given. The routing catalog is the only shared state: it is created in a constructor or on
 * first use, and it is cast to several interfaces, so it must implement all of them. The instance
 * is remotable, never expires and uses its type name as its URI.
 */
using System;
using System.Collections;
using System.Threading;
using System.Runtime.InteropServices;
using Sage.Diagnostics;
using Sage.LinkedSourceCodeFiles;

namespace Sage.Messaging
{
    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class MessageBoard : MarshalByRefObject, IMessageBoard, IRemoteObject, IMessageBoardIdentifier, IDisposable
    {
        //Called by the Proxy
        public MessageBoard()
        {
            // Uses the default catalog; the other two constructors build it from a file name or
            // from a message source.
            _routingCatalog = CreateRoutingCatalog();
        }

        public MessageBoard(string routingCatalogFileName)
        {
            _routingCatalog = CreateRoutingCatalog(routingCatalogFileName);
        }

        public MessageBoard(IRoutingCatalogMessages routingCatalogMsgs)
        {
            _routingCatalog = CreateRoutingCatalog(routingCatalogMsgs);
        }

        private IRoutingCatalog CreateRoutingCatalog()
        {
            return new MessageRoutingCatalog();
        }

        private IRoutingCatalog CreateRoutingCatalog(string routingCatalogFileName)
        {
            return new MessageRoutingCatalog(routingCatalogFileName);
        }

        private IRoutingCatalog CreateRoutingCatalog(IRoutingCatalogMessages routingCatalogMsgs)
        {
            return new MessageRoutingCatalog(routingCatalogMsgs);
        }

        /// <summary>
        /// If the field is null, for example after the setter was given null, the getter builds a
        /// fresh default catalog, so callers never get null.
        /// </summary>
        private IRoutingCatalog RoutingCatalog
        {
            get
            {
                if (_routingCatalog == null)
                {
                    _routingCatalog = CreateRoutingCatalog();
                }
                return _routingCatalog;
            }
            set { _routingCatalog = value; }
        }

        /// <summary>
        /// Runs on a pool thread with the wrapper that PostMessage queued, whose targets were
        /// already looked up. If no return object was supplied, the collected responses are
        /// dropped.
        /// </summary>
        private void PostMessageThreadFunc(
            object postMsgThreadArgs)
        {
            try
            {
                var args = (PostMessageThreadArgWrapper)postMsgThreadArgs;
                MessageResponseCollection msgResponses = new MessageResponseCollection();
                if (ArrayHasElements(args.TargetProxies))
                {
                    foreach (TargetProxy targetProxy in args.TargetProxies)
                    {
                        TargetProxyInvoker(targetProxy, args.XmlMessageTypeDescriptor, args.ArgForTarget, msgResponses);
                    }
                }
                if (args.PostMessageReturn != null)
                {
                    // Marshaled off to the calling process. (runs synchronously 
                    // between processes, so the called function is completely un-aware
                    // of possible thread synchronization issues).  So we need to 
                    // just pass along the object.  Do not manipulate it at all.
                    args.PostMessageReturn.MessageResponse = msgResponses.ToString();
                }
            }
            catch (Exception e)
            {
                // Logged only: this runs on a pool thread, where a rethrow would end the process.
                EventLogger.LogException(e);
            }
        }

        #region Private helper functions

        /// <summary>
        /// Bundles the arguments into one object because QueueUserWorkItem passes a single state
        /// value to the callback.
        /// </summary>
        private class PostMessageThreadArgWrapper
        {
            internal PostMessageThreadArgWrapper(string xmlMessageTypeDescriptor,
                                                object argForTarget,
                                                IPostMessageReturn postMessageReturn,
                                                ArrayList targetProxies)
            {
                XmlMessageTypeDescriptor = xmlMessageTypeDescriptor;
                ArgForTarget = argForTarget;
                PostMessageReturn = postMessageReturn;
                TargetProxies = targetProxies;
            }

            internal string XmlMessageTypeDescriptor;
            internal object ArgForTarget;
            internal IPostMessageReturn PostMessageReturn;
            internal ArrayList TargetProxies;
        }

        private ArrayList GetTargetProxies(string xmlMessageTypeDescriptor)
        {
            // The catalog must also implement IRoutingCatalogImpl; a catalog assigned through the
            // setter that does not will throw InvalidCastException here.
            IRoutingCatalogImpl routingCatalogImpl = (IRoutingCatalogImpl) RoutingCatalog;
            ArrayList targetProxies =
                routingCatalogImpl.GetTargetProxies(xmlMessageTypeDescriptor);
            // keep verbose tracing...
            // for iterative processing we don't need to receive the entire message descriptor..
            VerboseTrace.WriteLine(this, "TargetProxy count={0} mtd={1}[...]",
                        targetProxies != null ? targetProxies.Count : 0,
                        xmlMessageTypeDescriptor.Substring(0, Math.Min(xmlMessageTypeDescriptor.Length, 100)));
            // May be null; callers check it with ArrayHasElements and treat null like an empty
            // list.
            return targetProxies;
        }

        // Does the actual target invocation
        private void TargetProxyInvoker(TargetProxy targetProxy,
                                        string xmlMessageTypeDescriptor,
                                        Object argForTarget,
                                        MessageResponseCollection msgResponses)
        {
            try
            {
                // A target may answer with a whole response collection, for example from a nested
                // board, which is merged so the result stays flat. Any other reply is wrapped as
                // one response tagged with the target's id.
                string responseXml = targetProxy.InvokeTarget(xmlMessageTypeDescriptor, argForTarget);

                if (MessageResponse.IsMessageResponseCollection(responseXml))
                {
                    ((IMessageResponses2) msgResponses).Merge(new MessageResponseCollection(responseXml));
                }
                else
                {
                    msgResponses.Add(MessageResponse.Create(targetProxy.TargetTypeInfo.TargetId, responseXml));
                }
            }
            catch (Exception e)
            {
                // A failing target becomes an ErrorResponse under its id and is logged instead of
                // rethrown, so the loop in the caller still invokes the remaining targets.
                msgResponses.Add(new ErrorResponse(targetProxy.TargetTypeInfo.TargetId, e));
                MessagingBaseException.LogError(e.Message);
            }
        }

        private void RemoveTargetProxyFromRunningCache(TargetProxy targetProxy)
        {
            IRoutingCatalogImpl routingCatalogImpl = (IRoutingCatalogImpl) RoutingCatalog;
            routingCatalogImpl.RemoveTargetProxyFromRunningCache(targetProxy);
        }

        /// <summary>
        /// True only for a non-null list with at least one element; both null and Count 0 give
        /// false.
        /// </summary>
        public static bool ArrayHasElements(ArrayList array)
        {
            return array != null && array.Count > 0;
        }

        #endregion Private helper functions

        #region IMessageBroker Members

        /// <summary>
        /// A random GUID string set when the instance is created and never changed afterwards.
        /// </summary>
        public string Id
        {
            get { return _id; }
        }

        IRoutingCatalog IMessageBoard.RoutingCatalog
        {
            get { return RoutingCatalog; }
            set { RoutingCatalog = value; }
        }

        /// <summary>
        /// This and the next two properties return the same catalog object cast to another
        /// interface, throwing InvalidCastException if it does not implement that interface.
        /// </summary>
        IRoutingCatalogPersist IMessageBoard.RoutingCatalogPersist
        {
            get { return (IRoutingCatalogPersist) RoutingCatalog; }
        }

        IRemoteServerInfo IMessageBoard.RemoteServerInfo
        {
            get { return (IRemoteServerInfo) RoutingCatalog; }
        }

        ITargetCache IMessageBoard.TargetCache
        {
            get { return (ITargetCache)RoutingCatalog; }
        }

        string IMessageBoard.SendMessage(string xmlMsgTypeDescriptor, Object argForTarget)
        {
            // Both null and "" are rejected with ArgumentNullException.
            if (xmlMsgTypeDescriptor == null || xmlMsgTypeDescriptor == string.Empty)
            {
                throw new ArgumentNullException(Strings.MessageTypeDescriptorIsEmptyOrNull);
            }

            var msgResponses = new MessageResponseCollection();
            // Do the lookup once and let the invokes peform directly on the 
            //targets.
            ArrayList targetProxies = GetTargetProxies(xmlMsgTypeDescriptor);
            if (ArrayHasElements(targetProxies))
            {
                foreach (TargetProxy targetProxy in targetProxies)
                {
                    TargetProxyInvoker(targetProxy, xmlMsgTypeDescriptor, argForTarget, msgResponses);
                }
            }
            // With no targets this is the serialized form of an empty collection, not null.
            return msgResponses.ToString();
        }

        void IMessageBoard.PostMessage(
            string xmlMsgTypeDescriptor, Object argForTarget, IPostMessageReturn postMsgReturn)
        {
            // The check, and the target lookup done while building the wrapper, run on the
            // caller's thread, so their exceptions reach the caller. Exceptions thrown while
            // invoking targets are caught on the pool thread instead.
            if (xmlMsgTypeDescriptor == null || xmlMsgTypeDescriptor == string.Empty)
            {
                throw new ArgumentNullException(Strings.MessageTypeDescriptorIsEmptyOrNull);
            }

            //Pass in an object containing all the "standard" args and the callback
            //to this object.
            ThreadPool.QueueUserWorkItem(
                 PostMessageThreadFunc,
                 new PostMessageThreadArgWrapper(
                      xmlMsgTypeDescriptor, argForTarget, postMsgReturn, GetTargetProxies(xmlMsgTypeDescriptor)));
        }

        #endregion IMessageBroker Members

        #region Object Initializer and background Implementation 

        #region Object Initializer

        // Prepares object for marshaling.
        public override object InitializeLifetimeService()
        {
            //never expire use of this object.
            return null;
        }

        /// <summary>
        /// Disposes the catalog through an IDisposable cast; if no catalog was built yet, the
        /// getter creates a default one first and then disposes it.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)RoutingCatalog).Dispose();
        }

        #endregion Object Initializer

        #region IRemoteObject Implementation

        public string ObjectUri
        {
            get
            {
                Type selfType = this.GetType();
                // For this sealed class the URI is always "MessageBoard".
                return selfType.Name; // We are returning the object type as the proper
                // URI for this remotable object.
            }
        }

        /// <summary>
        /// Hands back this instance as the remotable object.
        /// </summary>
        MarshalByRefObject IRemoteObject.MarshalByRefObject
        {
            get { return this; }
        }

        #endregion
        #endregion

        #region Private member variables

        private IRoutingCatalog _routingCatalog;
        /// <summary>
        /// Initialized before any constructor body runs, so Id is set in every constructor.
        /// </summary>
        private string _id = Guid.NewGuid().ToString();

        #endregion
    }
}
