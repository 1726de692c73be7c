/*
 * Two plain data holders with no behavior of their own. DocStateWithInvoice carries invoice status
 * flags, rights flags and two file names, and ServerResponse carries four strings. Every property
 * reads or writes its private field directly with no validation, so other code can fill and read
 * them in any order.
 */
using System.Windows.Forms;
using System.Xml.XPath;


using Sage.Windows.Forms;

namespace VelraZo.DMPresentation
{
    /// <summary>
    /// The eight flags start false, so a new instance reports no invoice state and no rights until
    /// each property is set explicitly.
    /// </summary>
    public class DocStateWithInvoice
    {
        private bool _isNewInvoice=false;
        private bool _isPendingInvoice=false;
        private bool _isInvoiceLinked=false;
        private bool _isInvoiceNewlyLinked=false;
        private bool _isInvoiceNewlyLinkedWithRealInvoice=false;
        private bool _hasCreateRights=false;
        private bool _hasEditRights=false;
        private bool _hasLinkRights=false;
        /// <summary>
        /// Both names start as empty strings, not null, but the setters store any value as given,
        /// including null, so readers can't rely on the default once a set has happened.
        /// </summary>
        private string _newNamedFile="";
        private string _historyNamedFile="";

        /// <summary>
        /// The constructor does nothing; all defaults come from the field initializers above.
        /// </summary>
        public DocStateWithInvoice()
        {
        }
        public bool IsNewInvoice
        {
            get{return _isNewInvoice;}
            set{_isNewInvoice=value;}
        }
        public bool IsPendingInvoice
        {
            get{return _isPendingInvoice;}
            set{_isPendingInvoice=value;}
        }
        public bool IsInvoiceLinked
        {
            get{return _isInvoiceLinked;}
            set{_isInvoiceLinked=value;}
        }
        public bool IsInvoiceNewlyLinked
        {
            get{return _isInvoiceNewlyLinked;}
            set{_isInvoiceNewlyLinked=value;}
        }
        public bool IsInvoiceNewlyLinkedWithRealInvoice
        {
            get{return _isInvoiceNewlyLinkedWithRealInvoice;}
            set{_isInvoiceNewlyLinkedWithRealInvoice=value;}
        }
        public bool HasCreateRights
        {
            get{return _hasCreateRights;}
            set{_hasCreateRights=value;}
        }
        public bool HasEditRights
        {
            get{return _hasEditRights;}
            set{_hasEditRights=value;}
        }
        public bool HasLinkRights
        {
            get{return _hasLinkRights;}
            set{_hasLinkRights=value;}
        }
        public string NewNamedFile
        {
            get{return _newNamedFile;}
            set{_newNamedFile=value;}
        }
        public string HistoryNamedFile
        {
            get{return _historyNamedFile;}
            set{_historyNamedFile=value;}
        }
    }

    /// <summary>
    /// Internal, so only code in this assembly can create or read it. All four values start as
    /// string.Empty, and the setters store whatever they are given unchanged.
    /// </summary>
    internal class ServerResponse
    {
        private string _msgStatus=string.Empty;
        private string _msgResponseMTD=string.Empty;
        private string _newVendorId=string.Empty;
        private string _newInvoiceId=string.Empty;

        public ServerResponse()
        {
        }
        public string MessageStatus
        {
            get{return _msgStatus;}
            set{_msgStatus=value;}
        }
        public string MessageResponseMTD
        {
            get{return _msgResponseMTD;}
            set{_msgResponseMTD=value;}
        }
        public string NewVendorId
        {
            get{return _newVendorId;}
            set{_newVendorId=value;}
        }
        public string NewInvoiceId
        {
            get{return _newInvoiceId;}
            set{_newInvoiceId=value;}
        }
    }
}
