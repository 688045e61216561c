/*
 * Declares the operations QuotationController calls. That controller treats integer results above
 * zero, and non-null non-empty lists, as success, and answers 400 otherwise.
 */
using Torleza.Modules.SLS.DataModels.Quotation;
using Torleza.Modules.SLS.DTOs.Quotation;

namespace Torleza.Modules.SLS.Services.Quotation
{
    public interface IQuotationService
    {
        #region Quotation

        Task<int> CreateQuotationAsync(DataModelsCreateQuotation quotation, List<DataModelsCreateQuotationItem> items);
        Task<int> DeleteQuotationAsync(DataModelsDeleteQuotation quotation);
        Task<List<DataModelsGetQuotation>?> GetQuotationAsync(GetQuotationRequest question);
        Task<int> QuotationToInvoiceAsync(GetQuotationRequest question);
        #endregion
    }
}
