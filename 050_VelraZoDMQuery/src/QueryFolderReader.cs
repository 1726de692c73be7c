using System;
using System.Globalization;
using System.IO;
using System.Xml;
using VelraZo.DMCommon;
using DMInterfaces = VelraZo.DMInterfaces;
using DMData = VelraZo.DMData;
using DMItemLists = VelraZo.DMItemLists;
using DMIndex = VelraZo.DMIndex;
using ILS = Sage.Messaging;

namespace VelraZo.DMQuery
{
    #region class QueryFolderReaderBase

    /// <summary>
    /// Abstract base class for components that supply access to queries.
    /// Client classes are the path through which Web methods are exposed
    /// to application classes.
    /// </summary>
    public abstract class QueryFolderReaderBase
    {
        #region Constants and Fields

        protected const string QueryListMsgId = "CategoryList";
        protected const string QueryContentsMsgId = "CategoryContents";
        
        private const string _extendedXml = "<Categories><Category Name='SystemQuery' /><Category Name='UserQuery' /></Categories>";
        private const string _fileExtension = "*.xml";
        private const string _fileNameXPath = "//QueryName";
        private string[] _categories; 
    
        private DMInterfaces.IXmlFilePersist _queryPersist;
        private string[] _userQueryNames;
        private string[] _systemQueryNames;
        private string[] _invalidQueriesNames;
        private DMInterfaces.IXmlFileInfo[] _userQueries;
        private DMInterfaces.IXmlFileInfo[] _systemQueries;
        private QueryCollection _userQueryCollection;
        private QueryCollection _systemQueryCollection;
        private DMItemLists.IndexList _indexList;
        #endregion

        #region Properties

        protected DMInterfaces.IXmlFilePersist XmlPersist
        {
            get { return _queryPersist; }
            set { _queryPersist = value; }
        }

        #endregion

        #region ctor

        /// <summary>
        /// Constructor.
        /// </summary>
        protected QueryFolderReaderBase()
        {
            // The order matters, because responses are read back by index: slot 0 is system and
            // slot 1 is user. Keep this in step with _extendedXml and with the Successes indexes
            // below.
            _categories = new string[2];
            _categories[0] = "SystemQuery";
            _categories[1] = "UserQuery";
        }

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        /// <param name="indexList"></param>
        protected QueryFolderReaderBase( DMItemLists.IndexList indexList ) : this()
        {
            _indexList = indexList;
        }

