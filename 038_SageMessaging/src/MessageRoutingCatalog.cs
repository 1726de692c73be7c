/*
 * Holds the routing table of a message board and turns an incoming message type descriptor into
 * the list of target proxies to invoke. Three sources feed that list. The first is the message's
 * catalog targets, which are read from and saved to an XML file, can be filtered by an XPath test
 * and can be cached. The second is objects registered at run time for one message id, and the
 * third is universal targets that receive every message. Mutable state is guarded by locking the
 * instance, and any change to the messages or the server name disposes the cached proxies so they
 * are rebuilt from the new entries.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml;

namespace Sage.Messaging
{
    /// <summary>
    /// The routing catalog behind a message board: the messages and targets read from a catalog
    /// file (&lt;RoutingCatalog ServerName=".."&gt; holding &lt;Message&gt; elements), plus the target
    /// cache of running objects registered per message and universal targets that receive every
    /// message.
    /// </summary>
    [ComVisible(false)]
    public class MessageRoutingCatalog : MarshalByRefObject, IRoutingCatalog, IRoutingCatalogImpl, IRoutingCatalogPersist,
                                         IRemoteServerInfo, ITargetCache, IDisposable
    {
        /// <summary>
        /// Never null, because every constructor and the setter substitute an empty collection for
        /// null.
        /// </summary>
        private IRoutingCatalogMessages _messages = new RoutingCatalogMessages();
        private string _fileName;
        private string _serverName = string.Empty;
        private readonly TargetFactories _targetFactories = new TargetFactories();
        /// <summary>
        /// Proxies for catalog targets marked CacheTarget="true", keyed by the target. The table is
        /// disposed and emptied whenever the messages or the server name change.
        /// </summary>
        private readonly Hashtable _cachedProxies = new Hashtable();
        /// <summary>
        /// Maps a message id to an ArrayList of RunningTarget. RemoveRunningTarget drops a key once
        /// its list becomes empty.
        /// </summary>
        private readonly Hashtable _runningTargets = new Hashtable();
        /// <summary>
        /// RunningTarget entries appended to the proxy list of every message, whatever its id.
        /// </summary>
        private readonly ArrayList _universalTargets = new ArrayList();

        /// <summary>
        /// An empty catalog.
        /// </summary>
        public MessageRoutingCatalog()
        {
        }

        /// <summary>
        /// The catalog read from a file, which stays its <see cref="IRoutingCatalogPersist.FileName"/>.
        /// </summary>
        public MessageRoutingCatalog(string routingCatalogFileName)
        {
            _fileName = routingCatalogFileName;
            // The file name is stored before loading, so the parameterless Load, Save and Create
            // use the same file later.
            LoadFrom(routingCatalogFileName);
        }

        public MessageRoutingCatalog(IRoutingCatalogMessages routingCatalogMsgs)
        {
            _messages = routingCatalogMsgs ?? new RoutingCatalogMessages();
        }

        /// <summary>
        /// Returning null gives the remoted catalog an infinite lease, so client references to it
        /// do not expire.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        #region IRoutingCatalog

        public IRoutingCatalogMessages RoutingCatalogMessages
        {
            get { return _messages; }
            set
            {
                lock (this)
                {
                    // New messages make every cached proxy stale, so the proxies are disposed
                    // under the same lock.
                    _messages = value ?? new RoutingCatalogMessages();
                    ReleaseCachedProxies();
                }
            }
        }

        /// <summary>
        /// Adds the other catalog's messages; for a message both hold, the targets this one lacks.
        /// </summary>
        public void MergeCatalog(IRoutingCatalog routingCatalog)
        {
            lock (this)
            {
                // Duplicates are detected only by MessageId and TargetId. For example, a target
                // whose id this message already has is skipped even if its other settings differ.
                foreach (IRoutingCatalogMessage message in routingCatalog.RoutingCatalogMessages)
                {
                    IRoutingCatalogMessage own = _messages.Find(message.MessageId);
                    if (own == null)
                    {
                        _messages.Add(message);
                        continue;
                    }
                    foreach (IRoutingCatalogTarget target in message.RoutingCatalogTargets)
                    {
                        if (own.RoutingCatalogTargets.Find(target.TargetId) == null)
                        {
                            own.RoutingCatalogTargets.Add(target);
                        }
                    }
                }
            }
        }

        public string Xml
        {
            get
            {
                XmlDocument doc = new XmlDocument();
                XmlElement root = doc.CreateElement("RoutingCatalog");
                doc.AppendChild(root);
                root.SetAttribute("ServerName", _serverName);
                // The messages' own XML becomes the children of the root element. That is the
                // shape LoadFrom reads back.
                root.InnerXml = _messages.Xml;
                return doc.OuterXml;
            }
        }

        #endregion

        #region IRoutingCatalogImpl

        /// <summary>
        /// Collects proxies in a fixed order: matching catalog targets first, then running targets
        /// for the message id, then universal targets. A catalog target with an empty
        /// XPathExpression always matches; otherwise the expression is tested against the
        /// descriptor. The descriptor is parsed and its MessageId read before the lock is taken, so
        /// malformed XML throws without touching the catalog.
        /// </summary>
        ArrayList IRoutingCatalogImpl.GetTargetProxies(string xmlMtd)
        {
            MessageTypeDescriptorReader reader = new MessageTypeDescriptorReader(xmlMtd);
            string messageId = reader.MessageId;
            ArrayList proxies = new ArrayList();
            lock (this)
            {
                IRoutingCatalogMessage message = _messages.Find(messageId);
                if (message != null)
                {
                    foreach (IRoutingCatalogTarget entry in message.RoutingCatalogTargets)
                    {
                        RoutingCatalogTarget target = RoutingCatalogTarget.From(entry);
                        if (target.XPathExpression.Length == 0 || reader.Matches(target.XPathExpression))
                        {
                            proxies.Add(ProxyFor(target));
                        }
                    }
                }
                ArrayList running = (ArrayList)_runningTargets[messageId];
                if (running != null)
                {
                    foreach (RunningTarget target in running)
                    {
                        proxies.Add(target.Proxy);
                    }
                }
                foreach (RunningTarget target in _universalTargets)
                {
                    proxies.Add(target.Proxy);
                }
            }
            // This check runs after the lock is released. Without MustHaveTarget="true" in the
            // descriptor, an empty list is simply returned.
            if (proxies.Count == 0 && reader.MustHaveTarget)
            {
                throw new MessageTargetInvokeException(string.Format(Strings.NoMessageTargetsForMessageIdFormat, messageId));
            }
            return proxies;
        }

        /// <summary>
        /// Matches entries by proxy reference rather than by registered object. Per-message lists
        /// emptied here are left in _runningTargets.
        /// </summary>
        void IRoutingCatalogImpl.RemoveTargetProxyFromRunningCache(TargetProxy targetProxy)
        {
            lock (this)
            {
                foreach (ArrayList running in _runningTargets.Values)
                {
                    RemoveWhere(running, null, targetProxy);
                }
                RemoveWhere(_universalTargets, null, targetProxy);
            }
        }

        /// <summary>
        /// Called only under the instance lock. Only the exact string "true" enables caching; any
        /// other value gets a fresh proxy on every call.
        /// </summary>
        private TargetProxy ProxyFor(RoutingCatalogTarget target)
        {
            if ("true" != target.CacheTarget)
            {
                return TargetProxyFactory.CreateProxy(_targetFactories, target);
            }
            TargetProxy proxy = (TargetProxy)_cachedProxies[target];
            if (proxy == null)
            {
                proxy = TargetProxyFactory.CreateProxy(_targetFactories, target);
                _cachedProxies[target] = proxy;
            }
            return proxy;
        }

        #endregion

        #region IRoutingCatalogPersist

        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        public void Create()
        {
            CreateFile(_fileName);
        }

        public void Load()
        {
            LoadFrom(_fileName);
        }

        public void Save()
        {
            SaveTo(_fileName);
        }

        /// <summary>
        /// Empties the catalog and writes it to the file.
        /// </summary>
        public void CreateFile(string fileName)
        {
            // Going through the property setter also disposes the cached proxies, not just the
            // messages.
            RoutingCatalogMessages = new RoutingCatalogMessages();
            _serverName = string.Empty;
            SaveTo(fileName);
        }

        /// <summary>
        /// Replaces the catalog's messages and server name with those of the file.
        /// </summary>
        public void LoadFrom(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            // With a null resolver, external DTDs and entities in the catalog file are not
            // fetched.
            doc.XmlResolver = null;
            try
            {
                doc.Load(fileName);
            }
            catch (XmlException e)
            {
                // Only XML syntax errors are wrapped with the file name. I/O errors, such as a
                // missing file, propagate unchanged.
                throw new RoutingCatalogParseException(fileName + ": " + e.Message, e);
            }
            // The messages go through the property setter, which disposes the cached proxies. The
            // server name is then written straight into the field, so the ServerName setter's URI
            // rewriting does not run on load.
            RoutingCatalogMessages = new RoutingCatalogMessages(doc.OuterXml);
            _serverName = doc.DocumentElement.GetAttribute("ServerName");
        }

        public void SaveTo(string fileName)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Xml);
            doc.Save(fileName);
        }

        #endregion

        #region IRemoteServerInfo

        /// <summary>
        /// The server the remote targets run on: setting it also puts the name into the host of
        /// every remote target's URI.
        /// </summary>
        public string ServerName
        {
            get { return _serverName; }
            set
            {
                lock (this)
                {
                    // Null becomes empty, and an empty name leaves every URI as it is.
                    _serverName = value ?? string.Empty;
                    foreach (IRoutingCatalogMessage message in _messages)
                    {
                        foreach (IRoutingCatalogTarget target in message.RoutingCatalogTargets)
                        {
                            if (target.Location == "remote" && !string.IsNullOrEmpty(target.URI) && _serverName.Length > 0)
                            {
                                target.URI = Regex.Replace(target.URI, @"^(\w+://)[^:/]+", "${1}" + _serverName);
                            }
                        }
                    }
                    // Proxies built for the old URIs are disposed, so the next lookup creates them
                    // with the new host.
                    ReleaseCachedProxies();
                }
            }
        }

        #endregion

        #region ITargetCache

        /// <summary>
        /// Each call adds a new entry with its own proxy. Registering the same object twice for one
        /// id therefore makes it receive that message twice.
        /// </summary>
        public void AddRunningTarget(string msgId, object target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            lock (this)
            {
                ArrayList running = (ArrayList)_runningTargets[msgId];
                if (running == null)
                {
                    running = new ArrayList();
                    _runningTargets[msgId] = running;
                }
                running.Add(new RunningTarget(target));
            }
        }

        public void RemoveRunningTarget(string msgId, object target)
        {
            lock (this)
            {
                ArrayList running = (ArrayList)_runningTargets[msgId];
                if (running != null)
                {
                    // Removes every entry whose object is Equal to the target, not only the first
                    // one.
                    RemoveWhere(running, target, null);
                    if (running.Count == 0)
                    {
                        _runningTargets.Remove(msgId);
                    }
                }
            }
        }

        public void RemoveRunningTargets(string msgId)
        {
            lock (this)
            {
                // Universal targets and the message's catalog targets are left untouched.
                _runningTargets.Remove(msgId);
            }
        }

        public void AddUniversalTarget(object target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            lock (this)
            {
                _universalTargets.Add(new RunningTarget(target));
            }
        }

        public void RemoveUniversalTarget(object target)
        {
            lock (this)
            {
                RemoveWhere(_universalTargets, target, null);
            }
        }

        public void RemoveUniversalTargets()
        {
            lock (this)
            {
                _universalTargets.Clear();
            }
        }

        #endregion

        /// <summary>
        /// Disposes the cached catalog-target proxies and the target factories under the instance
        /// lock.
        /// </summary>
        public void Dispose()
        {
            lock (this)
            {
                ReleaseCachedProxies();
                _targetFactories.Dispose();
            }
        }

        /// <summary>
        /// Callers hold the instance lock. Each cached proxy is disposed before the table is
        /// emptied.
        /// </summary>
        private void ReleaseCachedProxies()
        {
            foreach (TargetProxy proxy in _cachedProxies.Values)
            {
                proxy.Dispose();
            }
            _cachedProxies.Clear();
        }

        /// <summary>
        /// Walks backwards so that RemoveAt does not shift entries not yet visited. Callers pass
        /// exactly one of target and proxy: target matches by Equals, proxy by reference.
        /// </summary>
        private static void RemoveWhere(ArrayList running, object target, TargetProxy proxy)
        {
            for (int i = running.Count - 1; i >= 0; i--)
            {
                RunningTarget entry = (RunningTarget)running[i];
                if ((target != null && Equals(entry.Target, target)) || (proxy != null && entry.Proxy == proxy))
                {
                    running.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// A registered object and the proxy that invokes it.
        /// </summary>
        private sealed class RunningTarget
        {
            internal readonly object Target;
            internal readonly TargetProxy Proxy;

            internal RunningTarget(object target)
            {
                Target = target;
                // The proxy is created once, at registration, and reused for every message. It is
                // the reference RemoveTargetProxyFromRunningCache compares against.
                Proxy = TargetProxyFactory.CreateProxy(target);
            }
        }
    }
}
