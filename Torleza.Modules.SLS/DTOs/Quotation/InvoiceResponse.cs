/*
 * Response whose Quotations list carries the quotation records a lookup returns.
 */
using Torleza.Modules.SLS.DataModels.Quotation;
using System.Collections.Generic;

namespace Torleza.Modules.SLS.DTOs.Quotation
{
    public class InvoiceResponse
    {
        public List<DataModelsGetQuotation> Quotations { get; set; }

    }
}
