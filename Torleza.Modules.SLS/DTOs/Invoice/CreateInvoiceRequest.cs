/*
 * Request body pairing one invoice header with its list of line items for creation.
 */
using Torleza.Modules.SLS.DataModels.Invoice;
using System.Collections.Generic;

namespace Torleza.Modules.SLS.DTOs.Invoice
{
    public class CreateInvoiceRequest
    {
        public DataModelsCreateInvoice Invoice { get; set; }
        public List<DataModelsCreateInvoiceItem> InvoiceItems { get; set; }
    }
   
}
