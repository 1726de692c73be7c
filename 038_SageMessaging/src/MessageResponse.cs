using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.XPath;

namespace Sage.Messaging
{
    /// <summary>
    /// Base of <see cref="SuccessResponse"/> and <see cref="ErrorResponse"/>: the wire form is one
    /// &lt;MessageResponse TargetId=".." Status="succeeded|failed"&gt; element, always written from the
    /// response's current properties by the subclass's FormatResponse.
    /// </summary>
    [ComVisible(false)]
    public abstract class MessageResponse : IMessageResponse
    {
        private string _targetId;
        private string _xmlResponse;

        protected MessageResponse()
        {
        }

        protected MessageResponse(string targetId)
        {
            _targetId = targetId;
        }

        public string TargetId
        {
            get { return _targetId; }
            set { _targetId = value; }
        }

        public abstract bool IsError
        {
            get;
        }

        /// <summary>
        /// The return params of a success response; null for an error response.
        /// </summary>
        public IReturnParams ReturnParams
        {
            get
            {
                ISuccessResponse success = this as ISuccessResponse;
                return success == null ? null : success.ReturnParams;
            }
        }

        /// <summary>
        /// Getting formats the response; setting checks that the text is a MessageResponse of this
        /// response's status (subclasses read their properties from it).
        /// </summary>
        public virtual string Xml
        {
            get
            {
                FormatResponse();
                return _xmlResponse;
            }
            set
            {
                string expected = IsError ? "failed" : "succeeded";
                XPathNodeIterator it = GetNavigator(value).Select("//MessageResponse[@Status]");
                if (!it.MoveNext() || it.Current.GetAttribute("Status", string.Empty) != expected)
                {
                    throw new MessageResponseParseException(string.Format(CultureInfo.CurrentCulture,
                        Strings.CannotFindMessageResponseElementWithStatus2, expected));
                }
                _xmlResponse = value;
            }
        }

        /// <summary>
        /// The formatted wire text.
        /// </summary>
        protected string XmlResponse
        {
            get { return _xmlResponse; }
            set { _xmlResponse = value; }
        }

        /// <summary>
        /// Writes the response's properties into <see cref="XmlResponse"/>.
        /// </summary>
        protected abstract void FormatResponse();

        protected XPathNavigator GetNavigator(string responseXml)
        {
            return Navigate(responseXml);
        }

        private static XPathNavigator Navigate(string responseXml)
        {
            XmlReaderSettings settings = new XmlReaderSettings { XmlResolver = null };
            try
            {
                return new XPathDocument(XmlReader.Create(new StringReader(responseXml), settings)).CreateNavigator();
            }
            catch (XmlException e)
            {
                throw new MessageResponseParseException(string.Format(CultureInfo.CurrentCulture,
                    Strings.IllFormedMessageResponseErrorFormat, e.Message), e);
            }
        }

        protected void SetTargetIdFromXml(XPathNavigator responseNav)
        {
            XPathNodeIterator it = responseNav.Select("//MessageResponse[@TargetId]");
            if (!it.MoveNext())
            {
                throw new MessageResponseParseException(string.Format(CultureInfo.CurrentCulture,
                    Strings.CannotFindMessageResponseElementWithTargetId2, TargetId));
            }
            TargetId = it.Current.GetAttribute("TargetId", string.Empty);
        }

        /// <summary>
        /// Makes the response a target returned: nothing is a success, otherwise the Status of its
        /// MessageResponse element decides.
        /// </summary>
        public static MessageResponse Create(string targetId, string responseXml)
        {
            if (responseXml == null || responseXml.Trim().Length == 0)
            {
                return new SuccessResponse(targetId);
            }
            XPathNavigator navigator = Navigate(responseXml);
            XPathNodeIterator it = navigator.Select("//MessageResponse[@Status]");
            string status = it.MoveNext() ? it.Current.GetAttribute("Status", string.Empty) : null;
            if (status == "succeeded")
            {
                return new SuccessResponse(targetId, responseXml);
            }
            if (status == "failed")
            {
                return new ErrorResponse(targetId, responseXml);
            }
            throw new MessageResponseParseException(Strings.CannotFindMessageResponseElementWithStatus);
        }

        /// <summary>
        /// True when the text is a &lt;MessageResponses&gt; document (what a board returns).
        /// </summary>
        public static bool IsMessageResponseCollection(string responseXml)
        {
            if (responseXml == null || responseXml.IndexOf("MessageResponses", StringComparison.Ordinal) < 0)
            {
                return false;
            }
            XmlReaderSettings settings = new XmlReaderSettings { XmlResolver = null, DtdProcessing = DtdProcessing.Ignore };
            try
            {
                using (XmlReader reader = XmlReader.Create(new StringReader(responseXml), settings))
                {
                    return reader.MoveToContent() == XmlNodeType.Element && reader.LocalName == "MessageResponses";
                }
            }
            catch (XmlException)
            {
                return false;
            }
        }
    }
}