        /// <summary>
        /// Returns the names of queries the server reported as unreadable. This can still be null
        /// after the request if the response had fewer than three parts.
        /// </summary>
        public string[] GetInvalidQueriesNames()
        {
            if ( _invalidQueriesNames==null )
            {
                RequestQueryNames( QueryListMsgId, ref _systemQueryNames, ref _userQueryNames, ref _invalidQueriesNames );
            }

            return _invalidQueriesNames;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Gets namespace of queries.
        /// </summary>
        public DMItemLists.IndexList IndexList
        {
            get { return _indexList; }
            set { _indexList = value; }
        }

        /// <summary>
        /// Gets a list of system query names.
        /// </summary>
        /// <returns>Array of Strings</returns>
        /// <remarks>Makes a network trip if they are not already cached.</remarks>
        public string[] GetSystemQueryNames()
        {
            if ( _systemQueryNames==null )
            {
                // Any one of the three name getters fills all three caches in a single call. A
                // later getter then skips the trip unless its own cache stayed null, as the
                // invalid-names cache can.
                RequestQueryNames( QueryListMsgId, ref _systemQueryNames, ref _userQueryNames, ref _invalidQueriesNames );
            }

            return _systemQueryNames;
        }

        /// <summary>
        /// Gets a list of user query names.
        /// </summary>
        /// <returns>Array of Strings</returns>
        /// <remarks>Makes a network trip if they are not already cached.</remarks>
        public string[] GetUserQueryNames()
        {
            if ( _userQueryNames==null )
            {
                RequestQueryNames( QueryListMsgId, ref _systemQueryNames, ref _userQueryNames, ref _invalidQueriesNames );
            }

            return _userQueryNames;
        }

        /// <summary>
        /// Gets information about all either user or system queries.
        /// </summary>
        /// <returns>QueryCollection</returns>
        /// <remarks>To get just one query, use ReadQuery, which involves less network traffic.</remarks>
        public QueryCollection SystemQueries
        {
            get
            {
                if ( _systemQueryCollection==null )
                {
                    FillCollection( SystemQueryXml, ref _systemQueryCollection );
                }
               
                return _systemQueryCollection;
            }
        }

        public QueryCollection UserQueries
        {
            get
            {
                if ( _userQueryCollection==null )
                {
                    FillCollection( UserQueryXml, ref _userQueryCollection );
                }

                return _userQueryCollection;
            }
        }

        #endregion

        /// <summary>
        /// Gets XML information about all system queries.
        /// </summary>
        /// <value>IQueryFileInfo[]</value>
        private DMInterfaces.IXmlFileInfo[] SystemQueryXml
        {
        get 
            {
                if ( _systemQueries==null )
                {
                    // One trip loads both the system and the user query contents, so the first of
                    // SystemQueryXml or UserQueryXml to be read also fills the other.
                    RequestQueryData( QueryContentsMsgId, ref _systemQueries, ref _userQueries );
                }
               
                return _systemQueries;
            }
        }                 
 
       
        /// <summary>
        /// Gets XML information about all user queries.
        /// </summary>
        /// <value>IQueryFileInfo[]</value>
        private DMInterfaces.IXmlFileInfo[] UserQueryXml
        {
            get 
            {
                if ( _userQueries==null )
                {
                    RequestQueryData( QueryContentsMsgId, ref _systemQueries, ref _userQueries );
                }
               
                return _userQueries;
            }
        }

        /// <summary>
        /// Re-reads query names from the server, replacing the cached names.
        /// </summary>
        public void RefreshQueryNames()
        {
            // This refreshes all three name caches together, because RequestQueryNames always
            // refills system and user names. The query contents and the built collections are not
            // cleared, so SystemQueries and UserQueries can go stale against the new names.
            RequestQueryNames( QueryListMsgId, ref _systemQueryNames, ref _userQueryNames, ref _invalidQueriesNames );
        }

        #region ReadQuery methods

        /// <summary>
        /// Reads the named query XML and deserializes.
        /// </summary>
        /// <param name="queryType">QueryType.System/User</param>
        /// <param name="queryName">Name of the persisted query</param>
        /// <returns>Deserialized custom query</returns>
        public Query ReadQuery(Query.QueryType queryType, string queryName)
        {
            // This goes through XmlPersist, so it reaches either the server or local disk
            // depending on the subclass, and it uses no cache. The category folder is the enum
            // name ("System" or "User"), and ".xml" is appended to the query name. XmlPersist must
            // be set before this is called, or it throws NullReferenceException.
            DMInterfaces.IXmlFileInfo qInfo = _queryPersist.GetXmlFileInfo(
                new DMData.XmlFileSpec( queryType.ToString(), queryName + ".xml")
                );

            if ( !qInfo.Exists ) 
            {
                string errorMsg = string.Format( CultureInfo.InvariantCulture, Resources.msgQueryNotFoundOnServer, queryType.ToString(), queryName );

                // The not-found message is wrapped so callers can catch DMBaseException while
                // still seeing the FileNotFoundException inside it.
                throw new DMBaseException( errorMsg, new FileNotFoundException( errorMsg ) );
            }

            XmlDocument doc = new XmlDocument();

            return CreateQuery( doc, qInfo );
        }

        #endregion


		/// <summary>
		/// Makes the network trip to serialize names of Stored Queries.  Returns
		/// only the names of the queries.  Caches query names in member variables.
		/// </summary>
        private void RequestQueryNames(string msgId, ref string[] systemArray, ref string[] userArray, ref string[] invalidQueriesArray )
        {
            string xmlResults = string.Empty;

            // Name and content requests always use the configured CategoryReaderClient, whatever
            // XmlPersist is set to. Only ReadQuery depends on whether the subclass is local or
            // remote.
            using (CategoryReaderClient proxy = CategoryReaderClient.GetConfiguredInstance())
            {
				xmlResults = proxy.GetCategoryList( _fileExtension, _fileNameXPath, _categories );
            }

            ILS.MessageResponseCollection responseCollection = new ILS.MessageResponseCollection( xmlResults );
            // Throwing here keeps the ref arrays unchanged when the server reports an error, so
            // the caches stay null and the next call tries the trip again.
            responseCollection.ThrowExceptionIfErrorExists();

            // Successes[0] and [1] are read by position, so the service must answer with system
            // names first and user names second, in the same order as _categories. Fewer than two
            // successes throws here.
            FillStringArray( responseCollection.Successes[0].ReturnParams, ref systemArray );
            FillStringArray( responseCollection.Successes[1].ReturnParams, ref userArray );
            // A third response, when present, lists queries the server could not read. Without it
            // the invalid-names cache keeps its previous value, which may still be null.
            if ( responseCollection.Successes.Count >= 3 )
            {
                FillStringArray( responseCollection.Successes[2].ReturnParams, ref invalidQueriesArray );
            }
        }

        /// <summary>
        /// Makes the network trip to serialize QueryInfo from the server query folder.
        /// </summary>
        private void RequestQueryData(string msgId, ref DMInterfaces.IXmlFileInfo[] systemArray, ref DMInterfaces.IXmlFileInfo[] userArray)
        {
            string xmlResults = string.Empty;
            using (CategoryReaderClient proxy = CategoryReaderClient.GetConfiguredInstance())
            {
				xmlResults = proxy.GetCategoryContents( _fileExtension, _categories );
            }

            ILS.MessageResponseCollection responseCollection = new ILS.MessageResponseCollection( xmlResults );
            responseCollection.ThrowExceptionIfErrorExists();

            // As in RequestQueryNames, the responses are matched to categories by index: the first
            // is SystemQuery and the second is UserQuery.
            FillXmlArray( responseCollection.Successes[0].ReturnParams, ref systemArray );
            FillXmlArray( responseCollection.Successes[1].ReturnParams, ref userArray );
        }

        private static void FillStringArray( ILS.IReturnParams returnParams, ref string[] theArray )
        {
            // The array is sized from Count before it is filled, so an empty ReturnParams gives an
            // empty array rather than null, and the cache then counts as loaded.
            theArray = new string[ returnParams.Count ]; 

            int i=0; foreach ( ILS.IReturnParam param in returnParams )
            {
                theArray[i++] = param.Value;
            }
        }

        private static void FillXmlArray( ILS.IReturnParams returnParams, ref DMInterfaces.IXmlFileInfo[] theArray )
        {
            theArray = new DMInterfaces.IXmlFileInfo[ returnParams.Count ]; 

            int i=0; foreach ( ILS.IReturnParam param in returnParams )
            {
                theArray[i++] = DMData.XmlFileInfoConvert.FromXml( param.Value );
            }
        }


        /// <summary>
        /// One XmlDocument is reused for every query. Each LoadXml call replaces the previous
        /// content, so no query may keep a reference into the document after CreateQuery returns.
        /// The collection is built in a local and assigned only when every definition has parsed,
        /// so a parse failure leaves queryCollection unchanged and the getter tries again.
        /// </summary>
        private void FillCollection( DMInterfaces.IXmlFileInfo[] queryArray, ref QueryCollection queryCollection )
        {
            XmlDocument doc = new XmlDocument();
            
            QueryCollection collection = new QueryCollection();
            foreach ( DMInterfaces.IXmlFileInfo qInfo in queryArray )
            {
                Query query = CreateQuery( doc, qInfo );               
                collection.Add( query ); 
            }
            queryCollection = collection;
        }

        /// <summary>
        /// Reads XML into new query object.
        /// </summary>
        /// <returns>Query</returns>
        private Query CreateQuery( XmlDocument doc, DMInterfaces.IXmlFileInfo info )
        {
            Query query = new Query();
            // The index list is attached before loading, so QueryDocumentPersist can resolve
            // against it while reading. It is null if the parameterless constructor was used and
            // IndexList was never set.
            query.IndexListReference = _indexList;
            
            doc.LoadXml( info.Xml ); 

            QueryDocumentPersist queryDocPersist = new QueryDocumentPersist( query );
            queryDocPersist.LoadFrom( doc.DocumentElement );

            // The stored file's last write time, not the load time, becomes the query's timestamp.
            query.TimeStamp = info.LastWriteTime;
            
            return query;
        }


    }
	#endregion

    #region depricated classes

    /// <summary>
    /// Concrete client class, for backward compatibility.
    /// This class queries the server through remote persistence.
    /// </summary>
    public class QueryFolderReader : QueryFolderReaderBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public QueryFolderReader()
        {
            // A remote store is used for single-query reads through ReadQuery.
            this.XmlPersist = new DMData.RemoteXmlPersist();
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="indexList"></param>
        public QueryFolderReader( DMItemLists.IndexList indexList ) : base(indexList)
        {
            this.XmlPersist = new DMData.RemoteXmlPersist();
        }
    }

    /// <summary>
    /// Concrete client class, for backward compatibility.
    /// This class queries local disk, whereas the default behavior is to query 
    /// the server. Use with caution or refactor.
    /// </summary>
    public class LocalQueryFolderReader : QueryFolderReaderBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public LocalQueryFolderReader()
        {
            // ReadQuery reads from local disk here, but the list and contents properties still go
            // to the server through CategoryReaderClient.
            this.XmlPersist = new DMData.LocalXmlPersist();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="indexList"></param>
        public LocalQueryFolderReader( DMItemLists.IndexList indexList )	 : base(indexList)
        {
            this.XmlPersist = new DMData.LocalXmlPersist();
        }

    }
    #endregion
}
