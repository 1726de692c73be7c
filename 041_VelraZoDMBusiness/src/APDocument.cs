using System;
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
    /// Access to one accounts-payable invoice of the accounting suite, and the named files
    /// (new and history) its entry uses.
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
        /// The state of the invoice in the accounting suite. An invoice not yet entered is new;
        /// the others are read through the suite's invoice entity, which needs the suite's
        /// accounting connection.
        /// </summary>
        public InvoiceTable.StateType GetAPInvoiceState()
        {
            if (string.IsNullOrEmpty(_invoiceId))
                return InvoiceTable.StateType.NewInvoice;
            if (!(CurrentConnectionInfo.GetAccountingInfo() is AccountingConnectionInfo))
                throw new InvalidOperationException("No accounting company is open to look up invoice " + _invoiceId + " of vendor " + _vendorId + ".");
            // The invoice entity belongs to the accounting suite, which is not part of this product.
            throw new NotSupportedException("The accounting suite's invoice records are not available here.");
        }
    }
}
