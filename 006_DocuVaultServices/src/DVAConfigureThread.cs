/*
 * Two holder classes carry arguments into the DocuVault worker code. DVConfigureParams bundles the
 * inputs for a configuration pass. DVUpdateParams bundles one update request, which
 * DVAUpdateSTAThread reads to pick its handler and to connect. Every value is set in the
 * constructor and exposed read-only, except DocDMXml, whose setter lets the document be replaced
 * afterwards.
 */
using System.Xml;
using System.Security.Principal;
using System.Resources;
using Sage.Messaging;

namespace DocuVaultServices
{
    internal class DVConfigureParams
    {
        MessageTypeDescriptorReader _reader;
        string _dvServer;
        string _dvName;
        XmlDocument _docDMXml;
        bool _isDVConfigured;

        public DVConfigureParams(bool isDVConfigured, MessageTypeDescriptorReader reader,
            string dvServer, string dvName, XmlDocument docDMXml)
        {
            _reader = reader;
            _dvServer = dvServer;
            _dvName = dvName;
            _isDVConfigured = isDVConfigured;
            _docDMXml = docDMXml;
        }

        /// <summary>
        /// This is the only settable member of either class, so every holder of this object sees a
        /// replaced document.
        /// </summary>
        public XmlDocument DocDMXml
        {
            get { return _docDMXml; }
            set { _docDMXml = value; }
        }

        public MessageTypeDescriptorReader Reader { get { return _reader; } }
        public string DVServer { get { return _dvServer; } }
        public string DVName { get { return _dvName; } }
        public bool IsDVConfigured { get { return _isDVConfigured; } }
    }
    internal class DVUpdateParams
    {
        MessageTypeDescriptorReader _reader;
        object _msgArg;
        string _dvServer;
        string _dvName;
        /// <summary>
        /// DVAUpdateSTAThread compares this with an exact, case-sensitive string match to pick the
        /// handler; for example, "Update" selects DVAUpdateDoc.
        /// </summary>
        string _methodName;
        bool _isDemoMode;

        public DVUpdateParams(string methodName, MessageTypeDescriptorReader reader, object msgArg,
            string dvServer, string dvName, bool isDemoMode)
        {
            _methodName = methodName;
            _reader = reader;
            _msgArg = msgArg;
            _dvServer = dvServer;
            _dvName = dvName;
            _isDemoMode = isDemoMode;
        }

        public string MethodName { get { return _methodName; } }
        public MessageTypeDescriptorReader Reader { get { return _reader; } }
        public object MessageArg { get { return _msgArg; } }
        public string DVServer { get { return _dvServer; } }
        public string DVName { get { return _dvName; } }
        public bool IsDemoMode { get { return _isDemoMode; } }
    }
}
