using VelraZo.DMCommon;
using VelraZo.DMInterfaces;

namespace VelraZo.DMData
{
    /// <summary>
    /// Reads the specified Xml file.
    /// </summary>
    /// <remarks>
    /// This class is intended to be sub classed.  Subclasses must implement the <see cref="XmlFileReader.CreateXmlFilePersist"/> method.
    /// </remarks>
    public abstract class XmlFileReader : IXmlFileReader
    {
        #region IXmlFileReader Members

        /// <summary>
        /// Reads the specified XML file. 
        /// </summary>
        /// <param name="filespec">The XML file specification.</param>
        /// <returns>
        /// An <see cref="IXmlFileInfo"/> object whos
        /// <see cref="IXmlFileInfo.Xml"/> property is populated with the xml file contents.
        /// </returns>
        public IXmlFileInfo Read(IXmlFileSpec filespec)
        {
            // Each call builds a new persist object, so a reader keeps no state between reads and
            // a subclass may return a fresh or shared instance as it chooses.
            IXmlFilePersist p = CreateXmlFilePersist();
            // Whatever the persist object throws, such as a missing argument or a remote error,
            // passes straight through to the caller.
            return p.GetXmlFileInfo(filespec);
        }

        #endregion

        /// <summary>
        /// Create an <see cref="IXmlFilePersist "/> object.
        /// </summary>
        /// <returns>An object valied for performing file I/O operations.</returns>
        protected abstract IXmlFilePersist CreateXmlFilePersist();
    }

    /// <summary>
    /// Read an xml file from remote storage.
    /// </summary>
    public class RemoteXmlFileReader : XmlFileReader
    {
        /// <summary>
        /// Creates a <see cref="RemoteXmlPersist"/> object.
        /// </summary>
        /// <returns>A <see cref="RemoteXmlPersist"/> object.</returns>
        protected override IXmlFilePersist CreateXmlFilePersist()
        {
            // create the persistance object that can communicate with remote wss server
            return new RemoteXmlPersist();
        }
    }

    /// <summary>
    /// Reads a local xml file.
    /// </summary>
    public class LocalXmlFileReader : XmlFileReader
    {
        /// <summary>
        /// Creates a <see cref="LocalXmlPersist"/> object.
        /// </summary>
        /// <returns>A <see cref="LocalXmlPersist"/> object.</returns>
        protected override IXmlFilePersist CreateXmlFilePersist()
        {
            // create the persistance object that works with the local file system
            return new LocalXmlPersist();
        }
    }
}
