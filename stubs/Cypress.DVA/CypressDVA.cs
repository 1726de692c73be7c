// Stand-in for the document server's COM library Cypress.DVA (CypressDVAClass, the DocuVault
// automation server behind the Windows service "Cypress"), which cannot be had here. It does the
// server's work on this machine: a vault named in "vault@machine" (machine = 127.0.0.1, localhost
// or this host's name) keeps its resources and documents in a folder under the data root (see
// Vault.cs), so that what one program imports or stores the next one finds.
//   Import/Export  - resource XML as the adapters write it: <docuvault_settings docuvault_name=..>
//                    with lists of objects (obj_name), delete_obj_list, rename_obj_list,
//                    references (checked, not stored) and parameter_list (merged). The import
//                    log gets "Message I-" lines and "Message E-" lines for what failed.
//   Documents      - capture, index values, queries in the filter language (FilterExpression.cs),
//                    batches in queues, stamps (set and read back), document security, routing to a recipient's inbox,
//                    deletion (the document, its inbox entries and its file).
//   Licences       - NewNamedLicense/DeleteNamedLicense always refuse: there is no licence key.
// Errors are COMExceptions, as a COM server's are.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Xml;

namespace Cypress.DVA
{
    /// <summary>The automation interface.</summary>
    public interface CypressDVA
    {
        void ConnectDB(string connectString);
        void DisconnectDB();
        int PageIndexOption { get; set; }
        void Import(string xmlFileName, int importType, string logFileName);
        void Export(int exportType, string resourceName, string outputFolder);
        void NewNamedLicense(string machineNameOrIP);
        void DeleteNamedLicense(string machineNameOrIP);
        int CaptureFile(string fileName, string creator, string documentType, int retentionDays, int pageCount);
        int CaptureBatch(string fileName, string queueName, string creator);
        void GetDocumentIndexes(int docId, out object indexNames, out object indexValues);
        void SetDocumentIndexes(int docId, object indexNames, object indexValues);
        void ClearDocumentIndex(int docId, string indexName, object indexValue);
        void Query(string expression, int objectType, out object docIds);
        void GetBatchList(string queueName, out object batchIds, out object queueNames);
        void SetStamp(int docId, int stampType, int transparency, int x, int y, object stampBitmap, object stampData);
        void GetStamps(int docId, out object stampTypes, out object transparencies, out object stampBitmaps, out object stampData);
        void RouteDocToInbox(int docId, string recipientName, string inboxName, string inboxFolderName, string note);
        void GetInboxDocuments(string recipientName, string inboxName, out object docIds);
        void DeleteDocument(int docId);
        void GetDocumentInfo(int docId, out string title, out int pageCount, out string queueName);
        void SetDocumentSecurityRole(int docId, string roleName, int permissions);
        void ClearDocumentSecurityRole(int docId, string roleName);
        void GetDocumentSecurityRoles(int docId, out object roleNames, out object permissions);
        void SetDocumentSecurityUser(int docId, string domainName, string accountName, int permissions);
        void ClearDocumentSecurityUser(int docId, string domainName, string accountName);
        void GetDocumentSecurityUsers(int docId, out object domainNames, out object accountNames, out object permissions);
    }

    public class CypressDVAClass : CypressDVA
    {
        private const int ErrFail = unchecked((int)0x80004005);
        private const int ErrNotConnected = unchecked((int)0x80040200);
        private const int ErrNotFound = unchecked((int)0x80040202);
        private const int ErrLicence = unchecked((int)0x80040203);
        private const int ErrTooManyHits = unchecked((int)0xE100290F);

        /// <summary>Object query type: documents.</summary>
        public const int ObjectDocument = 0;
        /// <summary>Object query type: batches.</summary>
        public const int ObjectBatch = 1;

        private Vault _vault;
        private int _pageIndexOption;

