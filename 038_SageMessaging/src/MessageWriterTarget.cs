using System;
using System.IO;
using System.Xml;
using System.Runtime.InteropServices;

namespace Sage.Messaging
{
    ///<summary>
    /// Message Target which uses Message Writer Interface to write the xml logs
    ///</summary>
    [ComVisible(false)]
    public class XmlMessageWriterTarget : IMessageTargetWithReturn
    {
        public string ReceiveMessage(string xmlTypeDescriptor, object argument)
        {
            string messageToRender = string.Empty;
            try
            {
                //Get MessageId from MessageTypeDescriptor
                MessageTypeDescriptorReader msgTypeDescReader = new MessageTypeDescriptorReader(xmlTypeDescriptor);

                // The message id comes from the descriptor, so it can contain path segments. The
                // check below keeps the result inside the base directory. The timestamp has
                // one-second resolution, so two messages with the same id in the same second share
                // a file name.
                string logFile = System.AppDomain.CurrentDomain.BaseDirectory + @"\"
                  + msgTypeDescReader.MessageId + "_" + System.DateTime.Now.ToString("MM-dd-yy-HH-mm-ss") + ".xml";

                string baseDirectory = Path.GetFullPath(System.AppDomain.CurrentDomain.BaseDirectory);
                if (!baseDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    baseDirectory += Path.DirectorySeparatorChar;
                }
                // Normalizing resolves ".." segments before the prefix check. Comparing against
                // the separator-terminated directory rejects sibling folders that share a name
                // prefix.
                logFile = Path.GetFullPath(logFile);
                if (!logFile.StartsWith(baseDirectory, StringComparison.OrdinalIgnoreCase))
                {
                    throw new ArgumentException("The log file path must be inside the application base directory.", "xmlTypeDescriptor");
                }

                IMessageWriter msgWriter = new XmlMessageWriter();
                msgWriter.SaveToStorageLocation(logFile, xmlTypeDescriptor, argument);

                SuccessResponse successResponse = new SuccessResponse();

                //Render Success message
                messageToRender = successResponse.Xml;
            }
            catch (Exception ex)
            {
                //Render ErrorResponse
                ErrorResponse errorResponse = new ErrorResponse(ex);
                // Any failure, including path rejection, is turned into an error response and
                // never propagated.
                messageToRender = errorResponse.Xml;
            }

            return messageToRender;
        }
    }

    ///<summary>
    /// Xml Message Writer to log an xml message typedescriptor with arguments
    ///</summary>
    [ProgId("Sage.LS1.Messaging.XmlMessageWriter.1.0")]
    [Guid("B521960C-CDDC-405a-A28D-087F2EA30159")]
    [ClassInterface(ClassInterfaceType.None)]
    public class XmlMessageWriter : IMessageWriter
    {
        ///<summary>
        /// Saves the Storage Using Xml Message Writer
        ///</summary>
        public void SaveToStorage(object storage, string messageTypeDescriptor, object arguments)
        {
            XmlTextWriter textWriter = storage as XmlTextWriter;
            if (textWriter == null)
            {
                string  errorMsg = Sage.Messaging.Strings.XmlMessageWriterExpectsToSaveToXmlTextWriter;
                throw new MessagingBaseException(errorMsg, new InvalidCastException(errorMsg));
            }
            WriteMessage(textWriter, messageTypeDescriptor, arguments);
        }

        ///<summary>
        /// Saves the Storage location using Xml Message Writer
        ///</summary>
        public void SaveToStorageLocation(string storageLocation, string messageTypeDescriptor, object arguments)
        {
            //Write xmlmessage into file.
            XmlTextWriter textWriter = new XmlTextWriter(storageLocation, System.Text.Encoding.UTF8);
            try
            {
                // If writing fails, the finally block closes the file handle.
                textWriter.Formatting = Formatting.Indented;

                textWriter.WriteStartDocument();
                WriteMessage(textWriter, messageTypeDescriptor, arguments);
                textWriter.WriteEndDocument();

                textWriter.Flush();
            }
            finally
            {
                textWriter.Close();
            }
        }

        /// <summary>
        /// Writes the message in the storage
        /// </summary>
        protected virtual void WriteMessage(XmlTextWriter tw, string xmlTypeDescriptor, object argument)
        {
            //Write <Message>
            tw.WriteStartElement("Message");
            // The descriptor is written raw without validation, so malformed XML produces a
            // malformed log file.
            tw.WriteRaw(xmlTypeDescriptor);

            //Write Argument
            //If Argument is string Serialize is string

            if (argument is String)
            {
                //Write start element Argument
                tw.WriteStartElement("Argument");

                //Write SourceType Attribute
                tw.WriteAttributeString("SourceType", "string");

                //Write Argument
                tw.WriteString(argument.ToString());

                //Write end element Argument
                tw.WriteEndElement();
            }

            else if (argument != null)
            {
                // The Serializable flag is checked up front. XmlSerializer can still fail on types
                // it cannot handle, such as those without a parameterless constructor.
                if (argument.GetType().IsSerializable == false)
                {
                    string errorMsg = Sage.Messaging.Strings.CannotSerializeMessageArgument;
                    throw new MessagingBaseException(errorMsg, new System.Runtime.Serialization.SerializationException(errorMsg));
                }

                //Write start element Argument
                tw.WriteStartElement("Argument");

                //Write SourceType Attribute
                tw.WriteAttributeString("SourceType", "serialized");

                System.Xml.Serialization.XmlSerializer serializer =
                    new System.Xml.Serialization.XmlSerializer(argument.GetType());
                // The serializer writes its own root element inside Argument. A null argument
                // writes no Argument element at all.
                serializer.Serialize(tw, argument);

                //Write end element Argument
                tw.WriteEndElement();
            }

            tw.WriteEndElement();
        }
    }
}
