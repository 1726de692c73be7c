using System;
using System.Security;
using System.Xml;
using VelraZo.DMInterfaces;

namespace VelraZo.DMData
{
    /// <summary>
    /// Encapsulates the state of a runtime file in XML.
    /// </summary>
    [Serializable]
    public class XmlFileInfo : IXmlFileInfo
    {

        private bool        _exists;
        private DateTime    _lastWriteTime;
        private string      _xml;

        /// <summary>
        /// The parameterless constructor stays private. Outside this assembly, instances come only
        /// from the internal constructor.
        /// </summary>
        private XmlFileInfo()
        {
        }
                
        /// <summary>
        /// The object has no setters; it is an immutable snapshot of one read.
        /// </summary>
        internal XmlFileInfo(bool exists, DateTime lastWriteTime, string xml)
        {
            _exists = exists;
            _lastWriteTime = lastWriteTime;
            _xml = xml;
        }

        #region IXmlFileInfo Members

        /// <summary>
        /// Does the runtime exists.
        /// </summary>
        public bool Exists
        {
            get
            {
                return _exists;
            }
        }

        /// <summary>
        /// The the runtime's last write timestamp.
        /// </summary>
        public DateTime LastWriteTime
        {
            get
            {
                return _lastWriteTime;
            }
        }

        /// <summary>
        /// Gets the runtime's contents.
        /// </summary>
        public string Xml
        {
            get
            {
                return _xml;
            }
        }

        #endregion
    }
}
