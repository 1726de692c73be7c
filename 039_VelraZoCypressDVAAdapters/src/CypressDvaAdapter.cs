using System;
using System.Text;
using Cypress.DVA;
using System.IO;
using Sage.Diagnostics;
using VelraZo.DMCommon;
using System.Collections.ObjectModel;
using System.Xml;
using System.Globalization;
using Sage.Xml;

namespace VelraZo.CypressDVAAdapters
{    
    /// <summary>
    /// The base class for all the cypress DVA adapter classes - the ones that wrap the Cypress DVA class with
    /// worker methods for different types of tasks (documents, resources, etc).
    /// </summary>
    public class CypressDvaAdapterBase
    {
        #region Public properties
        /// <summary>
        /// The adapter starts with its own CypressDVAClass instance, and a caller may swap it for a
        /// shared one.
        /// </summary>
        public CypressDVAClass Dva
        {
            get { return _dva; }
            set { _dva = value; }
        }

        /// <summary>
        /// Cypress DVA doesn't get it's DV name - needs to be in here.
        /// </summary>
        public string DVName
        {
            get { return _dvName; }
            set { _dvName = value; }
        }

        public string MachineName
        {
            get { return _machineName; }
            set { _machineName = value; }
        }
        #endregion Public properties
        #region Public Methods
        /// <summary>
        /// This method routes a document to the inbox.
        /// </summary>
        /// <param name="dDocId"></param>
        /// <param name="recipName"></param>
        /// <remarks>This only works if the recipient must have the inbox specified as a global inbox in the address book.</remarks>
        public virtual void RouteDocToInbox(int DDocId, string recipName, string inboxName, string inboxFolderName, string note)
        {
            Dva.RouteDocToInbox(DDocId, recipName, inboxName, inboxFolderName, note);
        }
        
        /// <summary>
        /// Connects to a cypress DVA instance.  Calling this will cause Connected to be true.
        /// </summary>
        /// <param name="dbName"></param>
        /// <param name="dvMachine"></param>
        /// <exception cref="System.Exception">
        /// On a connection failure, a DVA specific exception.
        /// </exception>
        public virtual void Connect(string dbName, string dvMachine)
        {
            try
            {
                // The connect string is "database@machine", for example "Vault@Server1".
                Dva.ConnectDB(String.Format(CultureInfo.InvariantCulture, "{0}@{1}", dbName, dvMachine));
                // Turn on the page indexing option right after a connection is granted (but not if this fails).
                Dva.PageIndexOption = (int)_indexingMode;
            }
            catch (System.Exception)
            {
                _connected = false;
                throw;
            }
            finally
            {
                // These are stored in the finally block, so the names are kept even when the
                // connection fails.
                _dvName = dbName;
                _machineName = dvMachine;
            }
            // Set only after a successful connect, because the catch path rethrows before reaching
            // this line.
            _connected = true;
        }
        /// <summary>
        /// Indicates the type of indexing being done.  This defaults to TextOnly.
        /// </summary>
        public PageIndexingMode PageIndexingMode
        {
            get { return _indexingMode; }
            set { _indexingMode = value; }
        }
        /// <summary>
        /// Wrapper to Connect() for compatibility reasons.
        /// </summary>
        /// <param name="dvName"></param>
        /// <param name="dvMachineName"></param>
        public virtual void DVConnect(string dvName, string dvMachineName)
        {
            this.Connect(dvName, dvMachineName);
        }
        /// <summary>
        /// Disconnect from the DV.
        /// </summary>
        /// <remarks>Subsequent calls have no effect if we're not connected.</remarks>
        public virtual void Disconnect()
        {
            // Returns without doing anything when not connected, so calling it again is harmless.
            if (Dva != null && _connected)
            {
                Dva.DisconnectDB();
                _connected = false;
            }
        }
        #endregion Public Methods

        #region Private Fields
        private CypressDVAClass _dva = new CypressDVAClass();        
        private string _dvName;
        private string _machineName;        
        private bool _connected;
        private PageIndexingMode _indexingMode;
        #endregion Private Fields        
    }

    /// <summary>
    /// This acts as a base class for wrapping the Resource stuff - recipients, indexes, and roles as well as basic operations.
    /// </summary>
    public class CypressDvaAdapterResources : CypressDvaAdapterBase
    {
        #region Protected Constants
        protected const string ResourceActionAdd = "Add";
        protected const string ResourceActionUpdate = "Update";        
        protected const string ResourceActionRemove = "Remove";        
        protected const string ResourceActionRename = "Rename";
        
         
        
