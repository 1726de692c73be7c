/*
 * Serves WCF requests to save, delete and inspect XML files, choosing per request between a
 * Cypress settings persister and a plain local one based on the descriptor's message id. Each
 * operation parses the type descriptor, builds a fresh persister, and runs the file operation
 * under a lock on the single service instance. It returns a success or error response as XML.
 * Write times cross the wire as tick counts, so the LastWriteTime returned by Save or
 * GetXmlFileInfo can be sent back in the next descriptor. GetXmlFileInfo may compress its reply,
 * depending on a machine registry setting.
 */
using System;
using System.Linq;
using System.ServiceModel;
using VelraZo.DMData;
using VelraZo.DMInterfaces;
using Sage.Messaging;
using System.IO;
using VelraZo.DMCommon;
using System.Globalization;
using System.Xml;
using Microsoft.Win32;

namespace DocuVaultServices
{
    ///<summary>
    ///implementation of IXmlPersistService interface
    ///</summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class XmlPersistService : IXmlPersistService
    {
        #region IXmlPersistService Members

        ///<summary>
        ///save an xml file
        ///</summary>
        ///<param name="xmlTypeDescriptor">xml type descriptor</param>
        ///<param name="xml">xml contents</param>
        ///<returns>response xml</returns>
        public string Save(string xmlTypeDescriptor, string xml)
        {
            string responseXml = null;
            MessageResponse response = null;

            try
            {
                responseXml = null;
                MessageTypeDescriptorReader reader = new MessageTypeDescriptorReader(xmlTypeDescriptor);
                IXmlFilePersist xmlPersist = this.CreateLocalXmlPersist(reader);
                // An absent or empty LastWriteTime selects the plain Save overload. Otherwise the
                // value is parsed as ticks in invariant culture, so "1000" becomes a DateTime of
                // 1000 ticks and goes to the overload that takes a time.
                string lastWriteTime = reader["LastWriteTime"];
                DateTime lastWrite;

                if (lastWriteTime == null || lastWriteTime.Length == 0)
                {
                    lock (this)
                    {
                        // Save takes both Category and FileName from the descriptor, whereas
                        // Delete and GetXmlFileInfo take the file name as a separate argument.
                        lastWrite = xmlPersist.Save(new XmlFileSpec(reader["Category"], reader["FileName"]), xml);
                    }
                }
                else
                {
                    DateTime lastWriteTimeLocal = new DateTime(Convert.ToInt64(lastWriteTime, CultureInfo.InvariantCulture));

                    lock (this)
                    {
                        lastWrite = xmlPersist.Save(new XmlFileSpec(reader["Category"], reader["FileName"]), lastWriteTimeLocal, xml);
                    }
                }
                response = new SuccessResponse("Save");
                // The new write time is returned as ticks, so the client can pass it back as
                // LastWriteTime on its next save.
                ReturnParam retParam = new ReturnParam("LastWriteTime", Convert.ToString(lastWrite.Ticks, CultureInfo.InvariantCulture), "xsd:datetime");
                response.ReturnParams.Add(retParam);
                responseXml = response.Xml;
            }
            catch (DMConcurrencyException ex)
            {
                // Concurrency failures get a named error response, so callers can tell them apart
                // from other errors.
                response = new ErrorResponse("DMConcurrencyException", ex);
                responseXml = response.Xml;
            }
            catch (Exception ex)
            {
                response = new ErrorResponse(ex);
                responseXml = response.Xml;
            }
            return responseXml;
        }

        ///<summary>
        ///delete an xml file
        ///</summary>
        ///<param name="xmlTypeDescriptor">xml type descriptor</param>
        ///<returns>response xml</returns>
        public string Delete(string xmlTypeDescriptor, string filename)
        {
            string responseXml = null;
            MessageResponse response = null;

            try
            {
                responseXml = null;
                MessageTypeDescriptorReader reader = new MessageTypeDescriptorReader(xmlTypeDescriptor);
                IXmlFilePersist xmlPersist = this.CreateLocalXmlPersist(reader);
                // The lock guards the file operation rather than the persister, because a new
                // persister is created on every call.
                lock (this)
                {
                    xmlPersist.Delete(new XmlFileSpec(reader["Category"], filename));
                }

                response = new SuccessResponse("Delete");
                responseXml = response.Xml;
            }
            catch (Exception ex)
            {
                response = new ErrorResponse(ex);
                responseXml = response.Xml;
            }

            return responseXml;
        }

        ///<summary>
        ///get xml file info
        ///</summary>
        ///<param name="xmlTypeDescriptor">xml type descriptor</param>
        ///<returns>response xml</returns>
        public string GetXmlFileInfo(string xmlTypeDescriptor, string filename)
        {
            string responseXml = null;
            MessageResponse response = null;

            try
            {
                MessageTypeDescriptorReader reader = new MessageTypeDescriptorReader(xmlTypeDescriptor);
                IXmlFilePersist xmlPersist = this.CreateLocalXmlPersist(reader);
                IXmlFileInfo info;

                lock (this)
                {
                    info = xmlPersist.GetXmlFileInfo(new XmlFileSpec(reader["Category"], filename));
                }

                response = new SuccessResponse("GetXmlFileInfo");
                // XmlConvert writes the flag as lowercase "true" or "false", which matches the
                // xsd:boolean type.
                string exists = XmlConvert.ToString(info.Exists);
                ReturnParam retParam = new ReturnParam("Exists", exists, "xsd:boolean");
                string lastWriteTime = Convert.ToString(info.LastWriteTime.Ticks, CultureInfo.InvariantCulture);
                ReturnParam lastWriteParam = new ReturnParam("LastWriteTime", lastWriteTime, "xsd:datetime");
                ReturnParam xmlParam = new ReturnParam("Xml", info.Xml, "xsd:string");
                
                response.ReturnParams.Add(retParam);
                response.ReturnParams.Add(lastWriteParam);
                response.ReturnParams.Add(xmlParam);

                // Compression covers the whole response, so when it is on the caller must
                // decompress before parsing, for success and error responses alike.
                if (UsingCompression())
                    responseXml = StringCompressor.Compress(response.Xml);
                else
                    responseXml = response.Xml;
            }
            catch (Exception ex)
            {
                if (UsingCompression())
                    responseXml = StringCompressor.Compress(new ErrorResponse(ex).Xml);
                else
                    responseXml = new ErrorResponse(ex).Xml;
            }

            return responseXml;
        }

        ///<summary>
        ///get last write time
        ///</summary>
        ///<param name="category">category</param>
        ///<param name="filename">filename</param>
        ///<returns>last write time (DateTime.MinValue if file doesn't exist)</returns>
        public DateTime LastWrite(string category, string filename)
        {
            // Reads the file system directly, without a persister or the lock. It returns local
            // time from File.GetLastWriteTime, or DateTime.MinValue when the path does not exist.
            DateTime lastWrite = DateTime.MinValue;

            string path = ServerLocator.BuildLocalFilePath(category, filename);
            if (File.Exists(path))
            {
                lastWrite = File.GetLastWriteTime(path);
            }

            return lastWrite;
        }

        #endregion

        /// <summary>
        /// A descriptor whose MessageId is SettingsXmlPersist gets a CypressSettingsXmlPersist with
        /// a new ConfigureDVMediatorServer, plus DocuVaultName, PersistToDocuvault and
        /// PersistDmSettingsXml copied from the descriptor. Any other id gets a LocalXmlPersist.
        /// </summary>
        private IXmlFilePersist CreateLocalXmlPersist(MessageTypeDescriptorReader reader)
        {
            IXmlFilePersist xmlPersist = null;

            if (reader.MessageId.Equals("SettingsXmlPersist"))
            {
                CypressSettingsXmlPersist persist = new CypressSettingsXmlPersist();
                persist.ConfigDVMediator = new ConfigureDVMediatorServer();
                persist.DocuVaultName = reader["DocuVaultName"];
                persist.PersistToDocuvault = reader["PersistToDocuvault"];
                persist.PersistDmSettingsXml = reader["PersistDmSettingsXml"];
                xmlPersist = persist;
            }
            else
            {
                xmlPersist = new LocalXmlPersist();
            }

            return xmlPersist;
        }

        /// <summary>
        /// Decides on each call whether GetXmlFileInfo compresses. It starts from "true", so
        /// compression stays on unless the registry value says otherwise.
        /// </summary>
        private bool UsingCompression()
        {
            string val = "true";
            RegistryKey machineKey = Registry.LocalMachine;
            machineKey = machineKey.OpenSubKey(@"Software\Timberline\General");
            try
            {
                // If the subkey or the value is missing, the resulting null dereference is
                // swallowed by the empty catch, and val stays "true".
                val = machineKey.GetValue(@"CompressDMXml").ToString();

            }
            catch { }


            // The comparison is exact and case-sensitive: "true" enables compression, while "True"
            // or "1" disables it.
            return val.Equals("true");
        }

    }
}
