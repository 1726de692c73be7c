/*
 * Holds the nested errors of one ErrorResponse in insertion order. It renders them either as
 * readable text or as a run of Error elements that ErrorResponse places inside its Errors element.
 */
using System.Collections;
using System.Runtime.InteropServices;
using System.Text;

namespace Sage.Messaging
{
    [ComVisible(false)]
    internal class ErrorResponseCollection : IErrorResponses
    {
        /// <summary>
        /// Holds IErrorResponse items; Add keeps duplicates and does no null check.
        /// </summary>
        private ArrayList _errors = new ArrayList();

        #region IErrorResponses Members

        public IEnumerator GetEnumerator()
        {
            return _errors.GetEnumerator();
        }

        public IErrorResponse Item(int index)
        {
            // ArrayList indexing throws ArgumentOutOfRangeException for an index outside 0 to
            // Count-1.
            return (IErrorResponse) _errors[index];
        }

        /// <summary>
        /// Linear search returning the first entry whose TargetId equals targetId under ordinal
        /// string comparison, or null. errResponse is reset after each miss so that a loop that
        /// runs to the end returns null.
        /// </summary>
        public IErrorResponse Find(string targetId)
        {
            IErrorResponse errResponse = null;
            foreach (IErrorResponse errResponse_loopVariable in _errors)
            {
                errResponse = errResponse_loopVariable;
                if (errResponse.TargetId == targetId)
                {
                    break;
                }

                errResponse = null;
            }

            return errResponse;
        }

        public int Count
        {
            get { return _errors.Count; }
        }

        public string FormattedErrorString
        {
            get
            {
                var rval = string.Empty;
                // An empty collection yields an empty string rather than the header line alone.
                if (_errors.Count > 0)
                {
                    var sbHasMultErrors = new StringBuilder("The following message target returned multiple errors:\r\n");
                    foreach (IErrorResponse errorResponse in _errors)
                    {
                        // Empty target ids and zero codes are left out. TargetId 'A', Code 0 and
                        // Message 'm' give 'Target Id: A has message: m' followed by CRLF.
                        if (errorResponse.TargetId != null && errorResponse.TargetId != string.Empty)
                        {
                            sbHasMultErrors.AppendFormat("Target Id: {0} ", errorResponse.TargetId);
                        }
                        if (errorResponse.Code != 0)
                        {
                            sbHasMultErrors.AppendFormat("with Code: {0} ", errorResponse.Code);
                        }
                        sbHasMultErrors.AppendFormat("has message: {0}\r\n", errorResponse.Message);
                    }
                    rval = sbHasMultErrors.ToString();
                }
                return rval;
            }
        }

        public string Xml
        {
            get
            {
                var xml = new StringBuilder();
                foreach (IErrorResponse errorResponse in _errors)
                {
                    // Values go in as they are held; ErrorResponse stores Message already escaped.
                    xml.AppendFormat("<Error TargetId='{0}' Code='{1}' Message='{2}' />", errorResponse.TargetId, errorResponse.Code, errorResponse.Message);
                }
                return xml.ToString();
            }
        }

        #endregion

        public void Add(IErrorResponse err)
        {
            _errors.Add(err);
        }
    }
}