        protected const string ResourceNameRecipient = "Recipients";
        protected const string ResourceNameRole = "Roles";
        protected const string ResourceNameIndex = "Indexes";
        protected const string ResourceNameQueue = "Queues";        
        #endregion Protected Constants        

        #region Public Methods
        /// <summary>
        /// This is the DocuVault import method.  Since the DocuVault import kills you in the event of a name property issue,
        /// we remove the xml file after the fact.
        /// </summary>
        /// <param name="xmlFileName"></param>
        /// <param name="importType"></param>
        public virtual void Import(string xmlFileName, DvaImportTypes importType, string logFileName)
        {
            ArgumentValidator.ValidateNonEmptyString(xmlFileName, "xmlFileName", "CypressDvaAdapterResources.Import");
            ArgumentValidator.ValidateNonEmptyString(logFileName, "logFileName", "CypressDvaAdapterResources.Import");
            // We will delete the source file be default.
            InternalImport(xmlFileName, importType, logFileName, true);
        }
        /// <summary>
        /// Unlike Import(), this method takes a flag of whether or not to  delete the import file passed in.  It passes this to
        /// InternalImport().  <see cref="Import(string,DvaImportTypes,string)"/>
        /// </summary>
        /// <param name="xmlFileName"></param>
        /// <param name="importType"></param>
        /// <param name="logFileName"></param>
        /// <param name="deleteImportFileWhenDone"></param>
        public virtual void Import(string xmlFileName, DvaImportTypes importType, string logFileName, bool deleteImportFileWhenDone)
        {
            ArgumentValidator.ValidateNonEmptyString(xmlFileName, "xmlFileName", "CypressDvaAdapterResources.Import");
            ArgumentValidator.ValidateNonEmptyString(logFileName, "logFileName", "CypressDvaAdapterResources.Import");
            InternalImport(xmlFileName, importType, logFileName, deleteImportFileWhenDone);
        }
       
        /// <summary>
        /// This is the DocuVault export method.
        /// </summary>
        /// <param name="exportType"></param>
        public virtual string Export(DvaExportTypes exportType, string resourceName)
        {
            // Dva.Export writes into this folder, and the returned path is built from the same
            // folder plus a fixed file name for the type.
            string outPath = GetExportPath();
            Dva.Export((int)exportType, resourceName, outPath);
            string outFileName = GetFileNameForExportType(exportType);
            // An unmapped export type gives an empty file name, so the result ends in a bare
            // backslash.
            return String.Format(CultureInfo.InvariantCulture, "{0}{1}", outPath, outFileName);
        }       

        /// <summary>
        /// Sets the # of document hits for the dv.  Setting this to -1 means they are unlimited.
        /// </summary>
        /// <param name="newMax"></param>
        public static void ChangeMaxDVHits(int newMax, CypressDvaAdapterResources adapter)
        {
            // GetTempFileName creates a real empty .tmp file, and only its base name is reused for
            // the .xml and .log names.
            string tempGeneratedFile = Path.GetTempFileName();
            string justFileName = Path.GetFileNameWithoutExtension(tempGeneratedFile);
            // GetTempPath already ends in a separator, so no backslash is added between the folder
            // and the name.
            string xmlImportFileName = String.Format(CultureInfo.InvariantCulture, "{0}{1}.xml", Path.GetTempPath(), justFileName);
            string xmlLogFileName = String.Format(CultureInfo.InvariantCulture, "{0}{1}.log", Path.GetTempPath(), justFileName);

            // The XML is written before the try, so a failure while writing it is not caught or
            // logged here.
            CreateMaxHitsXml(xmlImportFileName, newMax);

            try
            {
                // Import deletes the XML source file whether it succeeds or fails.
                adapter.Import(xmlImportFileName, DvaImportTypes.Replace, xmlLogFileName);
            }
            catch (Exception ex)
            {
                // Import failures are logged and swallowed, so the caller is never told the change
                // failed.
                EventLogger.LogException(ex);
            }
            finally
            {
                // Works around a bug that on a permissions import, it doesn't clean up the temp file.
                if (File.Exists(tempGeneratedFile))
                    File.Delete(tempGeneratedFile);

                // The log is removed even after a failed import; when it holds error messages it
                // is first kept as an old_ copy.
                DeleteAssociatedLogFile(xmlLogFileName);
            }            
        }
        /// <summary>
        /// The Cypress DVA delete of resouces is so braindead, we need to check for errors on our own.
        /// </summary>
        /// <param name="tempLogFile"></param>
        private static void DeleteAssociatedLogFile(string logFileAndPath)
        {
            // The log is the only place import errors show up, so it is scanned for "Message E-"
            // before it is removed.
            if (File.Exists(logFileAndPath))
            {
                string logFileData = File.ReadAllText(logFileAndPath);
                if (logFileData.Contains("Message E-"))
                {
                    // Kept under old_<name>.log and replaced on each run, so only the most recent
                    // failure for each log name stays.
                    string newLogFileName = String.Format("{0}\\old_{1}.log", Path.GetTempPath(), Path.GetFileNameWithoutExtension(logFileAndPath));
                    if (File.Exists(newLogFileName))
                        File.Delete(newLogFileName);
                    File.Move(logFileAndPath, newLogFileName);
                }
                // After File.Move the original path no longer exists, so this delete only removes
                // the file on the no-error path.
                File.Delete(logFileAndPath);
            }
        }
        /// <summary>
        /// Adds named license for licenses with the fully qualified machine name of the machine,
        /// or the IP address in string notation ("XXX.XXX.XXX.XXX").
        /// </summary>
        /// <param name="fullyQualifiedMachineNameOrIP">The machine name or IP address.</param>
        public void AddNamedLicense(string fullyQualifiedMachineNameOrIP)
        {
            Dva.NewNamedLicense(fullyQualifiedMachineNameOrIP);
        }

