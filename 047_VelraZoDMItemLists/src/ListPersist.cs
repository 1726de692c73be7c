using System;
using System.Xml;
using System.Xml.XPath;
using VelraZo.DMInterfaces;
using VelraZo.DMServiceManager;

namespace VelraZo.DMItemLists
{
    /// <summary>
    /// Abstract list persist class.
    /// </summary>
    public abstract class ListPersist : IXmlDocumentPersist, IDisposable
    {
        #region Properties and Member variables
        /// <summary>
        /// List base
        /// </summary>
        private ListBase _list;
        /// <summary>
        /// Service Manager
        /// </summary>
        private ServiceManager _serviceManager;
        /// <summary>
        /// When LoadFrom is called, only services and targets will be loaded.
        /// since they aren't contained in other files, the option to not load is included
        /// </summary>
        private bool _loadServiceTargets;
        #endregion

        #region Constructors
        /// <summary>
        /// Private constructor.
        /// </summary>
        private ListPersist()
        {
        }

        /// <summary>
        /// Create ListPersist object using ListBase interface and the service manager.
        /// </summary>
        /// <param name="list">ListGroup implementation</param>
        /// <param name="serviceManager">Service manager</param>
        internal ListPersist(ListBase list, ServiceManager serviceManager)
        {
            // Neither argument is checked for null. A null service manager is created on demand by
            // the ServiceManager property.
            _list = list;
            _serviceManager = serviceManager;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Serialize lists to Xml.
        /// </summary>
        /// <param name="navDoc">IXPathNavigable implementation</param>
        public abstract void SaveTo(IXPathNavigable navDoc);
        /// <summary>
        /// Load lists from Xml document.
        /// </summary>
        /// <param name="xDoc">Xml document implementation of IXPathNavigable.</param>
        public abstract void LoadFrom(IXPathNavigable xDoc);
        /// <summary>
        /// Get the fragment or subset of documents (i.e. ItemBag, ItemTypeCategory or Operators
        /// represented in the document.
        /// </summary>
        /// <param name="xDoc">XML configuration document</param>
        /// <returns>IXPathNavigable</returns>
        public abstract IXPathNavigable GetFragment(IXPathNavigable xDoc);
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            // The object has no finalizer, so suppressing finalization only skips the finalizer
            // queue.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Implements dispose pattern.
        /// </summary>
        /// <param name="disposing">Indicates what kind of dispose should take place.</param>
        /// <remarks>This object doesn't need a finalizer.</remarks>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // dispose managed resources
                if (_serviceManager != null)
                {
                    // This object disposes the ServiceManager passed to its constructor, so the
                    // caller must not keep using that instance after Dispose.
                    _serviceManager.Dispose();
                    // Clearing the field makes a second Dispose a no-op for the manager.
                    _serviceManager = null;
                }
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// ListBase interface.
        /// </summary>
        public ListBase ListBase
        {
            get
            {
                return _list;
            }
            set
            {
                _list = value;
            }
        }

        /// <summary>
        /// Service manager.
        /// </summary>
        protected ServiceManager ServiceManager
        {
            get
            {
                // A new manager is created here when none was supplied or after Dispose. The next
                // Dispose then disposes that new manager.
                if (_serviceManager == null)
                {
                    _serviceManager = new ServiceManager();
                }
                return _serviceManager;
            }
        }

        /// <summary>
        /// Load or don't load service targets when LoadFrom is called
        /// </summary>
        public bool LoadServiceTargets
        {
            get { return _loadServiceTargets; }
            set { _loadServiceTargets = value; }
        }
        #endregion
    }
}
