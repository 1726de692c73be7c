using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using Sage.Activation;

namespace Sage.Messaging
{
    /// <summary>
    /// Finds named message boards (e.g. "EVENT", "DESKTOP_BROADCAST"): each
    /// &lt;SupportedProxy Assembly Type [Codebase]/&gt; listed in the SupportedProxies folder is asked
    /// to parse the name; a name none of them knows gives a proxy without an inner board.
    /// </summary>
    [ComVisible(false)]
    public class MessageBoardProvider : IMessageBoardProvider
    {
        /// <summary>
        /// Whether a board without an inner board refuses messages.
        /// </summary>
        protected virtual bool MustExist
        {
            get { return false; }
        }

        public IMessageBoard GetMessageBoard(string namedMessageBoard)
        {
            IMessageBoardProxy proxy = null;
            foreach (string file in Directory.GetFiles(MessagingConfigLocator.SupportedProxiesPath, "*.xml"))
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(file);
                foreach (XmlElement entry in doc.SelectNodes("//SupportedProxy"))
                {
                    ISupportMessageBoardProxy support = (ISupportMessageBoardProxy)TypeFactory.CreateDotNetComponent(
                        entry.GetAttribute("Assembly"), entry.GetAttribute("Type"), entry.GetAttribute("Codebase"));
                    if (support.CanParseName(namedMessageBoard, out proxy))
                    {
                        proxy.MustExist = MustExist;
                        return (IMessageBoard)proxy;
                    }
                }
            }
            proxy = new MessageBoardProxy(namedMessageBoard, null);
            proxy.MustExist = MustExist;
            return (IMessageBoard)proxy;
        }
    }

    /// <summary>
    /// A provider whose boards must exist: sending to a named board that has no inner board throws
    /// <see cref="MessageBoardProviderException"/>.
    /// </summary>
    [ComVisible(false)]
    public class RequiredMessageBoardProvider : MessageBoardProvider
    {
        protected override bool MustExist
        {
            get { return true; }
        }
    }

    /// <summary>
    /// A named board that passes messages to its inner board; without one, messages get an empty
    /// response, or an exception when the board must exist.
    /// </summary>
    [ComVisible(false)]
    public class MessageBoardProxy : IMessageBoard, IMessageBoardProxy
    {
        private string _name;
        private readonly IMessageBoard _inner;
        private bool _mustExist;

        public MessageBoardProxy(string name, IMessageBoard innerMessageBoard)
        {
            _name = name;
            _inner = innerMessageBoard;
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public bool HasInnerMessageBoard
        {
            get { return _inner != null; }
        }

        public bool MustExist
        {
            get { return _mustExist; }
            set { _mustExist = value; }
        }

        public string SendMessage(string xmlMsgTypeDescriptor, object argument)
        {
            return Inner == null ? new MessageResponseCollection().ToString() : Inner.SendMessage(xmlMsgTypeDescriptor, argument);
        }

        public void PostMessage(string xmlMsgTypeDescriptor, object argument, IPostMessageReturn msgResponseSink)
        {
            if (Inner != null)
            {
                Inner.PostMessage(xmlMsgTypeDescriptor, argument, msgResponseSink);
            }
            else if (msgResponseSink != null)
            {
                msgResponseSink.MessageResponse = new MessageResponseCollection().ToString();
            }
        }

        public IRoutingCatalog RoutingCatalog
        {
            get { return Inner == null ? null : Inner.RoutingCatalog; }
            set
            {
                if (Inner != null)
                {
                    Inner.RoutingCatalog = value;
                }
            }
        }

        public IRoutingCatalogPersist RoutingCatalogPersist
        {
            get { return Inner == null ? null : Inner.RoutingCatalogPersist; }
        }

        public ITargetCache TargetCache
        {
            get { return Inner == null ? null : Inner.TargetCache; }
        }

        public IRemoteServerInfo RemoteServerInfo
        {
            get { return Inner == null ? null : Inner.RemoteServerInfo; }
        }

        private IMessageBoard Inner
        {
            get
            {
                if (_inner == null && _mustExist)
                {
                    throw new MessageBoardProviderException(string.Format(Strings.CouldNotCreateFormat, _name));
                }
                return _inner;
            }
        }
    }
}
