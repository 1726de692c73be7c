using System.Resources;
using Sage.Messaging;
using VelraZo.DMData.Resources;

using VelraZo.DMInterfaces;

namespace VelraZo.DMData
{
    /// <summary>
    /// Designed to communicate with the <see cref="XmlNodeValueReaderWriterTarget"/> service and read and
    /// write xml nodes on a remote machine.
    /// </summary>
    /// <example>
    /// The following reads the last write time of a v2xs settings file:
    /// <code>
    /// XmlNodeValueReaderWriterClient rw = new XmlNodeValueReaderWriterClient();
    /// rw.Mtd["Category"] = "V2xs";
    /// rw.Mtd["V2xsName"] = "ServerV2xs1";
    /// string fileDate = rw.ReadSingleNode(VelraZo.DMCommon.Constants.V2XS_FILE, "//Settings/@LastSettingsUpdateTime");
    /// </code>
    /// </example>
    public class XmlNodeValueReaderWriterClient : IXmlNodeValueReaderWriter
    {
        /// <summary>
        /// The message type descriptor used when communicating with the
        /// <see cref="XmlNodeValueReaderWriterTarget"/> service.
        /// </summary>
        private MessageTypeDescriptor _mtd = new MessageTypeDescriptor("IXmlNodeValueReaderWriter");

        /// <summary>
        /// Gets and sets the <see cref="MessageTypeDescriptor"/> object.
        /// </summary>
        /// <remarks>
        /// The client must set certain key values in the Mtd object since this method will delegate the task of
        /// building complete pathnames to the remote server.  The descriptor is created with the message type
        /// required to process messages via this service.  The client is responsible for
        /// setting the following name/value pair:<br />
        /// Category = 'MethodArgument1'
        /// </remarks>
        public MessageTypeDescriptor Mtd
        {
            get
            {
                // The descriptor is shared with callers, who set keys such as Category on it
                // before calling.
                return _mtd;
            }
            set
            {
                _mtd = value;
            }
        }

        #region Write methods
        /// <summary>
        /// Write a single node.
        /// </summary>
        /// <param name="filespec">The specification of the file to write.</param>
        /// <param name="xpath"></param>
        /// <param name="theValue"></param>
        virtual public void WriteSingleNode(string filespec, string xpath, string theValue)
        {
            using (XmlNodeValueServiceClient service = XmlNodeValueServiceClient.GetConfiguredInstance())
            {
                // Only Category is read from the descriptor; any other keys the caller sets, such
                // as V2xsName, are not sent by these methods.
                string responsexml = service.WriteSingleNode(_mtd["Category"], filespec, xpath, theValue);

                // Errors from the remote side come back as response xml, not as exceptions, so
                // they must be turned into exceptions here.
                MessageResponseCollection mrc = new MessageResponseCollection(responsexml);
                // throw exception if necessary
                mrc.ThrowExceptionIfErrorExists();
            }
        }
        #endregion
        #region Delete methods
        /// <summary>
        /// Deletes the specified nodes from the document.  
        /// </summary>
        /// <param name="filespec">The name of the file to read the node(s) from.</param>
        /// <param name="xpath">An xpath expression used to identify the node(s) to be deleted.</param>
        virtual public void DeleteNodes(string filespec, string xpath)
        {
            using (XmlNodeValueServiceClient service = XmlNodeValueServiceClient.GetConfiguredInstance())
            {
                string responsexml = service.DeleteNodes(_mtd["Category"], filespec, xpath);

                MessageResponseCollection mrc = new MessageResponseCollection(responsexml);
                // throw exception if necessary
                mrc.ThrowExceptionIfErrorExists();
            }
        }
        #endregion
        #region Read methods
        /// <summary>
        /// Reads a single node.
        /// </summary>
        /// <param name="filespec">The name of the file to read the node(s) from.</param>
        /// <param name="xpath">An xpath expression used to identify the node(s) to be read.</param>      
        virtual public string ReadSingleNode(string filespec, string xpath)
        {
            string returnvalue = string.Empty;
            using (XmlNodeValueServiceClient service = XmlNodeValueServiceClient.GetConfiguredInstance())
            {
                string responsexml = service.ReadSingleNode(_mtd["Category"], filespec, xpath);

                MessageResponseCollection mrc = new MessageResponseCollection(responsexml);
                mrc.ThrowExceptionIfErrorExists();

                // The success entry is found by method name. If it is missing, an empty string is
                // returned, as if no node were found.
                ISuccessResponse sr = mrc.Successes.Find("ReadSingleNode");

                if (sr != null)
                {
                    returnvalue = sr.ReturnParams.Item(0).Value;
                }
            }

            return returnvalue;
        }		

        /// <summary>
        /// Reads all child nodes as a valid XML document.
        /// </summary>
        /// <param name="filespec">The name of the file to read the node(s) from.</param>
        /// <param name="xpath">An xpath expression used to identify the node(s) to be read.</param>      
        virtual public string ReadOuterXml(string filespec, string xpath)
        {
            string returnvalue = string.Empty;
            using (XmlNodeValueServiceClient service = XmlNodeValueServiceClient.GetConfiguredInstance())
            {
                string responsexml = service.ReadOuterXml(_mtd["Category"], filespec, xpath);

                MessageResponseCollection mrc = new MessageResponseCollection(responsexml);
                mrc.ThrowExceptionIfErrorExists();

                // As with ReadSingleNode, a missing success entry gives an empty string, not an
                // error.
                ISuccessResponse sr = mrc.Successes.Find("ReadOuterXml");

                if (sr != null)
                {
                    returnvalue = sr.ReturnParams.Item(0).Value;
                }
            }

            return returnvalue;
        }		
        #endregion

    } // end of class
}
