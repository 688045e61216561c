/*
 * Declares returned-invoice data access: insert takes the header with its item list in one call,
 * delete takes a delete model, and the lookup returns a list that may be null.
 */
using Torleza.Modules.SLS.DataModels.ReturnedInvoice;
using Torleza.Modules.SLS.DTOs.ReturnedInvoice;

namespace Torleza.Modules.SLS.Repositories.ReturnedInvoice
{
    public interface IReturnedInvoiceRepository
    {
        Task<int> InsertReturnedInvoiceAsync(DataModelsCreateReturnedInvoice Invoice, List<DataModelsCreateReturnedInvoiceItem> items);
        Task<int> DeleteReturnedInvoiceAsync(DataModelsDeleteReturnedInvoice Invoice);
        Task<List<DataModelsGetReturnedInvoice>?> GetReturnedInvoiceAsync(GetReturnedInvoiceRequest Invoice);

    }
}
