/*
 * Declares quotation data access: insert of a header with its items, delete, a lookup whose list
 * may be null, and conversion to an invoice that reuses the lookup request type.
 */
using Torleza.Modules.SLS.DataModels.Quotation;
using Torleza.Modules.SLS.DTOs.Quotation;

namespace Torleza.Modules.SLS.Repositories.Quotation
{
    public interface IQuotationRepository
    {
        Task<int> InsertQuotationAsync(DataModelsCreateQuotation quotation, List<DataModelsCreateQuotationItem> items);
        Task<int> DeleteQuotationAsync(DataModelsDeleteQuotation quotation);
        Task<List<DataModelsGetQuotation>?> GetQuotationAsync(GetQuotationRequest quotation);
        Task<int> QuotationToInvoiceAsync(GetQuotationRequest quotation);
    }
}
