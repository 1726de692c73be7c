/*
 * Represents a failed message response and converts between that object and its XML form. It is
 * built in one of three ways: from an exception, keeping the exception message and, for
 * ExternalException, its ErrorCode; from a response XML string; or empty and then filled through
 * its properties. Parsing goes through SetErrorProperties. It reads either a single Error element,
 * or an Errors element whose Error children become nested ErrorResponse objects in a lazily
 * created ErrorResponseCollection. The Xml getter writes the matching shape back, so the two forms
 * round-trip.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using Sage.LinkedSourceCodeFiles;
using Sage.Xml;

namespace Sage.Messaging
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("12642DB4-9CD5-4098-84B3-4B5371EEF262")]
    [ProgId("Sage.LS1.Messaging.ErrorResponse.1.0")]
    public class ErrorResponse : MessageResponse, IErrorResponse, IMessageResponse
    {
        #region Private member variables

        private int _errorCode;
        private string _message;
        /// <summary>
        /// Created on the first read of Errors; once it holds any entry, the Xml getter switches
        /// from the base output to the Errors form.
        /// </summary>
        private ErrorResponseCollection _errors;

        #endregion

        #region Constructors

        public ErrorResponse()
        {
        }

        public ErrorResponse(string targetId, Exception e) : base(targetId)
        {
            ParseException(e);
        }

        /// <summary>
        /// TargetId stays at the base class default, so the response carries only a code and a
        /// message.
        /// </summary>
        public ErrorResponse(Exception e)
        {
            ParseException(e);
        }

        /// <summary>
        /// Parses responseAsXml with the base GetNavigator. Throws MessageResponseParseException
        /// when neither an Error nor an Errors element is found under MessageResponse.
        /// </summary>
        public ErrorResponse(string targetId, string responseAsXml) : base(targetId)
        {
            XPathNavigator responseNav = GetNavigator(responseAsXml);
            SetErrorProperties(responseNav);
        }

        #endregion Constructors

        #region IErrorResponse implementation

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int", Justification = "Using custom Sage name.")] 
        public int Code
        {
            get { return _errorCode; }
            set { _errorCode = value; }
        }

        public string Message
        {
            get { return _message; }
            // Stored in the form returned by XmlStringEscape.Escape, so the Xml getter and
            // FormatResponse embed it directly inside a quoted attribute.
            // MessageResponseCollection.ThrowExceptionIfErrorExists applies UnEscape before
            // showing it.
            set { _message = XmlStringEscape.Escape(value); }
        }

        public void Add(IErrorResponse err)
        {
            InternalErrors.Add(err);
        }

        public IErrorResponses Errors
        {
            get
            {
                if (_errors == null)
                {
                    _errors = new ErrorResponseCollection();
                }
                return _errors;
            }
        }

        #endregion

        public override bool IsError
        {
            get { return true; }
        }

        public override string Xml
        {
            get
            {
                var innerErrors = "";
                // With no nested errors the base output is returned. Otherwise the Errors form is
                // written: TargetId 'T', Code 5 and one nested error give <MessageResponse
                // TargetId='T' Status='failed'><Errors Code='5' Message='...'><Error TargetId='a'
                // Code='1' Message='m' /></Errors></MessageResponse>.
                if (Errors.Count == 0)
                {
                    innerErrors = base.Xml;
                }
                else
                {
                    var sb = new StringBuilder();
                    sb.AppendFormat("<MessageResponse TargetId='{0}' Status='failed'><Errors Code='{1}' Message='{2}'>{3}</Errors></MessageResponse>",
                                    TargetId, Code, Message, Errors.Xml);
                    innerErrors = sb.ToString();
                }
                return innerErrors;
            }
            set
            {
                XPathNavigator responseNav = GetNavigator(value);
                // TargetId is read before the error fields so that the parse exception raised by
                // SetErrorProperties can name the target.
                SetTargetIdFromXml(responseNav);
                SetErrorProperties(responseNav);
            }
        }

        protected override void FormatResponse()
        {
            var sb = new StringBuilder();
            // Single-error shape, which is the first one SetErrorProperties looks for when
            // parsing.
            sb.AppendFormat("<MessageResponse TargetId='{0}' Status='failed'><Error Code='{1}' Message='{2}' /></MessageResponse>", TargetId, Code, Message);
            
            XmlResponse = sb.ToString();
        }

        private void ParseException(Exception e)
        {
            Message = e.Message;

            // Only ExternalException and its subclasses carry an ErrorCode. Any other exception
            // leaves Code at 0, and FormattedErrorString then omits the code.
            if (e is ExternalException)
            {
                Code = ((ExternalException) e).ErrorCode;
            }
        }

        private ErrorResponseCollection InternalErrors
        {
            // The cast holds because Errors only ever creates an ErrorResponseCollection.
            get { return (ErrorResponseCollection)Errors; }
        }

        private void SetErrorProperties(XPathNavigator responseNav)
        {
            // The // prefix matches a MessageResponse at any depth, and only the first match is
            // used. A missing Code attribute yields an empty string, and that or a non-numeric
            // value makes Convert.ToInt32 throw FormatException.
            XPathNodeIterator it = responseNav.Select("//MessageResponse/Error");
            if (it.MoveNext())
            {
                Code = Convert.ToInt32(it.Current.GetAttribute("Code", ""));
                Message = it.Current.GetAttribute("Message", "");
            }
            else
            {
                // Try for multiple errors
                it = responseNav.Select("//MessageResponse/Errors");
                if (it.MoveNext())
                {
                    Code = Convert.ToInt32(it.Current.GetAttribute("Code", ""));
                    Message = it.Current.GetAttribute("Message", "");

                    // Top-level code and message come from the Errors element itself, and its
                    // Error children become the nested responses.
                    BuildErrorCollection(responseNav);
                }
                else
                {
                    var sbMessage = new StringBuilder();
                    sbMessage.AppendFormat(Strings.IllFormedMessageResponseErrorFormat, TargetId);
                    throw new MessageResponseParseException(sbMessage.ToString());
                }
            }
        }

        private void BuildErrorCollection(XPathNavigator responseNav)
        {
            // Each Error child becomes its own ErrorResponse with its own TargetId, Code and
            // Message. Its Message passes through the same escaping setter, and the new object is
            // appended in document order.
            XPathNodeIterator it = responseNav.Select("//MessageResponse/Errors/Error");
            while (it.MoveNext())
            {
                var err = new ErrorResponse();
                var targetId = it.Current.GetAttribute("TargetId", "");
                var code = Convert.ToInt32(it.Current.GetAttribute("Code", ""));
                var message = it.Current.GetAttribute("Message", "");

                err.TargetId = targetId;
                err.Code = code;
                err.Message = message;

                Add(err);
            }
        }
    }
}
