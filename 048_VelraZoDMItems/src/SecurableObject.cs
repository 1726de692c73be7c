using System;
using System.Xml;
using System.Xml.XPath;
using System.Collections;
using System.Globalization;

using Sage.Diagnostics;
using VelraZo.DMInterfaces;
using VelraZo.DMCommon;
using VelraZo.DMSecurityManager;

namespace VelraZo.DMItems
{
    /// <summary>
    /// Holds the operator-level security for a document.
    /// </summary>
    public class SecurableObjectOperatorLevel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SecurableObjectOperatorLevel"/> class.
        /// </summary>
        public SecurableObjectOperatorLevel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SecurableObjectOperatorLevel"/> class.
        /// </summary>
        /// <param name="xml">The XML.</param>
        public SecurableObjectOperatorLevel(string xml, bool getExtraSecurityInfoFromSecurityServices)
        {
            FromXml(xml, getExtraSecurityInfoFromSecurityServices);
        }

        /// <summary>
        /// Gets or sets the document security settings.
        /// </summary>
        /// <value>The document security.</value>
        public SecurableItemDocument DocSecurity
        {
            get
            {
                return _docSec;
            }
            set
            {
                _docSec = value;
            }
        }

        /// <summary>
        /// Converts the item to an xml string.
        /// </summary>
        /// <returns></returns>
        public string ToXml()
        {
            string xmlDocSec = "";
            // A null DocSecurity still writes an empty <OperatorLevel></OperatorLevel> element.
            // FromXml then finds no Document child and keeps its default.
            if (_docSec != null)
            {
                xmlDocSec = _docSec.ToXml();
            }

            const string xmlFormatString = "<{0}>{1}</{0}>";
            return string.Format(
                CultureInfo.InvariantCulture,
                xmlFormatString,
                _elemOperatorLevel,
                xmlDocSec);
        }

        /// <summary>
        /// Loads the item from the xml string.
        /// </summary>
        /// <param name="xml">The XML.</param>
        public void FromXml(string xml, bool getExtraSecurityInfoFromSecurityServices)
        {
            ArgumentValidator.ValidateNonEmptyString(xml, "xml", "SecurableObjectOperatorLevel.FromXml");

            // The string is parsed as an element fragment, so the caller's root element is kept.
            // The XPath below therefore starts from that root: "./OperatorLevel/Document" only
            // matches when the outermost element is OperatorLevel.
            XmlTextReader reader = new XmlTextReader(xml, XmlNodeType.Element, null);
            // The reader is advanced to the first node before the XPathDocument is built over it.
            reader.Read();
            XPathDocument doc = new XPathDocument(reader);
            XPathNavigator nav = doc.CreateNavigator();

            // If no Document element is present, the existing _docSec is left untouched rather
            // than being reset. Loading into a reused instance can therefore keep stale settings.
            XPathNavigator DocNode = nav.SelectSingleNode(_xpathDocument);
            if (DocNode != null)
            {
                // The inner Document element is passed on with its own tag, because
                // SecurableItemDocument.FromXml expects its root to be Document.
                _docSec.FromXml(DocNode.OuterXml, getExtraSecurityInfoFromSecurityServices);
            }
        }

        #region data

        /// <summary>
        /// Created here so FromXml can load into it without a null check. Setting DocSecurity to
        /// null afterwards makes FromXml throw when a Document node is found.
        /// </summary>
        SecurableItemDocument _docSec = new SecurableItemDocument();

        const string _elemOperatorLevel = "OperatorLevel";

        const string _xpathDocument = "./OperatorLevel/Document";