        #region Connection
        public virtual void ConnectDB(string connectString)
        {
            int at = connectString == null ? -1 : connectString.IndexOf('@');
            if (at <= 0 || at == connectString.Length - 1)
                throw new COMException("Invalid connect string '" + connectString + "': expected vault@machine.", ErrFail);
            string vaultName = connectString.Substring(0, at).Trim();
            string machine = connectString.Substring(at + 1).Trim();
            if (!IsThisMachine(machine))
                throw new COMException("Cannot reach the document vault server '" + machine + "': only this machine serves a vault.", ErrFail);
            if (vaultName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                throw new COMException("Invalid vault name '" + vaultName + "'.", ErrFail);
            _vault = new Vault(vaultName);
        }

        public virtual void DisconnectDB()
        {
            _vault = null;
        }

        public virtual int PageIndexOption
        {
            get { return _pageIndexOption; }
            set { Connected(); _pageIndexOption = value; }
        }

        private static bool IsThisMachine(string machine)
        {
            if (machine == "127.0.0.1" || string.Equals(machine, "localhost", StringComparison.OrdinalIgnoreCase)
                || string.Equals(machine, Environment.MachineName, StringComparison.OrdinalIgnoreCase))
                return true;
            try
            {
                string host = Dns.GetHostName();
                return string.Equals(machine, host, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(machine, Dns.GetHostEntry(host).HostName, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private Vault Connected()
        {
            if (_vault == null)
                throw new COMException("Not connected to a document vault.", ErrNotConnected);
            return _vault;
        }
        #endregion

        #region Licences
        /// <summary>Named licences need the vault's licence key, which does not exist here: always refused.</summary>
        public virtual void NewNamedLicense(string machineNameOrIP)
        {
            Connected();
            throw new COMException("Named licence for '" + machineNameOrIP + "' refused: no licence key is installed.", ErrLicence);
        }

        public virtual void DeleteNamedLicense(string machineNameOrIP)
        {
            Connected();
            throw new COMException("Named licence for '" + machineNameOrIP + "' refused: no licence key is installed.", ErrLicence);
        }
        #endregion

        #region Resources
        public virtual void Import(string xmlFileName, int importType, string logFileName)
        {
            Vault vault = Connected();
            XmlDocument input = new XmlDocument();
            input.XmlResolver = null;
            try
            {
                input.Load(Vault.LocalPath(xmlFileName));
            }
            catch (Exception ex)
            {
                throw new COMException("Cannot read import file '" + xmlFileName + "': " + ex.Message, ErrFail);
            }
            DvaImportTypes type = (DvaImportTypes)importType;
            List<string> log = new List<string>();
            XmlElement root = input.DocumentElement;
            if (root.Name != "docuvault_settings" || !string.Equals(root.GetAttribute("docuvault_name"), vault.Name, StringComparison.OrdinalIgnoreCase))
            {
                Log(log, 'E', "the file is not for vault '{0}' (docuvault_settings docuvault_name=\"{1}\"); nothing imported", vault.Name, root.GetAttribute("docuvault_name"));
            }
            else if (type < DvaImportTypes.Replace || type > DvaImportTypes.dvaResources)
            {
                Log(log, 'E', "unknown import method {0}; nothing imported", importType);
            }
            else
            {
                using (vault.Lock())
                {
                    XmlDocument store = vault.LoadResources();
                    foreach (XmlElement child in Elements(root))
                        ImportElement(store, child, type, log);
                    vault.Save(store);
                }
            }
            string logFile = Vault.LocalPath(logFileName);
            string logDir = Path.GetDirectoryName(logFile);
            if (!string.IsNullOrEmpty(logDir)) Directory.CreateDirectory(logDir);
            File.WriteAllLines(logFile, log.ToArray());
        }

        private void ImportElement(XmlDocument store, XmlElement element, DvaImportTypes type, List<string> log)
        {
            switch (element.Name)
            {
                case "delete_obj_list":
                    foreach (XmlElement item in Elements(element))
                        Delete(store, item.Name, item.GetAttribute("obj_name"), log);
                    return;
                case "rename_obj_list":
                    foreach (XmlElement item in Elements(element))
                        Rename(store, item.Name, item.GetAttribute("obj_name"), item.GetAttribute("new_name"), log);
                    return;
                case "references":
                    foreach (XmlElement item in Elements(element))
                        if (Find(store, item.Name, item.GetAttribute("obj_name")) == null)
                            Log(log, 'E', "referenced {0} '{1}' does not exist", item.Name, item.GetAttribute("obj_name"));
                    return;
                case "parameter_list":
                    if (type == DvaImportTypes.IndexDefinitions || type == DvaImportTypes.Delete || type == DvaImportTypes.Rename)
                    {
                        Log(log, 'W', "parameter_list skipped by import method {0}", type);
                        return;
                    }
                    XmlElement parameters = (XmlElement)store.DocumentElement.SelectSingleNode("parameter_list")
                        ?? (XmlElement)store.DocumentElement.AppendChild(store.CreateElement("parameter_list"));
                    Merge(parameters, element, type == DvaImportTypes.Leave);
                    Log(log, 'I', "parameters imported");
                    return;
            }
            if (element.HasAttribute("obj_name"))
            {
                ImportObject(store, null, element, type, log);
                return;
            }
            foreach (XmlElement item in Elements(element))
            {
                if (item.HasAttribute("obj_name"))
                    ImportObject(store, element.Name, item, type, log);
                else
                    Log(log, 'E', "{0} in {1} has no obj_name; skipped", item.Name, element.Name);
            }
        }

        private void ImportObject(XmlDocument store, string listName, XmlElement item, DvaImportTypes type, List<string> log)
        {
            string name = item.GetAttribute("obj_name");
            if (type == DvaImportTypes.Delete)
            {
                Delete(store, item.Name, name, log);
                return;
            }
            if (type == DvaImportTypes.Rename)
            {
                Rename(store, item.Name, name, item.GetAttribute("new_name"), log);
                return;
            }
            if (type == DvaImportTypes.IndexDefinitions && item.Name != "index")
            {
                Log(log, 'W', "{0} '{1}' is not an index definition; skipped", item.Name, name);
                return;
            }
            XmlElement existing = Find(store, item.Name, name);
            XmlNode copy = store.ImportNode(item, true);
            if (existing != null)
            {
                if (type == DvaImportTypes.Leave)
                {
                    Log(log, 'I', "{0} '{1}' exists; left as it is", item.Name, name);
                    return;
                }
                existing.ParentNode.ReplaceChild(copy, existing);
                Log(log, 'I', "{0} '{1}' replaced", item.Name, name);
                return;
            }
            XmlNode parent = store.DocumentElement;
            if (listName != null)
            {
                parent = store.DocumentElement.SelectSingleNode(listName) ?? parent.AppendChild(store.CreateElement(listName));
            }
            parent.AppendChild(copy);
            Log(log, 'I', "{0} '{1}' added", item.Name, name);
        }

        private static void Delete(XmlDocument store, string kind, string name, List<string> log)
        {
            XmlElement existing = Find(store, kind, name);
            if (existing == null)
            {
                Log(log, 'E', "cannot delete {0} '{1}': it does not exist", kind, name);
                return;
            }
            existing.ParentNode.RemoveChild(existing);
            Log(log, 'I', "{0} '{1}' deleted", kind, name);
        }

        private static void Rename(XmlDocument store, string kind, string name, string newName, List<string> log)
        {
            XmlElement existing = Find(store, kind, name);
            if (existing == null || string.IsNullOrEmpty(newName))
            {
                Log(log, 'E', "cannot rename {0} '{1}' to '{2}': it does not exist or the new name is empty", kind, name, newName);
                return;
            }
            XmlElement other = Find(store, kind, newName);
            if (other != null && other != existing)
            {
                Log(log, 'E', "cannot rename {0} '{1}': '{2}' exists already", kind, name, newName);
                return;
            }
            existing.SetAttribute("obj_name", newName);
            Log(log, 'I', "{0} '{1}' renamed to '{2}'", kind, name, newName);
        }

        /// <summary>Copies the attributes and child elements of source into target, element by element name.</summary>
        private static void Merge(XmlElement target, XmlElement source, bool leaveExisting)
        {
            foreach (XmlAttribute attr in source.Attributes)
                if (!leaveExisting || !target.HasAttribute(attr.Name))
                    target.SetAttribute(attr.Name, attr.Value);
            foreach (XmlElement child in Elements(source))
            {
                XmlElement match = null;
                foreach (XmlElement candidate in Elements(target))
                {
                    if (candidate.Name == child.Name && candidate.GetAttribute("obj_name") == child.GetAttribute("obj_name"))
                    {
                        match = candidate;
                        break;
                    }
                }
                if (match == null)
                    target.AppendChild(target.OwnerDocument.ImportNode(child, true));
                else
                    Merge(match, child, leaveExisting);
            }
        }

        private static XmlElement Find(XmlDocument store, string kind, string name)
        {
            foreach (XmlElement candidate in Objects(store, kind))
                if (string.Equals(candidate.GetAttribute("obj_name"), name, StringComparison.OrdinalIgnoreCase))
                    return candidate;
            return null;
        }

        /// <summary>The stored objects of one kind: children of the root or of a list under it.</summary>
        private static IEnumerable<XmlElement> Objects(XmlDocument store, string kind)
        {
            foreach (XmlElement top in Elements(store.DocumentElement))
            {
                if (top.Name == "parameter_list") continue;
                if (top.HasAttribute("obj_name"))
                {
                    if (top.Name == kind) yield return top;
                    continue;
                }
                foreach (XmlElement item in Elements(top))
                    if (item.Name == kind) yield return item;
            }
        }

        private static IEnumerable<XmlElement> Elements(XmlNode parent)
        {
            List<XmlElement> list = new List<XmlElement>();
            foreach (XmlNode node in parent.ChildNodes)
                if (node is XmlElement) list.Add((XmlElement)node);
            return list;
        }

        private static void Log(List<string> log, char severity, string format, params object[] args)
        {
            log.Add(string.Format(CultureInfo.InvariantCulture, "Message {0}-{1:D4}: {2}", severity, log.Count + 1,
                string.Format(CultureInfo.InvariantCulture, format, args)));
        }

        public virtual void Export(int exportType, string resourceName, string outputFolder)
        {
            Vault vault = Connected();
            string fileName;
            string[] kinds;
            switch ((DvaExportTypes)exportType)
            {
                case DvaExportTypes.Banner: fileName = "DocuVault_banners.xml"; kinds = new[] { "banner" }; break;
                case DvaExportTypes.Bundle: fileName = "DocuVault_bundles.xml"; kinds = new[] { "bundle" }; break;
                case DvaExportTypes.Device: fileName = "DocuVault_devices.xml"; kinds = new[] { "device" }; break;
                case DvaExportTypes.DVParam: fileName = "DocuVault_dv_params.xml"; kinds = new string[0]; break;
                case DvaExportTypes.Format: fileName = "DocuVault_formats.xml"; kinds = new[] { "format" }; break;
                case DvaExportTypes.Imaging: fileName = "DocuVault_imaging.xml"; kinds = new[] { "queue" }; break;
                case DvaExportTypes.Index: fileName = "DocuVault_indexes.xml"; kinds = new[] { "index" }; break;
                case DvaExportTypes.RdmGroup: fileName = "DocuVault_rdm_groups.xml"; kinds = new[] { "rdm_group" }; break;
                case DvaExportTypes.Recipient: fileName = "DocuVault_address_book.xml"; kinds = new[] { "recipient" }; break;
                case DvaExportTypes.Region: fileName = "DocuVault_regions.xml"; kinds = new[] { "region" }; break;
                case DvaExportTypes.Role: fileName = "DocuVault_roles.xml"; kinds = new[] { "role" }; break;
                case DvaExportTypes.Stock: fileName = "DocuVault_stocks.xml"; kinds = new[] { "stock" }; break;
                case DvaExportTypes.StockSub: fileName = "DocuVault_stock_subs.xml"; kinds = new[] { "stock_sub" }; break;
                case DvaExportTypes.dvaRetrievalListsAndFormats: fileName = "DocuVault_formats.xml"; kinds = new[] { "format", "retrieval_list" }; break;
                default: throw new COMException("Unknown export type " + exportType + ".", ErrFail);
            }
            XmlDocument store;
            using (vault.Lock())
                store = vault.LoadResources();
            XmlDocument output = new XmlDocument();
            XmlElement root = output.CreateElement("docuvault_settings");
            root.SetAttribute("docuvault_name", vault.Name);
            output.AppendChild(root);
            foreach (XmlElement top in Elements(store.DocumentElement))
            {
                if (top.Name == "parameter_list")
                {
                    if ((DvaExportTypes)exportType == DvaExportTypes.DVParam)
                        root.AppendChild(output.ImportNode(top, true));
                    continue;
                }
                if (top.HasAttribute("obj_name"))
                {
                    if (Wanted(top, kinds, resourceName)) root.AppendChild(output.ImportNode(top, true));
                    continue;
                }
                XmlElement list = null;
                foreach (XmlElement item in Elements(top))
                {
                    if (!Wanted(item, kinds, resourceName)) continue;
                    if (list == null) list = (XmlElement)root.AppendChild(output.CreateElement(top.Name));
                    list.AppendChild(output.ImportNode(item, true));
                }
            }
            string folder = Vault.LocalPath(outputFolder ?? "");
            if (folder.Length > 0) Directory.CreateDirectory(folder);
            output.Save(Path.Combine(folder, fileName));
        }

        private static bool Wanted(XmlElement item, string[] kinds, string resourceName)
        {
            return Array.IndexOf(kinds, item.Name) >= 0
                && (string.IsNullOrEmpty(resourceName) || string.Equals(item.GetAttribute("obj_name"), resourceName, StringComparison.OrdinalIgnoreCase));
        }
        #endregion

        #region Documents
        public virtual int CaptureFile(string fileName, string creator, string documentType, int retentionDays, int pageCount)
        {
            return Capture(fileName, creator, "document", null, documentType, retentionDays, pageCount);
        }

        /// <summary>What a scan station's release does: the file becomes a batch in the queue.</summary>
        public virtual int CaptureBatch(string fileName, string queueName, string creator)
        {
            Vault vault = Connected();
            XmlDocument store;
            using (vault.Lock())
                store = vault.LoadResources();
            if (Find(store, "queue", queueName) == null)
                throw new COMException("Queue '" + queueName + "' does not exist.", ErrNotFound);
            return Capture(fileName, creator, "batch", queueName, null, 0, 1);
        }

        private int Capture(string fileName, string creator, string kind, string queueName, string documentType, int retentionDays, int pageCount)
        {
            Vault vault = Connected();
            string source = Vault.LocalPath(fileName ?? "");
            if (!File.Exists(source))
                throw new COMException("Cannot capture '" + fileName + "': the file does not exist.", ErrNotFound);
            using (vault.Lock())
            {
                XmlDocument docs = vault.LoadDocuments();
                int id = int.Parse(docs.DocumentElement.GetAttribute("next_id"), CultureInfo.InvariantCulture);
                docs.DocumentElement.SetAttribute("next_id", (id + 1).ToString(CultureInfo.InvariantCulture));
                string stored = id.ToString(CultureInfo.InvariantCulture) + Path.GetExtension(source);
                File.Copy(source, Path.Combine(vault.FilesFolder, stored), true);
                XmlElement doc = docs.CreateElement("document");
                doc.SetAttribute("id", id.ToString(CultureInfo.InvariantCulture));
                doc.SetAttribute("kind", kind);
                doc.SetAttribute("title", Path.GetFileName(source));
                doc.SetAttribute("file", stored);
                doc.SetAttribute("creator", creator ?? "");
                doc.SetAttribute("created", XmlConvert.ToString(DateTime.Now, "yyyy-MM-ddTHH:mm:ss"));
                doc.SetAttribute("pages", pageCount.ToString(CultureInfo.InvariantCulture));
                doc.SetAttribute("retention_days", retentionDays.ToString(CultureInfo.InvariantCulture));
                if (!string.IsNullOrEmpty(documentType)) doc.SetAttribute("document_type", documentType);
                if (queueName != null) doc.SetAttribute("queue", queueName);
                docs.DocumentElement.AppendChild(doc);
                vault.Save(docs);
                return id;
            }
        }

        public virtual void GetDocumentIndexes(int docId, out object indexNames, out object indexValues)
        {
            Vault vault = Connected();
            XmlDocument docs;
            using (vault.Lock())
                docs = vault.LoadDocuments();
            List<object> names = new List<object>();
            List<object> values = new List<object>();
            foreach (XmlElement index in Document(docs, docId).SelectNodes("index"))
            {
                names.Add(index.GetAttribute("name"));
                values.Add(ReadValue(index));
            }
            indexNames = names.ToArray();
            indexValues = values.ToArray();
        }

        public virtual void SetDocumentIndexes(int docId, object indexNames, object indexValues)
        {
            Array names = (Array)indexNames;
            Array values = (Array)indexValues;
            if (names.Length != values.Length)
                throw new COMException("Index names and values differ in number.", ErrFail);
            ChangeDocument(docId, doc =>
            {
                for (int i = 0; i < names.Length; i++)
                {
                    object value = values.GetValue(i);
                    string name = Convert.ToString(names.GetValue(i), CultureInfo.InvariantCulture);
                    if (value == null || string.IsNullOrEmpty(name)) continue;
                    if (FindValue(doc, name, value) != null) continue;
                    XmlElement index = doc.OwnerDocument.CreateElement("index");
                    index.SetAttribute("name", name);
                    bool number = value is double || value is float || value is int || value is long || value is short || value is decimal;
                    index.SetAttribute("type", number ? "double" : "string");
                    index.InnerText = number ? Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture)
                        : Convert.ToString(value, CultureInfo.InvariantCulture);
                    doc.AppendChild(index);
                }
            });
        }

        public virtual void ClearDocumentIndex(int docId, string indexName, object indexValue)
        {
            ChangeDocument(docId, doc =>
            {
                XmlElement index = FindValue(doc, indexName, indexValue);
                if (index == null)
                    throw new COMException("Document " + docId + " has no value '" + indexValue + "' for index '" + indexName + "'.", ErrNotFound);
                doc.RemoveChild(index);
            });
        }

        private static XmlElement FindValue(XmlElement doc, string indexName, object value)
        {
            foreach (XmlElement index in doc.SelectNodes("index"))
            {
                if (!string.Equals(index.GetAttribute("name"), indexName, StringComparison.OrdinalIgnoreCase)) continue;
                object stored = ReadValue(index);
                if (stored is double && value != null && !(value is string)
                    ? (double)stored == Convert.ToDouble(value, CultureInfo.InvariantCulture)
                    : string.Equals(Convert.ToString(stored, CultureInfo.InvariantCulture), Convert.ToString(value, CultureInfo.InvariantCulture), StringComparison.Ordinal))
                    return index;
            }
            return null;
        }

        private static object ReadValue(XmlElement index)
        {
            if (index.GetAttribute("type") == "double")
                return double.Parse(index.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture);
            return index.InnerText;
        }

        /// <summary>
        /// The ids of the documents (objectType 0) or batches (1) that satisfy the expression; more
        /// than the vault's max_document_hits (parameter_list/view/web; -1 = no limit) is an error.
        /// </summary>
        public virtual void Query(string expression, int objectType, out object docIds)
        {
            Vault vault = Connected();
            FilterExpression filter = FilterExpression.Parse(expression);
            XmlDocument docs, store;
            using (vault.Lock())
            {
                docs = vault.LoadDocuments();
                store = vault.LoadResources();
            }
            XmlElement web = (XmlElement)store.SelectSingleNode("/docuvault_settings/parameter_list/view/web");
            int maxHits = web == null || !web.HasAttribute("max_document_hits") ? 1000
                : int.Parse(web.GetAttribute("max_document_hits"), CultureInfo.InvariantCulture);
            string kind = objectType == ObjectBatch ? "batch" : "document";
            List<int> ids = new List<int>();
            foreach (XmlElement doc in docs.DocumentElement.SelectNodes("document"))
            {
                if (doc.GetAttribute("kind") != kind) continue;
                if (filter.Matches(name => ValuesOf(doc, name)))
                    ids.Add(int.Parse(doc.GetAttribute("id"), CultureInfo.InvariantCulture));
            }
            if (maxHits >= 0 && ids.Count > maxHits)
                throw new COMException("The query found " + ids.Count + " hits, more than the maximum of " + maxHits + ".", ErrTooManyHits);
            docIds = ids.ToArray();
        }

        private static IList<object> ValuesOf(XmlElement doc, string name)
        {
            List<object> values = new List<object>();
            if (string.Equals(name, "Document Logical Page Count", StringComparison.OrdinalIgnoreCase))
                values.Add(double.Parse(doc.GetAttribute("pages"), CultureInfo.InvariantCulture));
            else if (string.Equals(name, "Document Creation Time", StringComparison.OrdinalIgnoreCase))
                values.Add(XmlConvert.ToDateTime(doc.GetAttribute("created"), XmlDateTimeSerializationMode.Unspecified));
            foreach (XmlElement index in doc.SelectNodes("index"))
                if (string.Equals(index.GetAttribute("name"), name, StringComparison.OrdinalIgnoreCase))
                    values.Add(ReadValue(index));
            return values;
        }

        /// <summary>The batches in one queue, or in all queues for an empty name, with their queues.</summary>
        public virtual void GetBatchList(string queueName, out object batchIds, out object queueNames)
        {
            Vault vault = Connected();
            XmlDocument docs;
            using (vault.Lock())
                docs = vault.LoadDocuments();
            List<object> ids = new List<object>();
            List<object> queues = new List<object>();
            foreach (XmlElement doc in docs.DocumentElement.SelectNodes("document[@kind='batch']"))
            {
                string queue = doc.GetAttribute("queue");
                if (!string.IsNullOrEmpty(queueName) && !string.Equals(queue, queueName, StringComparison.OrdinalIgnoreCase)) continue;
                ids.Add(int.Parse(doc.GetAttribute("id"), CultureInfo.InvariantCulture));
                queues.Add(queue);
            }
            batchIds = ids.ToArray();
            queueNames = queues.ToArray();
        }

        public virtual void SetStamp(int docId, int stampType, int transparency, int x, int y, object stampBitmap, object stampData)
        {
            ChangeDocument(docId, doc =>
            {
                string type = stampType.ToString(CultureInfo.InvariantCulture);
                XmlElement stamp = (XmlElement)doc.SelectSingleNode("stamp[@type='" + type + "']")
                    ?? (XmlElement)doc.AppendChild(doc.OwnerDocument.CreateElement("stamp"));
                stamp.SetAttribute("type", type);
                stamp.SetAttribute("transparency", transparency.ToString(CultureInfo.InvariantCulture));
                stamp.SetAttribute("x", x.ToString(CultureInfo.InvariantCulture));
                stamp.SetAttribute("y", y.ToString(CultureInfo.InvariantCulture));
                byte[] bitmap = stampBitmap as byte[];
                stamp.InnerText = bitmap == null ? "" : Convert.ToBase64String(bitmap);
                stamp.RemoveAttribute("data");
                stamp.RemoveAttribute("text");
                if (stampData is byte[])
                    stamp.SetAttribute("data", Convert.ToBase64String((byte[])stampData));
                else if (stampData != null)
                    stamp.SetAttribute("text", Convert.ToString(stampData, CultureInfo.InvariantCulture));
            });
        }

        /// <summary>The stamps a document holds: their types, transparencies, bitmaps and data (bytes or text, as set).</summary>
        public virtual void GetStamps(int docId, out object stampTypes, out object transparencies, out object stampBitmaps, out object stampData)
        {
            Vault vault = Connected();
            XmlDocument docs;
            using (vault.Lock())
                docs = vault.LoadDocuments();
            List<object> types = new List<object>(), transparent = new List<object>(), bitmaps = new List<object>(), data = new List<object>();
            foreach (XmlElement stamp in Document(docs, docId).SelectNodes("stamp"))
            {
                types.Add(int.Parse(stamp.GetAttribute("type"), CultureInfo.InvariantCulture));
                transparent.Add(int.Parse(stamp.GetAttribute("transparency"), CultureInfo.InvariantCulture));
                bitmaps.Add(Convert.FromBase64String(stamp.InnerText));
                data.Add(stamp.HasAttribute("text") ? stamp.GetAttribute("text") : stamp.HasAttribute("data") ? Convert.FromBase64String(stamp.GetAttribute("data")) : null);
            }
            stampTypes = types.ToArray();
            transparencies = transparent.ToArray();
            stampBitmaps = bitmaps.ToArray();
            stampData = data.ToArray();
        }

        /// <summary>
        /// Routes a document to an inbox of a recipient in the address book; the recipient must list
        /// that inbox (inbox obj_name) in its address book entry.
        /// </summary>
        public virtual void RouteDocToInbox(int docId, string recipientName, string inboxName, string inboxFolderName, string note)
        {
            Vault vault = Connected();
            XmlDocument store;
            using (vault.Lock())
                store = vault.LoadResources();
            XmlElement recipient = Find(store, "recipient", recipientName);
            if (recipient == null)
                throw new COMException("Recipient '" + recipientName + "' is not in the address book.", ErrNotFound);
            bool hasInbox = false;
            foreach (XmlElement inbox in recipient.SelectNodes(".//inbox"))
                hasInbox |= string.Equals(inbox.GetAttribute("obj_name"), inboxName, StringComparison.OrdinalIgnoreCase);
            if (!hasInbox)
                throw new COMException("Recipient '" + recipientName + "' has no inbox '" + inboxName + "'.", ErrNotFound);
            ChangeDocument(docId, doc =>
            {
                XmlElement route = doc.OwnerDocument.CreateElement("inbox");
                route.SetAttribute("recipient", recipient.GetAttribute("obj_name"));
                route.SetAttribute("name", inboxName);
                route.SetAttribute("folder", inboxFolderName ?? "");
                route.SetAttribute("note", note ?? "");
                route.SetAttribute("routed", XmlConvert.ToString(DateTime.Now, "yyyy-MM-ddTHH:mm:ss"));
                doc.AppendChild(route);
            });
        }

        public virtual void GetInboxDocuments(string recipientName, string inboxName, out object docIds)
        {
            Vault vault = Connected();
            XmlDocument docs;
            using (vault.Lock())
                docs = vault.LoadDocuments();
            List<object> ids = new List<object>();
            foreach (XmlElement doc in docs.DocumentElement.SelectNodes("document"))
            {
                foreach (XmlElement route in doc.SelectNodes("inbox"))
                {
                    if (string.Equals(route.GetAttribute("recipient"), recipientName, StringComparison.OrdinalIgnoreCase)
                        && string.Equals(route.GetAttribute("name"), inboxName, StringComparison.OrdinalIgnoreCase))
                    {
                        ids.Add(int.Parse(doc.GetAttribute("id"), CultureInfo.InvariantCulture));
                        break;
                    }
                }
            }
            docIds = ids.ToArray();
        }

        /// <summary>Deletes a document or batch from the vault: its entry (inbox routes included) and its captured file.</summary>
        public virtual void DeleteDocument(int docId)
        {
            Vault vault = Connected();
            using (vault.Lock())
            {
                XmlDocument docs = vault.LoadDocuments();
                XmlElement doc = Document(docs, docId);
                docs.DocumentElement.RemoveChild(doc);
                vault.Save(docs);
                string file = Path.Combine(vault.FilesFolder, doc.GetAttribute("file"));
                if (doc.GetAttribute("file").Length > 0 && File.Exists(file))
                    File.Delete(file);
            }
        }

        /// <summary>
        /// What a viewer shows of a document or batch besides its indexes: its title (the captured
        /// file's name), page count and queue ("" for a document).
        /// </summary>
        public virtual void GetDocumentInfo(int docId, out string title, out int pageCount, out string queueName)
        {
            Vault vault = Connected();
            XmlDocument docs;
            using (vault.Lock())
                docs = vault.LoadDocuments();
            XmlElement doc = Document(docs, docId);
            title = doc.GetAttribute("title");
            pageCount = int.Parse(doc.GetAttribute("pages"), CultureInfo.InvariantCulture);
            queueName = doc.GetAttribute("queue");
        }

        private static XmlElement Document(XmlDocument docs, int docId)
        {
            XmlElement doc = (XmlElement)docs.DocumentElement.SelectSingleNode("document[@id='" + docId.ToString(CultureInfo.InvariantCulture) + "']");
            if (doc == null)
                throw new COMException("Document " + docId + " does not exist.", ErrNotFound);
            return doc;
        }

        private void ChangeDocument(int docId, Action<XmlElement> change)
        {
            Vault vault = Connected();
            using (vault.Lock())
            {
                XmlDocument docs = vault.LoadDocuments();
                change(Document(docs, docId));
                vault.Save(docs);
            }
        }
        #endregion

        #region Document security
        public virtual void SetDocumentSecurityRole(int docId, string roleName, int permissions)
        {
            Vault vault = Connected();
            XmlDocument store;
            using (vault.Lock())
                store = vault.LoadResources();
            if (Find(store, "role", roleName) == null)
                throw new COMException("Role '" + roleName + "' does not exist.", ErrNotFound);
            SetSecurityEntry(docId, "role", "obj_name", roleName, null, null, permissions);
        }

        public virtual void ClearDocumentSecurityRole(int docId, string roleName)
        {
            SetSecurityEntry(docId, "role", "obj_name", roleName, null, null, null);
        }

        public virtual void GetDocumentSecurityRoles(int docId, out object roleNames, out object permissions)
        {
            List<object> names = new List<object>();
            List<object> perms = new List<object>();
            foreach (XmlElement role in SecurityEntries(docId, "role"))
            {
                names.Add(role.GetAttribute("obj_name"));
                perms.Add(int.Parse(role.GetAttribute("permission"), CultureInfo.InvariantCulture));
            }
            roleNames = names.ToArray();
            permissions = perms.ToArray();
        }

        public virtual void SetDocumentSecurityUser(int docId, string domainName, string accountName, int permissions)
        {
            SetSecurityEntry(docId, "user", "account_name", accountName, "domain_name", domainName ?? "", permissions);
        }

        public virtual void ClearDocumentSecurityUser(int docId, string domainName, string accountName)
        {
            SetSecurityEntry(docId, "user", "account_name", accountName, "domain_name", domainName ?? "", null);
        }

        public virtual void GetDocumentSecurityUsers(int docId, out object domainNames, out object accountNames, out object permissions)
        {
            List<object> domains = new List<object>();
            List<object> accounts = new List<object>();
            List<object> perms = new List<object>();
            foreach (XmlElement user in SecurityEntries(docId, "user"))
            {
                domains.Add(user.GetAttribute("domain_name"));
                accounts.Add(user.GetAttribute("account_name"));
                perms.Add(int.Parse(user.GetAttribute("permission"), CultureInfo.InvariantCulture));
            }
            domainNames = domains.ToArray();
            accountNames = accounts.ToArray();
            permissions = perms.ToArray();
        }

        private List<XmlElement> SecurityEntries(int docId, string kind)
        {
            Vault vault = Connected();
            XmlDocument docs;
            using (vault.Lock())
                docs = vault.LoadDocuments();
            List<XmlElement> entries = new List<XmlElement>();
            foreach (XmlElement entry in Document(docs, docId).SelectNodes("security/" + kind))
                entries.Add(entry);
            return entries;
        }

        /// <summary>Sets (permissions given) or removes (null) one role or user entry of a document's security.</summary>
        private void SetSecurityEntry(int docId, string kind, string keyAttr, string key, string key2Attr, string key2, int? permissions)
        {
            ChangeDocument(docId, doc =>
            {
                XmlElement security = (XmlElement)doc.SelectSingleNode("security")
                    ?? (XmlElement)doc.AppendChild(doc.OwnerDocument.CreateElement("security"));
                XmlElement entry = null;
                foreach (XmlElement candidate in security.SelectNodes(kind))
                {
                    if (string.Equals(candidate.GetAttribute(keyAttr), key, StringComparison.OrdinalIgnoreCase)
                        && (key2Attr == null || string.Equals(candidate.GetAttribute(key2Attr), key2, StringComparison.OrdinalIgnoreCase)))
                        entry = candidate;
                }
                if (permissions == null)
                {
                    if (entry == null)
                        throw new COMException("Document " + docId + " has no security " + kind + " '" + key + "'.", ErrNotFound);
                    security.RemoveChild(entry);
                    return;
                }
                if (entry == null)
                {
                    entry = (XmlElement)security.AppendChild(doc.OwnerDocument.CreateElement(kind));
                    if (key2Attr != null) entry.SetAttribute(key2Attr, key2);
                    entry.SetAttribute(keyAttr, key);
                }
                entry.SetAttribute("permission", permissions.Value.ToString(CultureInfo.InvariantCulture));
            });
        }
        #endregion
    }
}
