using VelraZo.DMCommon;
using VelraZo.DMData;
using VelraZo.DMInterfaces;
using VelraZo.DMServiceManager;

namespace VelraZo.DMBusiness
{
    /// <summary>
    /// The settings as the DM server and its tools read them: DocumentManagement.xml in the
    /// server's settings folder, read and written locally (043 CypressSettingsXmlPersist), with no
    /// message board. A save reconfigures the document vault only when OverridePersistToDv is set.
    /// </summary>
    public class ConfigurationMediatorLight : ConfigurationMediator
    {
        private bool _overridePersistToDv;

        private ConfigurationMediatorLight(IConfigureDVMediator mediator)
            : base(CreatePersist(mediator), new ServiceManager(false))
        {
        }

        private static CypressSettingsXmlPersist CreatePersist(IConfigureDVMediator mediator)
        {
            CypressSettingsXmlPersist persist = new CypressSettingsXmlPersist();
            persist.DocuVaultName = Locator.DocuVaultName;
            persist.PersistDmSettingsXml = "true";
            persist.ConfigDVMediator = mediator;
            return persist;
        }

        /// <summary>New settings read from the server's file; the vault is configured through the 043 client.</summary>
        public static ConfigurationMediatorLight Instance()
        {
            return new ConfigurationMediatorLight(null);
        }

        /// <summary>New settings read from the server's file; the vault is configured through mediator.</summary>
        public static ConfigurationMediatorLight Instance(IConfigureDVMediator mediator)
        {
            return new ConfigurationMediatorLight(mediator);
        }

        /// <summary>When true, Save also sends the settings to the document vault.</summary>
        public bool OverridePersistToDv
        {
            get { return _overridePersistToDv; }
            set { _overridePersistToDv = value; }
        }

        protected override void BeforeSave(IXmlFilePersist persist)
        {
            ((CypressSettingsXmlPersist)persist).PersistToDocuvault = _overridePersistToDv ? "true" : "false";
        }
    }
}
