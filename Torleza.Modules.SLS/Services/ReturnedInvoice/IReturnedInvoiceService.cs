/*
 * Declares the operations ReturnedInvoiceController calls. That controller reports integer results
 * above zero and non-empty lists as success, and anything else as 400.
 */
using Torleza.Modules.SLS.DataModels.ReturnedInvoice;
using Torleza.Modules.SLS.DTOs.ReturnedInvoice;

namespace Torleza.Modules.SLS.Services.ReturnedInvoice
{
    public interface IReturnedInvoiceService
    {

        Task<int> CreateReturnedInvoiceAsync(DataModelsCreateReturnedInvoice invoice, List<DataModelsCreateReturnedInvoiceItem> items);
        Task<int> DeleteReturnedInvoiceAsync(DataModelsDeleteReturnedInvoice invoice);
        Task<List<DataModelsGetReturnedInvoice>?> GetReturnedInvoiceAsync(GetReturnedInvoiceRequest question);



    }
}
