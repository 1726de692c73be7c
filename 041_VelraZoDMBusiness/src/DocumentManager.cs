using System;
using System.IO;
using Cypress.DVA;
using Sage.Data.CRE;
using VelraZo.CypressDVAAdapters;
using VelraZo.DMCommon;
using VelraZo.DMServiceManager;

namespace VelraZo.DMBusiness
{
    /// <summary>
    /// The entry point of a DM session: the settings (a ConfigurationMediator), the documents the
    /// viewer has open, the vault's queues and the connection to the accounting data.
    /// </summary>
    public class DocumentManager : IDisposable
    {
        private ConfigurationMediator _settings;
        private DMDocumentsCollection _documents;
        private CypressQueueCollection _queues;
        private bool _hostedInDesktop = true;

        /// <summary>
        /// Raised by Make when the accounting connection is to be established: a handler runs
        /// the worker (for example under a progress window); with no handler Make runs it itself.
        /// </summary>
        public static event EventHandler<WorkerHandlerEventArgs> ConnectionCacheUpdate;

        private DocumentManager(ConfigurationMediator settings)
        {
            _settings = settings;
        }

        /// <summary>A session on the process's settings, without an accounting connection.</summary>
        public static DocumentManager Make()
        {
            return new DocumentManager(ConfigurationMediator.Instance());
        }

        /// <summary>A session on the process's settings for the company in dataFolder.</summary>
        public static DocumentManager Make(string dataFolder, string userId, string password)
        {
            return Make(dataFolder, userId, password, ConfigurationMediator.Instance());
        }

        /// <summary>A session on the given settings for the company in dataFolder.</summary>
        public static DocumentManager Make(string dataFolder, string userId, string password, ConfigurationMediator mediator)
        {
            Sage.Diagnostics.ArgumentValidator.ValidateNonNullReference(mediator, "mediator", "DocumentManager.Make");
            WorkerHandlerEventArgs args = new WorkerHandlerEventArgs(EstablishConnection, new object[] { dataFolder, userId, password });
            EventHandler<WorkerHandlerEventArgs> handler = ConnectionCacheUpdate;
            if (handler != null)
                handler(null, args);
            else
                EstablishConnection(null, new WorkerEventArgs(args.Parameters));
            return new DocumentManager(mediator);
        }

        private static void EstablishConnection(object sender, WorkerEventArgs args)
        {
            AccountingConnectionInfo info = new CREPervasiveConnectionInfo();
            info.Database = (string)args.Parameters[0];
            info.UserId = (string)args.Parameters[1];
            CurrentConnectionInfo.SetAccountingInfo(info);
        }

        /// <summary>Releases what the process shares: the settings instance and the accounting connection.</summary>
        public static void GlobalDispose()
        {
            ConfigurationMediator.DisposeStaticInstance();
            CurrentConnectionInfo.SetAccountingInfo(null);
        }

        public ConfigurationMediator Settings
        {
            get { return _settings; }
            set { _settings = value; }
        }

        /// <summary>False when a session runs outside the desktop (e.g. launched from an accounting application).</summary>
        public bool HostedInDesktop
        {
            get { return _hostedInDesktop; }
            set { _hostedInDesktop = value; }
        }

        public DMDocumentsCollection Documents
        {
            get { return _documents; }
            set { _documents = value; }
        }

        /// <summary>The document active in the viewer, or null.</summary>
        public DMDocument ActiveDocument
        {
            get { return _documents == null ? null : _documents.GetActiveDocument(); }
        }

        public ServiceManager ServiceManager
        {
            get { return _settings.ServiceManager; }
        }

        /// <summary>The vault's queues by name, read from the vault once per session.</summary>
        public CypressQueueCollection Queues
        {
            get
            {
                if (_queues == null)
                {
                    CypressDvaAdapterQueues adapter = new CypressDvaAdapterQueues();
                    adapter.Connect(Locator.DocuVaultName, Locator.ServerName);
                    try
                    {
                        string exported = adapter.Export(DvaExportTypes.Imaging, "");
                        CypressQueueCollection queues = new CypressQueueCollection();
                        queues.FromXml(File.ReadAllText(exported));
                        File.Delete(exported);
                        _queues = queues;
                    }
                    finally
                    {
                        adapter.Disconnect();
                    }
                }
                return _queues;
            }
        }

        public void Dispose()
        {
            if (_documents != null)
            {
                _documents.Dispose();
                _documents = null;
            }
        }
    }
}
