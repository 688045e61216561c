/*
 * Request body pairing one returned-invoice header with the list of its line items, held in
 * ReturnedInvoiceItem.
 */
using Torleza.Modules.SLS.DataModels.ReturnedInvoice;
using System.Collections.Generic;

namespace Torleza.Modules.SLS.DTOs.ReturnedInvoice
{
    public class CreateReturnedInvoiceRequest
    {
        public DataModelsCreateReturnedInvoice ReturnedInvoice { get; set; }
        public List<DataModelsCreateReturnedInvoiceItem> ReturnedInvoiceItem { get; set; }
    }
}
