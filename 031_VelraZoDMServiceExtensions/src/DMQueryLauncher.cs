using System;
using System.Runtime.InteropServices;
using System.Xml.XPath;
using System.Windows.Forms;
using VelraZo.DMCommon;
using VelraZo.DMBusiness;
using VelraZo.DMQuery;
using Sage.Data.CRE;
using Sage.Data.CRE.Transactional;
using Sage.Activation;
using VelraZo.DMPresentation;
using Sage.DocumentManagement.Services;
using System.Globalization;


namespace VelraZo.DMServiceExtensions
{
    /// <summary>
    /// COM query launcher that opens a Document Management query for a data file record.
    /// </summary>
    [ComVisible(true)]
    [Guid("F10F7854-54B3-42b8-B633-A8DA7AB8569A")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("EVNONOR.DM.Services.DMQueryLauncher")]
    public class DMQueryLauncher : DMQueryLauncherBase, IQueryLauncher
    {
        #region Data members
        private string _dataFolder;
        private short _xioFileNum;
        private short _xioRecordNum;
        private string _userId;
        private string _passwd;
        private bool _allowQuery;
        private bool _allowQuerySet;
        private bool _isInitialized;
        private string _abbrv = string.Empty;
        private string _providerFile = string.Empty;
        #endregion Data members

        #region Construction/Destruction
		public DMQueryLauncher()
		{
        }
        #endregion Construction/Destruction

        #region Methods
        /// <summary>
        /// Implements IQueryLauncher::Initialize.
        /// </summary>
		public void Initialize(string dataFolder, short fileNum, short recordNum,
            string uid, string pwd)
		{
            // The base is re-initialized only when the data folder changes. File and record
            // numbers are always taken, and the cached abbreviation, provider file and
            // AllowQuery result are reset on every call.
            if (!_isInitialized || dataFolder != _dataFolder)
            {
                Initialize(dataFolder, uid, pwd, 0);
                _dataFolder = dataFolder;
                _userId = uid;
                _passwd = pwd;
                _isInitialized = true;
            }
            _xioFileNum = fileNum;
            _xioRecordNum = recordNum;
            _abbrv = string.Empty;
            _providerFile = string.Empty;
            _allowQuery = false;
            _allowQuerySet = false;
        }

        /// <summary>
        /// Implements IQueryLauncher::Uninitialize.
        /// </summary>
        public void Uninitialize()
        {
            BaseUninitialize();
        }

