using System;
using System.Diagnostics;
using System.Globalization;
using System.Xml;
using Microsoft.Win32;
using Sage.Diagnostics;
using Sage.Messaging;
using VelraZo.DMCommon;
using VelraZo.DMInterfaces;

namespace VelraZo.DMData
{
    /// <summary>
    /// Communicates with an <see cref="VelraZo.DMProxy.XmlFileService"/> remote object to perform
    /// xml file persistence operations.
    /// </summary>
    /// <remarks>
    /// <para>
    /// When communicating with
    /// the remote persistance methods the client code is responsible for passing in the category,
    /// name and optional arguments that identify the file and/or storage area where the file resides.
    /// </para>
    /// <para>
    /// Passing in category names and filenames versus, absolute paths gives the server the ability to choose
    /// the locations of the files.
    /// </para>
    /// <para>
    /// The class contains the <see cref="OnBeforeSendMessage"/> method, which allows for subclassing.  
    /// This method is called before sending a message; which allows for modification of the message 
    /// before remote messages are sent.
    /// </para>
    /// </remarks>
    public class RemoteXmlPersist : IXmlFilePersist
    {
        /// <summary>
        /// Called before a message is sent; subclasses may modify the message descriptor.
        /// </summary>
        /// <param name="mtd"></param>
        protected virtual void OnBeforeSendMessage(MessageTypeDescriptor mtd)
        {
        }

        /// <summary>
        /// One descriptor is reused for every call on this instance, so keys set by an earlier call
        /// (FileName) stay in later messages; the unconditional Save starts a new one, so that no
        /// LastWriteTime of an earlier conditional Save goes with it. This makes an instance unsuitable
        /// for concurrent use.
        /// </summary>
        MessageTypeDescriptor _mtd = new MessageTypeDescriptor("XmlPersist");

        #region IXmlService Members

        /// <summary>Retrieves the existence flag, the last write time stamp and the xml contents of the file.</summary>
        /// <param name="filespec"></param>
        /// <returns></returns>
        public IXmlFileInfo GetXmlFileInfo(IXmlFileSpec filespec)
        {
            ArgumentValidator.ValidateNonNullReference(filespec, "filespec", "RemoteXmlPersist.GetXmlFileInfo");

            _mtd["Category"] = filespec.Category;
            _mtd["MethodName"] = "GetXmlFileInfo";
            // The hook runs after the method's own keys are set, so a subclass can read or
            // override them before the message is serialized.
            OnBeforeSendMessage(_mtd);

            Trace.WriteLine("RemoteXmlPersist::GetXmlInfo:1");
            string responsexml = string.Empty;

            using (XmlPersistServiceClient service = XmlPersistServiceClient.GetConfiguredInstance())
            {
                // Compression must match the server's setting; a mismatch makes the decompress or
                // the parse below fail.
                if (UsingCompression())
                {
                    responsexml = StringCompressor.Decompress(service.GetXmlFileInfo(_mtd.Xml, filespec.FileName));
                    Trace.WriteLine("RemoteXmlPersist::GetXmlInfo:2 with compression");
                }
                else
                {
                    responsexml = service.GetXmlFileInfo(_mtd.Xml, filespec.FileName);
                    Trace.WriteLine("RemoteXmlPersist::GetXmlInfo:2 without compression");
                }
            }

            MessageResponseCollection mrc = new MessageResponseCollection(responsexml);

            // throw exception if the xml has errors
            mrc.ThrowExceptionIfErrorExists();
            Trace.WriteLine("RemoteXmlPersist::GetXmlInfo:3");

            // The reply is read by position: item 0 is the existence flag, item 1 the last-write
            // ticks, item 2 the xml. Changing the order on the server breaks this parse.
            IReturnParams rps = mrc.Successes.Item(0).ReturnParams;

            bool exists = System.Xml.XmlConvert.ToBoolean(rps.Item(0).Value);
            // The time travels as invariant-culture ticks, for example "638000000000000000", so no
            // culture or time zone text is parsed.
            DateTime lastWriteTime = new DateTime(Convert.ToInt64(rps.Item(1).Value, CultureInfo.InvariantCulture));
            string xml_data = rps.Item(2).Value;

            Trace.WriteLine("RemoteXmlPersist::GetXmlInfo:4");

            return new XmlFileInfo(exists, lastWriteTime, xml_data);
        }

      

