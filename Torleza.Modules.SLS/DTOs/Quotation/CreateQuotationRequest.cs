/*
 * Request body pairing one quotation header with the list of line items to create under it.
 */
using Torleza.Modules.SLS.DataModels.Quotation;
using System.Collections.Generic;

namespace Torleza.Modules.SLS.DTOs.Quotation
{
    public class CreateQuotationRequest
    {
        public DataModelsCreateQuotation Quotation { get; set; }
        public List<DataModelsCreateQuotationItem> QuotationItems { get; set; }
    }
   
}