        #endregion
    }

    /// <summary>
    /// This is currently only used to support the DocumentSecurity node that contains OperatorLevel nodes.
    /// </summary>
    public class SecurableObjects
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SecurableObjects"/> class.
        /// </summary>
        public SecurableObjects()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SecurableObjects"/> class.
        /// </summary>
        /// <param name="xml">The XML.</param>
        public SecurableObjects(string xml, bool getExtraSecurityInfoFromSecurityServices)
        {
            FromXml(xml, getExtraSecurityInfoFromSecurityServices);
        }

        /// <summary>
        /// Gets or sets the Operator-Level security (for now, it's the only type).
        /// </summary>
        /// <value>The operator level security.</value>
        public SecurableObjectOperatorLevel OperatorLevelSecurity
        {
            get
            {
                return _opLevelSec;
            }
            set
            {
                _opLevelSec = value;
            }
        }

        /// <summary>
        /// Converts the item to an xml string.
        /// </summary>
        /// <returns></returns>
        public string ToXml()
        {
            string xmlOpSec = "";
            if (_opLevelSec != null)
            {
                xmlOpSec = _opLevelSec.ToXml();
            }

            // The format adds nothing around the operator-level XML, so the output has no
            // SecurableObjects wrapper. FromXml, however, expects the input root to be
            // SecurableObjects. To round-trip, the caller must wrap ToXml's output in that
            // element.
            const string xmlFormatString = "{0}";
            return string.Format(
                CultureInfo.InvariantCulture,
                xmlFormatString,
                xmlOpSec);
        }

        /// <summary>
        /// Loads the item from the xml string.
        /// </summary>
        /// <param name="xml">The XML.</param>
        public void FromXml(string xml, bool getExtraSecurityInfoFromSecurityServices)
        {
            ArgumentValidator.ValidateNonEmptyString(xml, "xml", "SecurableObjects.FromXml");

            XmlTextReader reader = new XmlTextReader(xml, XmlNodeType.Element, null);
            reader.Read();
            XPathDocument doc = new XPathDocument(reader);
            XPathNavigator nav = doc.CreateNavigator();

            // Only the first OperatorLevel under the SecurableObjects root is read; any further
            // ones are ignored.
            XPathNavigator OpLevelNode = nav.SelectSingleNode(_xpathOperatorLevel);
            if (OpLevelNode != null)
            {
                _opLevelSec.FromXml(OpLevelNode.OuterXml, getExtraSecurityInfoFromSecurityServices);
            }
        }

        #region data
        /// <summary>
        /// Same pattern as _docSec. A null assigned through OperatorLevelSecurity is written as an
        /// empty string but makes FromXml throw if an OperatorLevel node exists.
        /// </summary>
        SecurableObjectOperatorLevel _opLevelSec = new SecurableObjectOperatorLevel();

        const string _xpathOperatorLevel = "./SecurableObjects/OperatorLevel";

        #endregion
    }

    /// <summary>
    /// Holds the security item of a document.
    /// </summary>
    public class SecurableItemDocument
    {
        #region Operator level
        /// <summary>
        /// Initializes a new instance of the <see cref="SecurableItemDocument"/> class.
        /// </summary>
        public SecurableItemDocument()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SecurableItemDocument"/> class.
        /// </summary>
        /// <param name="xml">The XML.</param>
        public SecurableItemDocument(string xml, bool getExtraSecurityInfoFromSecurityServices)
        {
            FromXml(xml, getExtraSecurityInfoFromSecurityServices);
        }

        /// <summary>
        /// Gets or sets the secutity item.
        /// </summary>
        /// <value>The secutity item.</value>
        public SecurityItem Security
        {
            get
            {
                return _secItem;
            }
            set
            {
                _secItem = value;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Converts the item to an xml string.
        /// </summary>
        /// <returns></returns>
        public string ToXml()
        {
            string xmlSecItem = "";
            if (_secItem != null)
            {
                xmlSecItem = _secItem.ToXml();
            }

            const string xmlFormatString = "<{0}>{1}</{0}>";
            return string.Format(
                CultureInfo.InvariantCulture,
                xmlFormatString,
                _elemDocument,
                xmlSecItem);
        }

        /// <summary>
        /// Loads the item from the xml string.
        /// </summary>
        /// <param name="xml">The XML.</param>
        public void FromXml(string xml, bool getExtraSecurityInfoFromSecurityServices)
        {
            ArgumentValidator.ValidateNonEmptyString(xml, "xml", "SecurableItemDocument.FromXml");

            XmlTextReader reader = new XmlTextReader(xml, XmlNodeType.Element, null);
            reader.Read();
            XPathDocument doc = new XPathDocument(reader);
            XPathNavigator nav = doc.CreateNavigator();

            // The path requires the root to be Document, which matches what ToXml writes, so ToXml
            // output can be fed back in.
            XPathNavigator securityNode = nav.SelectSingleNode(_xpathSecurity);
            if (securityNode != null)
            {
                // The bool is passed through unchanged from the top-level FromXml call down to
                // SecurityItem.
                _secItem.FromXml(securityNode.OuterXml, getExtraSecurityInfoFromSecurityServices);
            }
        }
		
        #endregion  // Public methods

        #region data

        /// <summary>
        /// Must be non-null before FromXml finds a Security node, since it loads into the existing
        /// instance.
        /// </summary>
        SecurityItem _secItem = new SecurityItem();

        const string _elemDocument = "Document";

        const string _xpathSecurity = "./Document/Security";

        #endregion
    }

    /// <summary>
	/// This class is used to create or modify document groups.  It contains an ID, description, flag for active/inactive, and a collection of strings that identify the document types in the group.
    /// </summary>
    public class DocumentGroup
    {
        #region public methods

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">The "business id" of the document group.  This is the friendly id that is exposed to users.</param>
        /// <param name="description">The description to associate with the document group.</param>
        /// <param name="active">A flag indicating whether or not this document group is currently available.</param>
        public DocumentGroup(string id, string description, bool active)
        {
            // Both id and description must be non-empty; the private parameterless constructor
            // below skips these checks and leaves the list null.
            ArgumentValidator.ValidateNonEmptyString(id, "id", "DocumentGroup.DocumentGroup");
            ArgumentValidator.ValidateNonEmptyString(description, "description", "DocumentGroup.DocumentGroup");

            _Id = id;
            _description = description;
            _active = active;
            _documentTypeIdList = new ArrayList();
        }

        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>The id.</value>
        public string Id
        {
            get
            {
                return _Id;
            }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get
            {
                return _description;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is active.
        /// </summary>
        /// <value>
        /// 	true if this instance is active; otherwise, false.
        /// </value>
        public bool IsActive
        {
            get
            {
                return _active;
            }
            set
            {
                _active = value;
            }
        }

        /// <summary>
        /// Gets the number of document types in the group.
        /// </summary>
        /// <value>The document type count.</value>
        public int DocumentTypeCount
        {
            get
            {
                return _documentTypeIdList.Count;
            }
        }

        /// <summary>
        /// Gets the document type id at the given index.
        /// </summary>
        /// <param name="docIndex">Index of the doc.</param>
        /// <returns></returns>
        public string DocumentTypeId(int docIndex)
        {
            // An out-of-range index throws ArgumentOutOfRangeException from ArrayList. A
            // non-string entry would yield null, but AddDocumentType only ever adds strings.
            return _documentTypeIdList[docIndex] as string;
        }

        /// <summary>
        /// Adds the document type.
        /// </summary>
        /// <param name="documentId">The document id.</param>
        public void AddDocumentType(string documentId)
        {
            // Ids are compared with ArrayList.Contains, so matching is exact and case-sensitive.
            // Adding a duplicate throws, so the list never holds the same id twice.
            ArgumentValidator.ValidateNonEmptyString(documentId, "documentId", "DocumentGroup.AddDocumentType");

            //Make sure this document type isn't already in our list.
            if (_documentTypeIdList.Contains(documentId))
            {
                throw new DMBaseException(Resources.msgItemAlreadyInDocTypeCollection);
            }

            _documentTypeIdList.Add(documentId);
        }

        /// <summary>
        /// Clears the document types.
        /// </summary>
        public void ClearDocumentTypes()
        {
            _documentTypeIdList.Clear();
        }

        /// <summary>
        /// Compares two document groups to see if they are the same.
        /// </summary>
        /// <param name="compDocGroup">The comp doc group.</param>
        /// <returns></returns>
        public bool DocGroupIsEqual(DocumentGroup compDocGroup)
        {
            ArgumentValidator.ValidateNonNullReference(compDocGroup, "compDocGroup", "DocumentGroup.DocGroupIsEqual");

            // Equality is order-sensitive. Groups holding the same types in a different order
            // compare unequal, for example [A, B] versus [B, A]. Count is checked first so the
            // loop below can index both lists safely.
            if (Description == compDocGroup.Description
                && Id == compDocGroup.Id
                && IsActive == compDocGroup.IsActive
                && DocumentTypeCount == compDocGroup.DocumentTypeCount)
            {
                //Now go through and compare each of the document types to see if they match too.
                for (int cnt = 0; cnt < DocumentTypeCount; cnt++)
                {
                    // String != compares by value, so separate string instances with the same text
                    // count as a match.
                    if (DocumentTypeId(cnt) != compDocGroup.DocumentTypeId(cnt))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        #endregion // public methods

        #region data fields

        /// <summary>
        /// Private and leaves _documentTypeIdList null. Any instance built through it throws on
        /// DocumentTypeCount or AddDocumentType.
        /// </summary>
        DocumentGroup()
        { }

        //This is the friendly Business id for the document group.
        string _Id;

        //Document group description
        string _description;

        //Is this document group active?
        bool _active;

        //This is a collection of the ids of the document types in this group.
        ArrayList _documentTypeIdList;

        #endregion
    }

    /// <summary>
    /// Holds the mail server and sender settings.
    /// </summary>
    public class EmailSettings
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EmailSettings"/> class.
        /// </summary>
        public EmailSettings()
		{
            // Server and SenderEmail start as empty strings rather than null. The SMTP fields
            // start as null and Port starts at 0.
            _server = _senderEmail = "";			
		}

        public string Server
        {
            get
            {
                return _server;
            }
            set
            {
                _server = value;
            }
        }

        public int Port
        {
            get
            {
                return _port;
            }
            set
            {
                _port = value;
            }
        }

        public string SenderEmail
        {
            get
            {
                return _senderEmail;
            }
            set
            {
                // Null is rejected here, while an empty or whitespace-only value is accepted and
                // stored as "".
                ArgumentValidator.ValidateNonNullReference(value, "value", "EmailSettings.set_SenderEmail");

                // Only SenderEmail is trimmed; the other string settings are stored exactly as
                // given.
                _senderEmail = value.Trim();  //remove trailing and leading whitespaces.
            }
        }

        public string SMTPServer
        {
            get
            {
                return _SMTPServer;
            }
            set
            {
                _SMTPServer = value;
            }
        }

        public string SMTPAccountName
        {
            get
            {
                return _SMTPAccountName;
            }
            set
            {
                _SMTPAccountName = value;
            }
        }

        public string SMTPAccountPassword
        {
            get
            {
                return _SMTPAccountPassword;
            }
            set
            {
                _SMTPAccountPassword = value;
            }
        }

        string _server;
        int _port;
        string _senderEmail;

        string _SMTPServer;
        string _SMTPAccountName;
        string _SMTPAccountPassword;
    }

}
