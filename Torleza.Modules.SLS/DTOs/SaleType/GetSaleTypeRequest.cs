/*
 * Declares the sale-type lookup filters, where SortDesc starts true and Take and Skip are nullable
 * longs, plus a response whose list holds GetSaleTypeRequest objects.
 */
using System.Collections.Generic;

namespace Torleza.Modules.SLS.DTOs.SaleType
{
    public class GetSaleTypeRequest
    {
        public int? Number { get; set; }
        public int? SaleTypeId { get; set; }

        public string SortBy { get; set; }
        public bool SortDesc { get; set; } = true;
        public long? Take { get; set; }
        public long? Skip { get; set; }
    }
    public class SaleTypeResponse
    {
        public List<GetSaleTypeRequest> SaleType { get; set; }
    
    }
}
