using Sage.Messaging;

namespace VelraZo.DMData
{
    /// <summary>
    /// Designed to communicate with the <see cref="XmlNodeValueReaderWriterTarget"/> service and read and
    /// write to the DocumentManagement.xml file located on the remote server.
    /// </summary>
    /// <remarks>
    /// See the base class for examples.
    /// </remarks>
    public class SettingsNodeValueReaderWriter : XmlNodeValueReaderWriterClient
    {
        /// <summary>
        /// Writes a single node using the specified xpath to a &lt;Setting&gt; node in the 
        /// Documentmanagement.xml file on the remote machine.
        /// </summary>
        /// <param name="xpath">An xpath statement that must result in a single node within the xml document.</param>
        /// <param name="theValue"></param>
        /// <remarks>
        /// This method allows for a slightly simplier syntax: the category and the filename are supplied
        /// by this method and the work is delegated to <see cref="XmlNodeValueReaderWriterClient.WriteSingleNode"/>.
        /// </remarks>
        public void WriteSingleNode(string xpath, string theValue)
        {
            // The category is written into the shared descriptor on every call, so any category
            // set earlier by the caller is overwritten with "Settings".
            Mtd["Category"] = "Settings";
            // The file name is fixed here; only the xpath and value come from the caller.
            base.WriteSingleNode("DocumentManagement.xml", xpath, theValue);
        }
    }
}
