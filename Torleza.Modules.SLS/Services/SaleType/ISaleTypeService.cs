/*
 * Declares the sale-type lookup used by SaleTypeController, which treats a null or empty list as a
 * failure.
 */
using Torleza.Modules.SLS.DataModels.SaleType;
using Torleza.Modules.SLS.DTOs.SaleType;

namespace Torleza.Modules.SLS.Services.SaleType
{
    public interface ISaleTypeService
    {
        #region SaleType

        Task<List<DataModelsGetSaleType>?> GetSaleTypeAsync(GetSaleTypeRequest question);
        #endregion
    }
}
