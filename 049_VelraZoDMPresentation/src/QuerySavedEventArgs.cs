/*
 * Carries event data for a saved query: the type and name it had before the save and the type and
 * name it has after. The constructor sets all four values together, and each stays writable
 * through its own property.
 */
using VelraZo.DMQuery;

namespace VelraZo.DMPresentation {
    public class QuerySavedEventArgs : System.EventArgs {
        private VelraZo.DMQuery.Query.QueryType _origQueryType;
        private string _origQueryName;

        /// <summary>
        /// A handler can compare the New pair with the Orig pair to tell whether the save changed
        /// the type, the name, both or neither.
        /// </summary>
        private VelraZo.DMQuery.Query.QueryType _newQueryType;
        private string _newQueryName;

        public QuerySavedEventArgs(VelraZo.DMQuery.Query.QueryType origQueryType, string origQueryName,
                                    VelraZo.DMQuery.Query.QueryType newQueryType, string newQueryName) {
            _origQueryType = origQueryType;
            _origQueryName = origQueryName;
            _newQueryType = newQueryType;
            _newQueryName = newQueryName;
        }

        public VelraZo.DMQuery.Query.QueryType OrigQueryType {
            get{ return _origQueryType; }
            set{ _origQueryType = value; }
        }

        public string OrigQueryName {
            get{ return _origQueryName; }
            set{ _origQueryName = value; }
        }

        public VelraZo.DMQuery.Query.QueryType NewQueryType {
            get{ return _newQueryType; }
            set{ _newQueryType = value; }
        }

        public string NewQueryName {
            get{ return _newQueryName; }
            set{ _newQueryName = value; }
        }
    }
}
