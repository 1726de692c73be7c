// Stand-in for the document server's COM library Cypress.DVA: where one vault keeps its state so
// that one program's changes are seen by the next. Folder <data root>/Cypress/<vault name>/ with
//   resources.xml  - the imported resources (roles, address book, queues, indexes, stocks,
//                    formats, retrieval lists, parameters) in the import format, per list;
//   documents.xml  - documents and batches: index values, queue, inbox routes, stamps, security;
//   files/         - the captured files.
// The data root is the environment variable DM_DATA_ROOT, else ".dmdata" in the user's home.
using System;
using System.IO;
using System.Threading;
using System.Xml;

namespace Cypress.DVA
{
    internal sealed class Vault
    {
        private readonly string _folder;

        public Vault(string vaultName)
        {
            Name = vaultName;
            _folder = Path.Combine(Path.Combine(DataRoot, "Cypress"), vaultName);
            Directory.CreateDirectory(FilesFolder);
        }

        public string Name { get; private set; }

        public string FilesFolder
        {
            get { return Path.Combine(_folder, "files"); }
        }

        public static string DataRoot
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("DM_DATA_ROOT");
                if (string.IsNullOrEmpty(root))
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".dmdata");
                return root;
            }
        }

        /// <summary>Paths come from Windows code; on other systems a backslash is a separator.</summary>
        public static string LocalPath(string path)
        {
            return Path.DirectorySeparatorChar == '\\' ? path : path.Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>Holds the vault for one change; other processes wait (up to 30 s).</summary>
        public IDisposable Lock()
        {
            string lockFile = Path.Combine(_folder, ".lock");
            for (int tries = 0; ; tries++)
            {
                try
                {
                    return new FileStream(lockFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                }
                catch (IOException)
                {
                    if (tries > 300) throw;
                    Thread.Sleep(100);
                }
            }
        }

        public XmlDocument LoadResources()
        {
            return Load("resources.xml", "<docuvault_settings docuvault_name=\"" + System.Security.SecurityElement.Escape(Name) + "\">"
                + "<parameter_list><view><web max_document_hits=\"1000\" /></view></parameter_list>"
                + "<role_list>"
                + "<role obj_name=\"Super Role\"><role_type>super_role</role_type><members /></role>"
                + "<role obj_name=\"Export Role\"><members /></role>"
                + "<role obj_name=\"Import Role\"><members /></role>"
                + "<role obj_name=\"ODBC Access Role\"><members /></role>"
                + "</role_list></docuvault_settings>");
        }

        public XmlDocument LoadDocuments()
        {
            return Load("documents.xml", "<documents next_id=\"1\" />");
        }

        public void Save(XmlDocument doc)
        {
            string file = Path.Combine(_folder, doc.DocumentElement.Name == "documents" ? "documents.xml" : "resources.xml");
            string temp = file + ".new";
            doc.Save(temp);
            if (File.Exists(file)) File.Delete(file);
            File.Move(temp, file);
        }

        private XmlDocument Load(string fileName, string initialXml)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            string file = Path.Combine(_folder, fileName);
            if (File.Exists(file))
                doc.Load(file);
            else
                doc.LoadXml(initialXml);
            return doc;
        }
    }
}
