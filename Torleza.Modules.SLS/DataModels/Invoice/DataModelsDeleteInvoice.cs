namespace Torleza.Modules.SLS.DataModels.Invoice
{
    /// <summary>
    /// Delete key. Both are nullable; Delete needs InvoiceId or Number to be positive, and InvoiceId
    /// is checked first.
    /// </summary>
    public class DataModelsDeleteInvoice
    {
        public int? Number { get; set; }
        /// <summary>
        /// Not checked by the controller before the service call.
        /// </summary>
        public int? QuotationId { get; set; }
        public int? InvoiceId { get; set; }
    }
}
