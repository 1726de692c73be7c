/*
 * Carries the type and name of a deleted query as event data. The constructor fills both values,
 * and each stays writable through its property, so a handler may change them.
 */
using VelraZo.DMQuery;

namespace VelraZo.DMPresentation {
    public class QueryDeletedEventArgs : System.EventArgs {
        private VelraZo.DMQuery.Query.QueryType _queryType;
        private string _queryName;

        public QueryDeletedEventArgs (VelraZo.DMQuery.Query.QueryType queryType, string queryName) {
            _queryType = queryType;
            _queryName = queryName;
        }

        public VelraZo.DMQuery.Query.QueryType QueryType {
            get{ return _queryType; }
            set{ _queryType = value; }
        }
        public string QueryName {
            get{ return _queryName; }
            set{ _queryName = value; }
        }
    }
}