        /// <summary>
        /// Removes the named license for licenses with the fully qualified machine name of the machine,
        /// or the IP address in string notation ("XXX.XXX.XXX.XXX").
        /// </summary>
        /// <param name="fullyQualifiedMachineNameOrIP">The machine name or IP address.</param> 
        public void RemoveNamedLicense(string fullyQualifiedMachineNameOrIP)
        {
            Dva.DeleteNamedLicense(fullyQualifiedMachineNameOrIP);
        }

        /// <summary>
        /// This imports an XML file full of additional stock records into a docuvault.  One district had this issue.
        /// </summary>        
        public void AddAdditionalStocksToDv()
        {
            // The stocks XML is a file that lives alongside the server settings and is left in
            // place after import.
            string xmlpath = ServerLocator.ServerSettingsDefaultFolderPath + "\\DMStocks.xml";
            string logName = Path.GetFileNameWithoutExtension(xmlpath) + ".log";
            string logpath = String.Format(CultureInfo.InvariantCulture, "{0}{1}", Path.GetTempPath(), logName);

            // Leave type and deleteImportFileWhenDone false keep the shared DMStocks.xml file for
            // later runs.
            Import(xmlpath, DvaImportTypes.Leave, logpath, false);
        }
        #endregion Public Methods

        #region Protected Methods
        /// <summary>
        /// Calls the CypressDvaAdapter.Import() method after a delete/replace on the associated
        /// resource.  And does a bunch of attendant cleanup.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="xmlFileName"></param>
        /// <param name="resourceName"></param>
        /// <param name="replace"></param>
        protected void ImportXml(XmlDocument doc, string xmlFileName, DvaImportTypes importType)
        {
            ArgumentValidator.ValidateNonNullReference(doc, "doc", "CypressDvaAdapterResources.ImportXml");
            ArgumentValidator.ValidateNonEmptyString(xmlFileName, "xmlFileName", "CypressDvaAdapterResources.ImportXml");
            // Any existing file at this path is removed first, so the saved document always
            // replaces it.
            if (File.Exists(xmlFileName))
                File.Delete(xmlFileName);
            doc.Save(xmlFileName);            

            // We want to remove the generated temp file, but we should keep
            // the log around so we can read it if needed.
            string tempGeneratedFile = Path.GetTempFileName();
            string xmlImportLog = GetXmlImportLogFileName(xmlFileName);
            // The log has the same base name as the XML and goes in the temp folder, for example
            // RecipientsToAdd.log.
            string logWithPath = String.Format(CultureInfo.InvariantCulture,
                "{0}{1}", Path.GetTempPath(), xmlImportLog);
        
            try
            {
                // Import deletes the source XML after this call.
                Import(xmlFileName, importType, logWithPath);
            }
            catch (Exception ex)
            {
                // Errors are logged and rethrown, so callers such as AddRecipientsToDV learn
                // when the import fails.
                EventLogger.LogException(ex);
                throw;
            }
            finally
            {
                // Works around a bug that on a permissions import, it doesn't clean up the temp file.
                if (File.Exists(tempGeneratedFile))
                    File.Delete(tempGeneratedFile);

                DeleteAssociatedLogFile(logWithPath);
            }            
        }
        