        /// <summary>
        /// Implements IQueryLauncher::AllowQuery.
        /// </summary>
        public bool AllowQuery()
        {
            // The check runs only once per Initialize. An early return on a missing abbreviation or
            // provider file leaves the answer false until the next Initialize.
            if (!_allowQuerySet)
            {
                _allowQuerySet = true;
                try
                {
                    if (string.IsNullOrEmpty(FileAbbrv))
                    {
                        return false;
                    }
                    _providerFile = ProviderFile;
                    if (string.IsNullOrEmpty(_providerFile))
                    {
                        return false;
                    }

                    // Determine if query launcher is valid for the specified fileNum and recordNum.
                    XPathNavigator nav = new XPathDocument(_providerFile).CreateNavigator();
                    if (nav != null)
                    {
                        // Matches on record number only. Example: record 22 selects
                        // QueryProvider[@XioRecordNum='22'].
                        string whereStatement = string.Format(CultureInfo.InvariantCulture,
                            "/QueryProviderDefinitions/QueryProvider[@XioRecordNum='{0}']", _xioRecordNum);
                        XPathNodeIterator iter = nav.Select(whereStatement);
                        if (iter.MoveNext())
                        {
                            // Exists as a valid launcher.
                            _allowQuery = true;
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure here (data folder, dictionary or XML load) is treated as "not
                    // supported".
                    _allowQuery = false;
                }
            }
                        
            return _allowQuery;
        }

        /// <summary>
        /// Implements IQueryLauncher::LaunchQuery.
        /// </summary>
        public void LaunchQuery()
        {
            // Can't do a query until the object has been
            // properly initialized.
            if (!_isInitialized)
            {
                throw new DMBaseException("Query launcher is not initialized with proper information.");
            }

            // The checks below run in order: runtime services, then operator, then task
            // permission. Any of them may throw before a window is created.
            if (AllowQuery())
            {
                DocumentManager dm = DMManager;
                VerifyRtsAvailable();
                VerifyDMOperator(dm);
                VerifyTaskAllowed();

                IQueryProvider queryProvider = GetQueryProviderInstance(dm);
                if (queryProvider == null)
                {
                    throw new DMBaseException("Unable to create Query provider.", null);
                }
                DMQuery.Query pjcQuery = queryProvider.BuildQuery();
                // A provider that returns no query makes the call end silently, with no window and
                // no task count change.
                if (pjcQuery != null)
                {
                    // The task count goes up before the form opens. OnFormClosed is expected to
                    // balance it.
                    TaskMonitorInstance.IncrementTaskCount();

                    QueryForm userView = new QueryForm(pjcQuery, dm, QueryForm.QueryWindowStyle.StandaloneWindow);
                    userView.Closed += new EventHandler(OnFormClosed);
                    // The form is registered before Show, so FormManager.Dispose can close it even
                    // while it is still loading.
                    FormManager.Register(userView);
                    userView.Show();
                    userView.DoQuery();
                }
            }
            else
            {
                throw new DMBaseException("Document Management query not supported for this record type.");
            }
        }

        /// <summary>
        /// Implements IQueryLauncher::GetQueryProviderFilePath.
        /// </summary>
        public string GetQueryProviderFilePath(string fileAbbrv)
        {
            return ClientLocator.GetQueryProviderFullPath(fileAbbrv);
        }
        #endregion Methods

        #region Properties
        /// <summary>
        /// Returns the abbreviation for the data file.
        /// </summary>
        private string FileAbbrv
        {
            get
            {
                // Cached after the first read. The key is the application abbreviation followed by
                // the file-type character.
                if (string.IsNullOrEmpty(_abbrv))
                {
                    IVirtualDataFolder dataFolder = new DataFolder(_dataFolder, CursorMode.Read, _userId, _passwd);
                    IVirtualDictionary dictionary = new XioDictionary(dataFolder, _xioFileNum);
                    FileDef fileDef = dictionary.GetFileDef();
                    string appAbbv = fileDef.AppAbbr;
                    char ft = fileDef.FileType;
                    _abbrv = string.Concat(appAbbv, ft);
                }
                return _abbrv;
            }
        }

        /// <summary>
        /// Returns the query provide file for the data file.
        /// </summary>
        private string ProviderFile
        {
            get
            {
                // Try to find the query provider, which will determine which
                // DM query component is launched.
                if (string.IsNullOrEmpty(_providerFile))
                {
                    // Cached once found. An empty result is looked up again on every access.
                    _providerFile = ClientLocator.GetQueryProviderFullPath(FileAbbrv);
                }
                return _providerFile;
            }
        }

        /// <summary>
        /// Retrieves the query provider based on the abbreviation of the
        /// data folder file. This provider contains logic for determining
        /// which fields should be queried for a specific file.
        /// </summary>
        private IQueryProvider GetQueryProviderInstance(DocumentManager dm)
        {
            IQueryProvider queryProvider = null;
            // The lookup key is the abbreviation followed by the record number. For example,
            // abbreviation "PJD" with record 22 gives "PJD22".
            string fileRecordNum = string.Concat(FileAbbrv, _xioRecordNum);
            string providerFile = ProviderFile;
            if (!string.IsNullOrEmpty(providerFile))
            {
                XPathNavigator providerNav = new XPathDocument(providerFile).CreateNavigator();
                TypeReader reader = new TypeReader(providerNav);
                // Returns null when no type entry exists for the key, and LaunchQuery reports that
                // as a failure.
                if (reader.IsValidTypeLookup(fileRecordNum))
                {
                    TypeFactory factory = new TypeFactory(reader);
                    queryProvider =
                        factory.GetLocalObject(fileRecordNum, _dataFolder,
                        _userId, _passwd,
                        _xioFileNum, _xioRecordNum, dm) as IQueryProvider;
                }
            }
            return queryProvider;
        }
		#endregion Methods
	}
}
