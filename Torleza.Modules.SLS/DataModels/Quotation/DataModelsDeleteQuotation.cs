/*
 * Delete key for a quotation: a nullable Number and QuotationId.
 */
namespace Torleza.Modules.SLS.DataModels.Quotation
{
    public class DataModelsDeleteQuotation
    {
        public int? Number { get; set; }
        public int? QuotationId { get; set; }
        
    }
}
