using System;
using System.Xml;
using VelraZo.CypressDVAAdapters;
using VelraZo.DMData;
using VelraZo.DMInterfaces;
using VelraZo.DMItemLists;
using VelraZo.DMItems;
using VelraZo.DMServiceManager;

namespace VelraZo.DMBusiness
{
    /// <summary>
    /// The program's settings (DocumentManagement.xml on the DM server): the lists of 047 and the
    /// settings objects of 048, loaded and saved through their persisters. The client instance
    /// reaches the file through the DM services (043 RemoteSettingsXmlPersist); the settings are
    /// loaded on the first read of a list, or by Load.
    /// </summary>
    public class ConfigurationMediator
    {
        private static ConfigurationMediator s_instance;
        private static readonly object s_lock = new object();

        private readonly IXmlFileSpec _spec = new XmlFileSpec("Settings", "DocumentManagement.xml");
        private readonly IXmlFilePersist _persist;
        private ServiceManager _serviceManager;
        private XmlDocument _doc;
        private DateTime _lastWrite;
        private string _savedXml;
        private IXmlDocumentPersist[] _persists;

        private OperatorList _operators;
        private IndexList _indexes;
        private DocumentGroupList _docGroups;
        private DocumentTypeList _docTypes;
        private OperatorGroupList _operatorGroups;
        private SecurityPersist _security;
        private EmailSettingsPersist _email;
        private ConfigurationSettings _settings;

        protected ConfigurationMediator(IXmlFilePersist persist, ServiceManager serviceManager)
        {
            _persist = persist;
            _serviceManager = serviceManager;
        }

        /// <summary>The process's client settings, made once (ClearStaticInstance drops it).</summary>
        public static ConfigurationMediator Instance()
        {
            lock (s_lock)
            {
                if (s_instance == null)
                    s_instance = new ConfigurationMediator(new RemoteSettingsXmlPersist(), null);
                return s_instance;
            }
        }

        /// <summary>Releases the process instance's services and drops it.</summary>
        internal static void DisposeStaticInstance()
        {
            lock (s_lock)
            {
                if (s_instance != null && s_instance._serviceManager != null)
                    s_instance._serviceManager.Dispose();
                s_instance = null;
            }
        }

        public static void ClearStaticInstance()
        {
            lock (s_lock)
            {
                s_instance = null;
            }
        }

        /// <summary>The DM services the lists ask while loading; made on first use.</summary>
        public ServiceManager ServiceManager
        {
            get
            {
                if (_serviceManager == null)
                    _serviceManager = new ServiceManager();
                return _serviceManager;
            }
        }

        public OperatorList OperatorList { get { EnsureLoaded(); return _operators; } }
        public IndexList IndexList { get { EnsureLoaded(); return _indexes; } }
        public DocumentGroupList DocumentGroupList { get { EnsureLoaded(); return _docGroups; } }
        public DocumentTypeList DocumentTypeList { get { EnsureLoaded(); return _docTypes; } }
        public OperatorGroupList OperatorGroupList { get { EnsureLoaded(); return _operatorGroups; } }
        public SecurableObjects Security { get { EnsureLoaded(); return _security.Security; } }
        public EmailSettings EmailSettings { get { EnsureLoaded(); return _email.EmailSettings; } }
        public ConfigurationSettings ConfigurationSettings { get { EnsureLoaded(); return _settings; } }

        private void EnsureLoaded()
        {
            if (_doc == null)
                Load();
        }

        /// <summary>Reads the settings file and builds every list anew from it.</summary>
        public void Load()
        {
            IXmlFileInfo info = _persist.GetXmlFileInfo(_spec);
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(info.Xml);

            ServiceManager sm = ServiceManager;
            _settings = new ConfigurationSettings();
            _settings.LoadFrom(doc); // document types load by the setup mode
            _operators = new OperatorList(sm);
            _indexes = new IndexList(sm, _operators);
            _docGroups = new DocumentGroupList(sm);
            _docTypes = new DocumentTypeList(sm, _indexes, _settings.SetupMode, _docGroups);
            _operatorGroups = new OperatorGroupList(sm, _operators);
            _security = new SecurityPersist(_operators, sm);
            _email = new EmailSettingsPersist();
            _persists = new IXmlDocumentPersist[] { _indexes.CreateListPersist(), _docGroups.CreateListPersist(), _docTypes.CreateListPersist(),
                _operators.CreateListPersist(), _operatorGroups.CreateListPersist(), _security, _email, _settings };
            for (int i = 0; i < _persists.Length - 1; i++) // the settings (last) are loaded above
                _persists[i].LoadFrom(doc);

            _doc = doc;
            _lastWrite = info.LastWriteTime;
            _savedXml = ToXml();
        }

        /// <summary>True when the lists differ from what was last loaded or saved.</summary>
        public bool IsDirty()
        {
            return _doc != null && ToXml() != _savedXml;
        }

        /// <summary>
        /// Writes the lists into the settings file; a file changed by someone else since it was
        /// read is not overwritten (DMConcurrencyException).
        /// </summary>
        public void Save()
        {
            EnsureLoaded();
            string xml = ToXml();
            BeforeSave(_persist);
            _persist.Save(_spec, _lastWrite, xml);
            // The server stamps the file after writing it: keep its final state and time.
            IXmlFileInfo info = _persist.GetXmlFileInfo(_spec);
            _doc.LoadXml(info.Xml);
            _lastWrite = info.LastWriteTime;
            _savedXml = ToXml();
        }

        /// <summary>The client asks the server to configure the DV unless the settings are meant for setup mode.</summary>
        protected virtual void BeforeSave(IXmlFilePersist persist)
        {
            ((RemoteSettingsXmlPersist)persist).PersistToDocuVault = !_settings.IntendedSetupMode;
        }

        private string ToXml()
        {
            XmlDocument copy = (XmlDocument)_doc.CloneNode(true);
            foreach (IXmlDocumentPersist persist in _persists)
                persist.SaveTo(copy);
            return copy.OuterXml;
        }

        /// <summary>
        /// True if the current operator holds the permission in the security union (entries keyed
        /// by the operators' Sage user ids, roles already merged in).
        /// </summary>
        public bool DoesCurrentUserHavePermission(SecurityItemCollection securityUnion, DmSecurityPermissionTypes permission)
        {
            DMOperator current = OperatorList.CurrentUser;
            if (current == null || securityUnion == null || !securityUnion.Contains(current.SageUserId))
                return false;
            PermissionItem item = securityUnion[current.SageUserId].Permissions[permission];
            return item != null && item.HasPermission;
        }

        /// <summary>The roles defined in the document vault dvName on dvServer.</summary>
        public CypressRoleCollection GetRolesInDV(string dvName, string dvServer)
        {
            CypressDvaAdapterRoles roles = new CypressDvaAdapterRoles();
            roles.Connect(dvName, dvServer);
            try
            {
                return roles.GetRolesFromDV();
            }
            finally
            {
                roles.Disconnect();
            }
        }
    }
}
