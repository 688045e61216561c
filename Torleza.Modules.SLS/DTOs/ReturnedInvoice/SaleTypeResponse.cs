/*
 * Response whose SaleType list carries the returned-invoice records a lookup returns.
 */
using Torleza.Modules.SLS.DataModels.ReturnedInvoice;
using System.Collections.Generic;

namespace Torleza.Modules.SLS.DTOs.ReturnedInvoice
{
    public class SaleTypeResponse
    {
        public List<DataModelsGetReturnedInvoice> SaleType { get; set; }

    }
}
