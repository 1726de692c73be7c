/*
 * Gathers message responses from one or more targets and converts the set to and from a
 * MessageResponses XML document. The set can be viewed as a whole, as errors only, or as successes
 * only. Add is the single entry point: every response goes into the full list and, by its IsError
 * flag, into exactly one of the error and success lists, which keeps the three consistent. The
 * explicit interface members choose which list they enumerate, index or search. Errors and
 * Successes instead build new filtered collections. MessageBoard fills one collection per send and
 * returns its ToString output.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Text;
using System.Xml;
using Sage.Xml;

namespace Sage.Messaging
{
    [Guid("0D578DFD-7BC4-45ee-BAF3-BAEC086D1805")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("Sage.LS1.Messaging.MessageResponseCollection.1.0")]
    public class MessageResponseCollection : IMessageResponses,
                                             IMessageResponses2,
                                             IErrorResponses,
                                             ISuccessResponses
    {
        #region Private member variables

        /// <summary>
        /// All responses in insertion order; _errorArray and _successArray hold the same objects,
        /// split by IsError.
        /// </summary>
        private ArrayList _responseArray = new ArrayList();
        private ArrayList _errorArray = new ArrayList();
        private ArrayList _successArray = new ArrayList();
 
        #endregion

        #region Constructors

        public MessageResponseCollection()
        {
        }

        public MessageResponseCollection(string xmlResponses)
        {
            // Parses the XML and adds every MessageResponse element it finds, as described at the
            // Xml setter.
            this.Xml = xmlResponses;
        }

        #endregion

        #region IMessageResponses Members

        IEnumerator IMessageResponses.GetEnumerator()
        {
            return _responseArray.GetEnumerator();
        }

        IMessageResponse IMessageResponses.Item(int index)
        {
            return ((IMessageResponse)_responseArray[index]);
        }

        /// <summary>
        /// Returns the first response whose TargetId equals targetId, or null. The reset after each
        /// miss keeps a completed loop from returning the last item.
        /// </summary>
        IMessageResponse IMessageResponses.Find(string targetId)
        {
            IMessageResponse messageResponse = null;
            foreach (IMessageResponse messageResponse_loopVariable in _responseArray)
            {
                messageResponse = messageResponse_loopVariable;
                if (messageResponse.TargetId == targetId)
                {
                    break;
                }

                messageResponse = null;
            }

            return messageResponse;
        }

        /// <summary>
        /// Counts every response whichever interface the caller uses; ErrorCount and SuccessCount
        /// give the split.
        /// </summary>
        public int Count
        {
            get { return _responseArray.Count; }
        }

        public int ErrorCount
        {
            get { return _errorArray.Count; }
        }

        public int SuccessCount
        {
            get { return _successArray.Count; }
        }

        /// <summary>
        /// Builds a new filtered collection on each read, and returns null rather than an empty
        /// collection when there are no errors. Successes behaves the same way for successes.
        /// </summary>
        public IErrorResponses Errors
        {
            get { return (IErrorResponses)GetCollection(true); }
        }

        public ISuccessResponses Successes
        {
            get { return (ISuccessResponses)GetCollection(false); }
        }

        public void ThrowExceptionIfErrorExists()
        {
            // FormattedErrorString is unescaped first, so the exception text shows the characters
            // that ErrorResponse.Message escaped.
            if (this.ErrorCount > 0)
            {
                string msg = XmlStringEscape.UnEscape(this.FormattedErrorString);
                throw new MessageResponseErrorException(msg);
            }
        }
        
        public string Xml
        {
            get { return ToString(); }
            set
            {
                var doc = new XmlDocument();
                // External resources are not resolved while the document loads.
                doc.XmlResolver = null;
                doc.LoadXml(value);

                // Every MessageResponse element at any depth becomes one response, appended to
                // existing content rather than replacing it. Each element needs a TargetId
                // attribute: without one, GetNamedItem returns null and reading Value throws
                // NullReferenceException.
                XmlNodeList nodes = doc.SelectNodes("//MessageResponse");
                foreach (XmlNode node in nodes)
                {
                    string targetId = node.Attributes.GetNamedItem("TargetId", "").Value;
                    // Builds the response from the element's outer XML; its IsError flag decides
                    // which list Add puts it in.
                    var response = MessageResponse.Create(targetId, node.OuterXml);

                    this.Add(response);
                }
            }
        }
        
        public void Clear()
        {
            // All three lists are cleared together so they stay consistent.
            _responseArray.Clear();
            _errorArray.Clear();
            _successArray.Clear();
        }
        
        #endregion

        #region IMessageResponses2 implementation


        void IMessageResponses2.Merge(IMessageResponses responses)
        {
            // Each item is cast to MessageResponse and routed through Add, so merged errors and
            // successes land in the right lists.
            foreach (MessageResponse response in responses)
            {
                this.Add(response);
            }
        }
        #endregion

        #region IErrorResponses Members

        IEnumerator IErrorResponses.GetEnumerator()
        {
            return _errorArray.GetEnumerator();
        }

        public string FormattedErrorString
        {
            get
            {
                var rval = String.Empty;
                // Guarded because Errors returns null when there are no errors.
                if (ErrorCount > 0)
                {
                    var sbHasMultErrors = new StringBuilder();
                    foreach (IErrorResponse errorResponse in this.Errors)
                    {
                        if (errorResponse.TargetId != null && errorResponse.TargetId != String.Empty)
                        {
                            sbHasMultErrors.AppendFormat("Target Id: {0} ", errorResponse.TargetId);
                        }
                        if (errorResponse.Code != 0)
                        {
                            sbHasMultErrors.AppendFormat("with Code: {0} ", errorResponse.Code);
                        }
                        // TargetId 'A', Code 3 and Message 'bad' give 'Target Id: A with Code: 3
                        // has message: bad' followed by CRLF. Each nested error then follows on a
                        // tab-indented line, again leaving out a zero code.
                        sbHasMultErrors.AppendFormat("has message: {0}\r\n", errorResponse.Message);

                        if (errorResponse.Errors.Count > 0)
                        {
                            foreach (IErrorResponse innerErrorResponse in errorResponse.Errors)
                            {
                                sbHasMultErrors.Append("\t");
                                if (innerErrorResponse.Code != 0)
                                {
                                    sbHasMultErrors.AppendFormat("Code: {0} ", innerErrorResponse.Code);
                                }
                                sbHasMultErrors.AppendFormat("has message: {0}\r\n", innerErrorResponse.Message);
                            }
                        }
                    }

                    // The error list and the whole collection's XML, successes included, are
                    // passed as the two format arguments of the resource string.
                    rval = String.Format(Strings.FollowingMessageTargetsReturnedErrors, sbHasMultErrors, this.Xml);
                }
                return rval;
            }
        }

        /// <summary>
        /// Indexes the error list only, so valid indexes run from 0 to ErrorCount-1.
        /// </summary>
        IErrorResponse IErrorResponses.Item(int index)
        {
            return ((IErrorResponse) _errorArray[index]);
        }

        IErrorResponse IErrorResponses.Find(string targetId)
        {
            IErrorResponse errResponse = null;
            foreach (IErrorResponse errResponse_loopVariable in _errorArray)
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

        #endregion

        #region ISuccessResponses Members

        IEnumerator ISuccessResponses.GetEnumerator()
        {
            return _successArray.GetEnumerator();
        }

        ISuccessResponse ISuccessResponses.Item(int index)
        {
            return ((ISuccessResponse) _successArray[index]);
        }

        /// <summary>
        /// Indexer form of Item, over the success list only.
        /// </summary>
        ISuccessResponse ISuccessResponses.this[int index]
        {
            get { return ((ISuccessResponses)this).Item(index); }
        }

        ISuccessResponse ISuccessResponses.Find(string targetId)
        {
            ISuccessResponse successResponse = null;
            foreach (ISuccessResponse successResponse_loopVariable in _successArray)
            {
                successResponse = successResponse_loopVariable;
                if (successResponse.TargetId == targetId)
                {
                    break;
                }

                successResponse = null;
            }

            return successResponse;
        }

        #endregion

        /// <summary>
        /// The only place responses enter the lists; duplicates are kept.
        /// </summary>
        public void Add(MessageResponse response)
        {
            _responseArray.Add(response);
            if (response.IsError)
            {
                _errorArray.Add(response);
            }
            else
            {
                _successArray.Add(response);
            }
        }

        public override string ToString()
        {
            // Responses are written in insertion order after the XML declaration inside a
            // MessageResponses root. An empty collection gives the declaration followed by
            // <MessageResponses></MessageResponses>.
            var xml = new StringBuilder("<?xml version='1.0' encoding='utf-8'?><MessageResponses>");

            foreach (MessageResponse response in _responseArray)
            {
                xml.Append(response.Xml);
            }

            xml.Append("</MessageResponses>");

            return xml.ToString();
        }

        protected IMessageResponses GetCollection(bool isError)
        {
            MessageResponseCollection msgResponses = null;

            // Keeps insertion order and adds the same response objects to the new collection.
            foreach (MessageResponse response in _responseArray)
            {
                if (response.IsError == isError)
                {
                    if (msgResponses == null)
                    {
                        msgResponses = new MessageResponseCollection();
                    }
                    msgResponses.Add(response);
                }
            }

            return msgResponses;
        }
    }
}
