namespace Sage.Business.CRE.Entities.PayableInvoices
{
    /// <summary>The accounts-payable invoice records of the accounting database.</summary>
    public static class InvoiceTable
    {
        /// <summary>Where an invoice stands: not yet entered, pending (possibly awaiting approval or a duplicate), or posted.</summary>
        public enum StateType
        {
            NewInvoice,
            PendingInvoice,
            PendingInvoiceRequiresApproval,
            PendingInvoiceDuplicate,
            PostedInvoice
        }
    }
}