        protected static string GetFullPathToXmlFileName(string resourceName, string actionName)
        {
            // For example, ("Recipients", "Add") gives <export folder>RecipientsToAdd.xml.
            return String.Format(CultureInfo.InvariantCulture, "{0}{1}To{2}.xml",
                    GetExportPath(), resourceName, actionName);                
        }

        protected static string GetXmlImportLogFileName(string xmlImportFileNameAndPath)
        {
            return String.Format(CultureInfo.InvariantCulture, "{0}.log", Path.GetFileNameWithoutExtension(xmlImportFileNameAndPath));
        }

        protected static string GetFullPathToXmlFileName(string fileName)
        {
            return String.Format(CultureInfo.InvariantCulture, "{0}{1}", GetExportPath(), fileName);
        }

        /// <summary>
        /// The recipient rename XML file path is passed in by the callers and includes what
        /// is needed to gen a cypress dva rename xml.
        /// </summary>
        /// <param name="oldAndNewNames"></param>
        /// <param name="xmlFileNameToImport"></param>
        protected void RenameResourcesInDV(Collection<StringPair> objNamesToRename, string objectType, string xmlFileNameToImport)
        {
            ArgumentValidator.ValidateNonNullReference(objNamesToRename, "objNamesToRename", "CypressDvaAdapterResources.RenameIndexesSchemaInDV");
            ArgumentValidator.ValidateNonEmptyList(objNamesToRename, "objNamesToRename", "CypressDvaAdapterResources.RenameIndexesSchemaInDV");

            // First, generate the XML file.
            XmlDocument doc = new XmlDocument();
            XmlDocumentBuilder builder = new XmlDocumentBuilder(doc);
            XmlNode dvRoot = CypressImportXmlHelper.CreateDVRoot(builder, DVName) as XmlNode;
            XmlNode renameObjList = builder.CreateElement(dvRoot, "rename_obj_list");
            XmlNode renameObjRecipient;
            // Each pair becomes one element with obj_name taken from StringOne (old name) and
            // new_name taken from StringTwo (new name).
            foreach (StringPair pair in objNamesToRename)
            {
                renameObjRecipient = builder.CreateElement(renameObjList, objectType);
                builder.AddAttribute(renameObjRecipient, "obj_name", pair.StringOne);
                builder.AddAttribute(renameObjRecipient, "new_name", pair.StringTwo);
            }

            // Then, since we are going to be doing a rename, just do the import, like we do in AddRecipients or AddIndexes or AddRoles.
            ImportXml(doc, xmlFileNameToImport, DvaImportTypes.Rename);
        }

        /// <summary>
        /// This removes resources from the DV - which can be indexes, recipients, or roles.
        /// </summary>
        /// <param name="resourceName"></param>
        protected void RemoveResourcesFromDV(string xmlElementName, string resourceType, DMNameObjectBaseCollection resourceNamesToRemove)
        {
            ArgumentValidator.ValidateNonEmptyString(xmlElementName, "xmlElementName", "CypressDvaAdapterResources.RemoveResourcesFromDV");
            ArgumentValidator.ValidateNonEmptyString(resourceType, "resourceType", "CypressDvaAdapterResources.RemoveResourcesFromDV");
            ArgumentValidator.ValidateNonNullReference(resourceNamesToRemove, "resourceNamesToRemove", "CypressDvaAdapterResources.RemoveResourcesFromDV");

            // First, generate the XML file.
            XmlDocument doc = new XmlDocument();
            XmlDocumentBuilder builder = new XmlDocumentBuilder(doc);
            XmlNode dvRoot = CypressImportXmlHelper.CreateDVRoot(builder, DVName) as XmlNode;
            XmlNode deleteObjList = builder.CreateElement(dvRoot, "delete_obj_list");
            XmlNode deleteObjRecipient;
            // Only the keys of the collection are used as the names to delete.
            foreach (string name in resourceNamesToRemove.Keys)
            {
                deleteObjRecipient = builder.CreateElement(deleteObjList, xmlElementName);
                builder.AddAttribute(deleteObjRecipient, "obj_name", name);
            }            

            // Then, do the import using the Delete import method.
            {
            string outFilePath = GetFullPathToXmlFileName(resourceType, ResourceActionRemove);
            ImportXml(doc, outFilePath, DvaImportTypes.Delete);
            }
        }

