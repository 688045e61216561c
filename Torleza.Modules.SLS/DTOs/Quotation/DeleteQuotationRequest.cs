/*
 * Wraps the number-or-id key naming the quotation a delete targets.
 */
using Torleza.Modules.SLS.DataModels.Quotation;

namespace Torleza.Modules.SLS.DTOs.Quotation
{
    public class DeleteQuotationRequest
    {
        public DataModelsDeleteQuotation Quotation { get; set; }

    }
   
}
