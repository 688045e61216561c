/*
 * Serves sale-type lookups by forwarding the request to an injected repository and returning its
 * list unchanged. Unlike the other sales services shown, it takes no settings.
 */
using Torleza.Modules.SLS.DTOs.SaleType;
using Torleza.Modules.SLS.Repositories.SaleType;

namespace Torleza.Modules.SLS.Services.SaleType
{
    public class SaleTypeService : ISaleTypeService
    {
        private readonly ISaleTypeRepository _SaleTypeRepository;

        public SaleTypeService(ISaleTypeRepository saleTypeRepository)
        {
            _SaleTypeRepository = saleTypeRepository;
        }

        public async Task<List<Torleza.Modules.SLS.DataModels.SaleType.DataModelsGetSaleType>> GetSaleTypeAsync(GetSaleTypeRequest question)
        {
            return await _SaleTypeRepository.GetSaleTypeAsync(question);
        }
    }
}
