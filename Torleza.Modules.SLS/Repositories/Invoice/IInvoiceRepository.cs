/*
 * Declares invoice data access: insert takes the header and its item list together, delete takes a
 * delete model, and the lookup may return null.
 */
using Torleza.Modules.SLS.DataModels.Invoice;
using Torleza.Modules.SLS.DTOs.Invoice;

namespace Torleza.Modules.SLS.Repositories.Invoice
{
    public interface IInvoiceRepository
    {
        Task<int> InsertInvoiceAsync(DataModelsCreateInvoice Invoice, List<DataModelsCreateInvoiceItem> items);
        Task<int> DeleteInvoiceAsync(DataModelsDeleteInvoice Invoice);
        Task<List<DataModelsGetInvoice>?> GetInvoiceAsync(GetInvoiceRequest Invoice);

    }
}
