/*
 * Response holding the list of invoice records returned by an invoice lookup.
 */
using Torleza.Modules.SLS.DataModels.Invoice;
using System.Collections.Generic;

namespace Torleza.Modules.SLS.DTOs.Invoice
{
    public class InvoiceResponse
    {
        public List<DataModelsGetInvoice> Invoices { get; set; }

    }
}
