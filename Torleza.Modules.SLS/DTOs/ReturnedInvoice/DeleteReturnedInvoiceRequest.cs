/*
 * Wraps the key object naming the returned invoice a delete targets.
 */
using Torleza.Modules.SLS.DataModels.ReturnedInvoice;

namespace Torleza.Modules.SLS.DTOs.ReturnedInvoice
{
    public class DeleteReturnedInvoiceRequest
    {
        public DataModelsDeleteReturnedInvoice ReturnedInvoice { get; set; }

    }
}
