/*
 * Declares one lookup that returns the sale types for a request as a list that may be null.
 */
using Torleza.Modules.SLS.DataModels.SaleType;
using Torleza.Modules.SLS.DTOs.SaleType;

namespace Torleza.Modules.SLS.Repositories.SaleType
{
    public interface ISaleTypeRepository
    {
        Task<List<DataModelsGetSaleType>?> GetSaleTypeAsync(GetSaleTypeRequest SaleType);
    }
}
