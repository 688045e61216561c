/*
 * Exposes bank lookup by handing each GetBankRequest straight to the injected repository and
 * returning its list unchanged; this layer adds no filtering, defaults or validation.
 */
using Torleza.Modules.RPA.DataModels.Bank;
using Torleza.Modules.RPA.DTOs.Bank;
using Torleza.Modules.RPA.Repositories.Bank;

namespace Torleza.Modules.RPA.Services.Bank
{
    public class BankService : IBankService
    {
        private readonly IBankRepository _bankRepository;

        public BankService(IBankRepository bankRepository)
        {
            _bankRepository = bankRepository;
        }

        public async Task<List<DataModelsGetBank>> GetBankAsync(GetBankRequest request)
        {
            return await _bankRepository.GetBankAsync(request);
        }
    }
}
