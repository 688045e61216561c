/*
 * Declares the invoice service: create with the header and its items, delete, and a lookup whose
 * list may be null.
 */
using Torleza.Modules.SLS.DataModels.Invoice;
using Torleza.Modules.SLS.DTOs.Invoice;

namespace Torleza.Modules.SLS.Services.Invoice
{
    public interface IInvoiceService
    {

        Task<int> CreateInvoiceAsync(DataModelsCreateInvoice invoice, List<DataModelsCreateInvoiceItem> items);
        Task<int> DeleteInvoiceAsync(DataModelsDeleteInvoice invoice);
        Task<List<DataModelsGetInvoice>?> GetInvoiceAsync(GetInvoiceRequest question);



    }
}
