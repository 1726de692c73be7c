using System;
using System.Data;
using Sage.Business.CRE.Entities.PayableInvoices;
using Sage.Data.CRE;
using Sage.Diagnostics;
using VelraZo.DMCommon;

namespace VelraZo.DMBusiness
{
    /// <summary>
    /// A DM document seen as the image of an accounts-payable invoice: linking stores the vendor,
    /// the invoice and the linked flag on the document and saves it.
    /// </summary>
    public class APDocument
    {
        private readonly DMDocument _document;

        public APDocument(DMDocument document)
        {
            _document = document;
        }

        public DMDocument Document
        {
            get { return _document; }
        }

        /// <summary>Links the document to invoice invoiceId of vendor vendorId.</summary>
        public void Link(string vendorId, string invoiceId, string newNamedFile, string historyNamedFile)
        {
            ArgumentValidator.ValidateNonEmptyString(vendorId, "vendorId", "APDocument.Link");
            ArgumentValidator.ValidateNonEmptyString(invoiceId, "invoiceId", "APDocument.Link");
            _document.SetIndexValue(DMIndexNames.IndexAPVendorNumber, vendorId, true);
            _document.SetIndexValue(DMIndexNames.IndexDMInvoiceNumber, invoiceId, true);
            _document.SetIndexValue(DMIndexNames.IndexDMLinked, 1.0, true);
            _document.Save(false);
        }
    }

    /// <summary>
    /// Access to one accounts-payable invoice of the open company, and the named files (new and
    /// history) its entry uses.
    /// </summary>
    public class APEntityHelper
    {
        private readonly string _vendorId;
        private readonly string _invoiceId;

        public APEntityHelper(string vendorId, string invoiceId, string newNamedFile, string historyNamedFile, bool promptForNamedFiles)
        {
            _vendorId = vendorId;
            _invoiceId = invoiceId;
            NewNamedFile = newNamedFile;
            HistoryNamedFile = historyNamedFile;
        }

        public string NewNamedFile { get; private set; }
        public string HistoryNamedFile { get; private set; }

        /// <summary>True when the user cancelled the choice of named files.</summary>
        public bool NamedFileDialogCancel { get; private set; }

        /// <summary>
        /// The state of the invoice in the company's accounting data: pending while the new named
        /// file holds it (its REQUIRES_APPROVAL and DUPLICATE flags tell which pending state),
        /// posted once the history named file holds it, else new. Both named files are tables of
        /// the open company's data folder with the columns VENDOR and INVOICE.
        /// </summary>
        public InvoiceTable.StateType GetAPInvoiceState()
        {
            if (string.IsNullOrEmpty(_invoiceId))
                return InvoiceTable.StateType.NewInvoice;
            IConnectionInfo company = CurrentConnectionInfo.GetAccountingInfo();
            if (!(company is AccountingConnectionInfo))
                throw new InvalidOperationException("No accounting company is open to look up invoice " + _invoiceId + " of vendor " + _vendorId + ".");
            IDataBridge data = new DataAccessor(company).DataBridge;
            DataRow pending = FindInvoice(data, NewNamedFile);
            if (pending != null)
            {
                if (true.Equals(pending["REQUIRES_APPROVAL"]))
                    return InvoiceTable.StateType.PendingInvoiceRequiresApproval;
                if (true.Equals(pending["DUPLICATE"]))
                    return InvoiceTable.StateType.PendingInvoiceDuplicate;
                return InvoiceTable.StateType.PendingInvoice;
            }
            if (FindInvoice(data, HistoryNamedFile) != null)
                return InvoiceTable.StateType.PostedInvoice;
            return InvoiceTable.StateType.NewInvoice;
        }

        /// <summary>The row of this invoice in the named file; null when it holds none or no file is named.</summary>
        private DataRow FindInvoice(IDataBridge data, string namedFile)
        {
            if (string.IsNullOrEmpty(namedFile))
                return null;
            foreach (DataRow row in data.ExecuteScan(namedFile, "", null, null, null, null, LockAction.None, "").Rows)
            {
                if (Convert.ToString(row["VENDOR"]) == _vendorId && Convert.ToString(row["INVOICE"]) == _invoiceId)
                    return row;
            }
            return null;
        }
    }
}
