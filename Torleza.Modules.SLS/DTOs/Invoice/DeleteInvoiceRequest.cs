/*
 * Wraps the key object naming the invoice a delete targets.
 */
using Torleza.Modules.SLS.DataModels.Invoice;

namespace Torleza.Modules.SLS.DTOs.Invoice
{
    public class DeleteInvoiceRequest
    {
        public DataModelsDeleteInvoice Invoice { get; set; }

    }
   
}