        /// <summary>
        /// Saves the specified xml file to the server path specified by the Category.
        /// </summary>
        /// <param name="filespec"></param>
        /// <param name="xml"></param>
        /// <returns>
        /// A  <see cref="DateTime"/> representing the last write time of the file on the
        /// server.
        /// </returns>
        public DateTime Save(IXmlFileSpec filespec, string xml)
        {
            ArgumentValidator.ValidateNonNullReference(filespec, "filespec", "RemoteXmlPersist.Save");

            _mtd = new MessageTypeDescriptor("XmlPersist");
            _mtd["Category"] = filespec.Category;
            _mtd["MethodName"] = "Save";
            _mtd["FileName"] = filespec.FileName;
            OnBeforeSendMessage(_mtd);

            string responsexml = string.Empty;

            using (XmlPersistServiceClient service = XmlPersistServiceClient.GetConfiguredInstance())
            {
                responsexml = service.Save(_mtd.Xml, xml);
            }

            MessageResponseCollection collection = new MessageResponseCollection(responsexml);
            collection.ThrowExceptionIfErrorExists();

            IReturnParam errParam = collection.Successes.Item(0).ReturnParams.Item(0);

            return new DateTime(Convert.ToInt64(errParam.Value, CultureInfo.InvariantCulture.NumberFormat));
        }
        
        /// <summary>
        /// Saves the specified xml file to the server ONLY IF
        /// the lastWrite timestamp equals the timestamp on the server.
        /// </summary>
        /// <param name="filespec"></param>
        /// <param name="lastWrite"></param>
        /// <param name="xml"></param>
        /// <returns></returns>
        public DateTime Save(IXmlFileSpec filespec, DateTime lastWrite, string xml)
        {
            ArgumentValidator.ValidateNonNullReference(filespec, "filespec", "RemoteXmlPersist.Save");

            _mtd["Category"] = filespec.Category;
            _mtd["MethodName"] = "Save";
            _mtd["FileName"] = filespec.FileName;
            // Sending LastWriteTime makes the server compare timestamps and reject a stale save.
            // Ticks keep full precision, so a value rounded to seconds never matches.
            _mtd["LastWriteTime"] = Convert.ToString(lastWrite.Ticks, CultureInfo.InvariantCulture);
            OnBeforeSendMessage(_mtd);

            string responsexml = string.Empty;

            using (XmlPersistServiceClient service = XmlPersistServiceClient.GetConfiguredInstance())
            {
                responsexml = service.Save(_mtd.Xml, xml);
            }

            MessageResponseCollection mrc = new MessageResponseCollection(responsexml);

            // A concurrency error is checked first so callers can catch DMConcurrencyException
            // apart from other failures. Any other error is thrown as the generic exception.
            if (mrc.ErrorCount > 0)
            {
                // we must throw concurrency exceptions with a specific pattern
                // any other exception we will rethrow
                IErrorResponse er = mrc.Errors.Find("DMConcurrencyException");

                if (er != null)
                {
                    throw new DMConcurrencyException(er.Message);
                }

                mrc.ThrowExceptionIfErrorExists();
            }

            // The single return parameter holds the file's new last-write time in ticks, which the
            // caller keeps for its next conditional save.
            IReturnParam errParam = mrc.Successes.Item(0).ReturnParams.Item(0);

            return new DateTime(Convert.ToInt64(errParam.Value, CultureInfo.InvariantCulture.NumberFormat));
        }

        /// <summary>
        /// Deletes the file, if the file exists on the server.
        /// </summary>
        /// <param name="filespec"></param>
        public void Delete(IXmlFileSpec filespec)
        {
            ArgumentValidator.ValidateNonNullReference(filespec, "filespec", "RemoteXmlPersist.Save");

            _mtd["Category"] = filespec.Category;
            _mtd["MethodName"] = "Delete";
            OnBeforeSendMessage(_mtd);

            string responsexml = string.Empty;

            using (XmlPersistServiceClient service = XmlPersistServiceClient.GetConfiguredInstance())
            {
                responsexml = service.Delete(_mtd.Xml, filespec.FileName);
            }

            MessageResponseCollection collection = new MessageResponseCollection(responsexml);
            collection.ThrowExceptionIfErrorExists();
        }

        /// <summary>
        /// Returns the last write time of the file if the file exists, DateTime.MinValue if
        /// the file does not exist.
        /// </summary>
        /// <param name="filespec"></param>
        /// <returns></returns>
        public DateTime LastWrite(IXmlFileSpec filespec)
        {
            DateTime lastWriteTime = DateTime.MinValue;
            
            using (XmlPersistServiceClient service = XmlPersistServiceClient.GetConfiguredInstance())
            {
                // This call sends no descriptor, so OnBeforeSendMessage is not run and filespec is
                // not validated here.
                lastWriteTime = service.LastWrite(filespec.Category, filespec.FileName);
            }

            return lastWriteTime;
        }


        #endregion

        /// <summary>
        /// Determines if compression is active
        /// </summary>
        private bool UsingCompression()
        {
            // The default is "true", so compression stays on when the registry value cannot be
            // read.
            string compressionElement = "true";
            RegistryKey hklm = Registry.LocalMachine;
            hklm = hklm.OpenSubKey("Software\\Timberline\\General"); // the key the server (006) reads
            try
            {
                compressionElement = hklm.GetValue("CompressDMXml").ToString();
            }
            catch
            {
                // If registry is not done then do nothing
                // Handling it to avoid crash
            }
            // The comparison is case-sensitive: only the exact text "true" turns compression on,
            // and "True" turns it off.
            return compressionElement.Equals("true");
        }
    }
}
