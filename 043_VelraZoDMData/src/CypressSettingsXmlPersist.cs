using System;
using System.Globalization;
using System.IO;

using VelraZo.DMCommon;
using VelraZo.DMInterfaces;
using VelraZo.DMData.Resources;
using VelraZo.DMData.Client;

namespace VelraZo.DMData
{
    /// <summary>
    /// Extend the LocalXmlPersist base class so that it can update the 
    /// DocuVault instance if necessary
    /// </summary>
    public class CypressSettingsXmlPersist : DMData.LocalXmlPersist
    {
        /// <summary>
        /// The flags are compared to the exact string "true", so any other value, including null,
        /// means off.
        /// </summary>
        private string _docuvaultName;
        private string _persistToDocuvault;
        private string _persistDmSettingsXml;
        private IConfigureDVMediator _configDVMediator = null;

        public string DocuVaultName
        {
            get
            {
                return _docuvaultName;
            }
            set
            {
                _docuvaultName = value;
            }
        }

        public string PersistToDocuvault
        {
            get
            {
                return _persistToDocuvault;
            }
            set
            {
                _persistToDocuvault = value;
            }
        }

        public string PersistDmSettingsXml
        {
            get
            {
                return _persistDmSettingsXml;
            }
            set
            {
                _persistDmSettingsXml = value;
            }
        }

        // This allows us to inject a mock configDVMediator for testing
        // otherwise we use a real one
        public IConfigureDVMediator ConfigDVMediator
        {
            get
            {
                return _configDVMediator;
            }
            set
            {
                _configDVMediator = value;
            }
        }


        /// <summary>
        /// Save it the regular way but also tell
        /// the DocuVault instance about the settings
        /// Note - before re-configuring DocuVault, we
        /// back up the DocumentManagement.xml file.
        /// </summary>
        /// <param name="filespec"></param>
        /// <param name="xml"></param>
        /// <returns></returns>
        public override DateTime Save(IXmlFileSpec filespec, string xml)
        {
            // before writing the new DocumentManagement.xml file
            // we need to save a backup copy of it incase writing
            // to disk works but updating DocuVault fails.
            // Copy DocumentManagement.xml to the temp folder
            string tempDir = Path.GetTempPath();
            string movedFileSpec;
            // This works around temp paths that may or may not end with a backslash; an empty path
            // would throw here.
            if (tempDir[tempDir.Length - 1] == @"\"[0])
            {
                movedFileSpec = tempDir + "DocumentManagement.xml";
            }
            else
            {
                movedFileSpec = tempDir + @"\" + "DocumentManagement.xml";
            }    
            // The backup and rollback always target the server settings DocumentManagement.xml,
            // whatever file the filespec names.
            string originalFileSpec = ServerLocator.ServerSettingsFolderPath + @"\DocumentManagement.xml";

            // only backup the file if it exists
            // if it doesn't exist, no harm no foul
            // because it shouldn't exist if an exception is thrown
            if (File.Exists(originalFileSpec))
            {
                // The backup keeps the file's pre-save contents, so a later failure can restore
                // it.
                File.Copy(originalFileSpec, movedFileSpec, true);
                // and turn off the readonly and hidden attributes
                File.SetAttributes(movedFileSpec, File.GetAttributes(movedFileSpec) & ~(FileAttributes.ReadOnly | FileAttributes.Hidden));
            }


            DateTime returnvalue;

            try
            {
                // The base save writes the file first; the steps after it edit that new file in
                // place.
                returnvalue = base.Save(filespec, xml);         

                if (this._persistToDocuvault == "true")
                {
                    SendSettingsToCypressDVA();
                    // The DocuVaultConfigured mark is written only after the push succeeds.
                    WriteDocuVaultConfigured(originalFileSpec);
                }

                if (this._persistDmSettingsXml == "true")
                {
                    RemoveDeletedNodes(originalFileSpec);
                    // The timestamp records the save time returned by the base save; writing the
                    // attribute then changes the file's actual write time again.
                    WriteTimestamp(originalFileSpec, returnvalue);
                }
            }
            catch (Exception)
            {
                // On any failure the new file is deleted and the backup is restored. If no backup
                // existed, the settings file is simply left absent.
                if(File.Exists(originalFileSpec))
                {
                    File.Delete(originalFileSpec);
                }
                if (File.Exists(movedFileSpec))
                {
                    //Copy over to original file
                    File.Copy(movedFileSpec, originalFileSpec, true);
                }
                
                // The original exception is thrown again after the rollback.
                throw;
            }
            finally
            {
                // once we're done writing the new file
                // or have rolled back to the old file
                // delete the backup file
                if (File.Exists(movedFileSpec))
                {
                    // The temp backup is always removed, whether the save succeeded or was rolled
                    // back.
                    File.Delete(movedFileSpec);
                }
            }
 
            return returnvalue;
        }


        /// <summary>
        /// Helper function to update our custom attribute
        /// to indicate that the DocumentManagement.xml
        /// file has been sent to a DocuVault instance
        /// </summary>
        /// <param name="settingsFileAndPath"></param>
        private static void WriteDocuVaultConfigured(string settingsFileAndPath)
        {
            XmlNodeValueReaderWriter xnvrw = new XmlNodeValueReaderWriter();
            xnvrw.WriteSingleNode(settingsFileAndPath, "//Settings/@DocuVaultConfigured", "true");
        }

        /// <summary>
        /// Delete any nodes that have been marked for deletion
        /// </summary>
        /// <param name="settingsFileAndPath"></param>
        private static void RemoveDeletedNodes(string settingsFileAndPath)
        {
            XmlNodeValueReaderWriter xnvrw = new XmlNodeValueReaderWriter();
            // Any element with Delete='true' is removed from the whole document.
            xnvrw.DeleteNodes(settingsFileAndPath, "//*[@Delete='true']");
        }

        /// <summary>
        /// Helper function to write the LastSettingsSaveTime attribute
        /// </summary>
        private static void WriteTimestamp(string settingsFileAndPath, DateTime timestamp)
        {
            // write the last settings save date/time
            // to be used to detect whether settings transfers should be forced
            XmlNodeValueReaderWriter xnvrw = new XmlNodeValueReaderWriter();
            xnvrw.WriteSingleNode(settingsFileAndPath, "//Settings/@LastSettingsSaveTime", Convert.ToString(timestamp.Ticks, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Helper function to actually send settings to the DocuVault instance
        /// by invoking our conifgdv web service method.
        /// </summary>
        private void SendSettingsToCypressDVA()
        {
            if (null ==  _configDVMediator)
            {
                // A real client is created lazily only if no mediator was injected.
                _configDVMediator = new ConfigureDVMediatorClient();
            }
            
            // The local machine name is passed as the server running DocuVault.
            _configDVMediator.ConfigureDV(this._docuvaultName, Environment.MachineName, ServerLocator.ServerSettingsFolderPath + @"\DocumentManagement.xml");
        }

    } // end of class


 		
} // end of namespace