        /// <summary>
        /// This removes a single resource from the docuvault, using the name of the
        /// element pluralized (used in the XML) and resource type for export export path.
        /// </summary>
        /// <param name="xmlElementName"></param>
        /// <param name="resourceType"></param>
        /// <param name="resourceName"></param>
        protected void RemoveResourceFromDV(string xmlElementName, string resourceType, string resourceName)
        {
            ArgumentValidator.ValidateNonEmptyString(xmlElementName, "xmlElementName", "CypressDvaResources.RemoveResourceFromDV");
            ArgumentValidator.ValidateNonEmptyString(resourceType, "resourceType", "CypressDvaResources.RemoveResourceFromDV");
            ArgumentValidator.ValidateNonEmptyString(resourceName, "resourceName", "CypressDvaResources.RemoveResourceFromDV");

            DMNameObjectBaseCollection oneItem = new DMNameObjectBaseCollection();
            oneItem.Add(resourceName, resourceName);
            RemoveResourcesFromDV(xmlElementName, resourceType, oneItem);
        }        
        #endregion Protected Methods

        #region Private Methods
        /// <summary>
        /// This creates a simple XML file to invoke the max hits here.
        /// </summary>
        /// <param name="xmlFileNameAndPath"></param>
        /// <param name="newMax"></param>
        private static void CreateMaxHitsXml(string xmlFileNameAndPath, int newMax)
        {
            // The output is ASCII, and the vault name is always the literal "DocuVault", whatever
            // DVName is set to.
            XmlTextWriter writer = new XmlTextWriter(xmlFileNameAndPath, System.Text.Encoding.ASCII);
            writer.WriteStartElement("docuvault_settings");
            writer.WriteAttributeString("docuvault_name", "DocuVault");
            writer.WriteStartElement("parameter_list");
            writer.WriteStartElement("view");
            writer.WriteStartElement("web");
            writer.WriteAttributeString("max_document_hits", newMax.ToString(CultureInfo.InvariantCulture));            
            writer.WriteEndElement(); // web
            writer.WriteEndElement(); // view
            writer.WriteEndElement(); // parameter_list
            writer.WriteEndElement(); // docuvault_settings
            writer.Close();
        }
        /// <summary>
        /// This gets the filename used for exports of the given type.
        /// </summary>
        /// <param name="exportType"></param>
        /// <returns></returns>
        private static string GetFileNameForExportType(DvaExportTypes exportType)
        {
            switch (exportType)
            {
                case DvaExportTypes.Banner:
                    return "DocuVault_banners.xml";
                case DvaExportTypes.Bundle:
                    return "DocuVault_bundles.xml";
                case DvaExportTypes.Device:
                    return "DocuVault_devices.xml";
                case DvaExportTypes.DVParam:
                    return "DocuVault_dv_params.xml";
                case DvaExportTypes.Format:
                    return "DocuVault_formats.xml";
                case DvaExportTypes.Imaging:
                    return "DocuVault_imaging.xml";
                case DvaExportTypes.Index:
                    return "DocuVault_indexes.xml";
                case DvaExportTypes.RdmGroup:
                    return "DocuVault_rdm_groups.xml";
                case DvaExportTypes.Recipient:
                    return "DocuVault_address_book.xml"; // interesting.. this one is different.
                case DvaExportTypes.Region:
                    return "DocuVault_regions.xml";
                case DvaExportTypes.Role:
                    return "DocuVault_roles.xml";
                case DvaExportTypes.Stock:
                    return "DocuVault_stocks.xml";
                case DvaExportTypes.StockSub:
                    return "DocuVault_stock_subs.xml";
                default:
                    return "";
            }
        }
        /// <summary>
        /// This gets the path to export to.
        /// </summary>
        /// <returns></returns>
        private static string GetExportPath()
        {
            // The spooler executable is local, and can't get a server path.
            if (ServerLocator.IsValid)
                return ServerLocator.ServerTempFolderPath;
            else
                return ClientLocator.ClientTempFolderPath;
        }
        /// <summary>
        /// This calls the basic Import method and deletes the source file if requested.
        /// </summary>
        /// <param name="xmlFileName"></param>
        /// <param name="importType"></param>
        /// <param name="logFileName"></param>
        /// <param name="deleteSourceFile"></param>
        private void InternalImport(string xmlFileName, DvaImportTypes importType, string logFileName, bool deleteSourceFile)
        {
            try
            {
                // The finally block removes the source file even when Import throws, and the
                // exception still reaches the caller.
                Dva.Import(xmlFileName, (int)importType, logFileName);
            }
            finally
            {
                // Handle the file cleanup in the successful/failed cases.
                if (deleteSourceFile && File.Exists(xmlFileName))
                    File.Delete(xmlFileName);
            }
        }

        #endregion Private Methods
    }
}
