/*
 * Delete key for a returned invoice: nullable Number, QuotationId and ReturnedInvoiceID.
 */
namespace Torleza.Modules.SLS.DataModels.ReturnedInvoice
{
    public class DataModelsDeleteReturnedInvoice
    {
        public int? Number { get; set; }
        public int? QuotationId { get; set; }
        public int? ReturnedInvoiceID { get; set; }
    }
}
