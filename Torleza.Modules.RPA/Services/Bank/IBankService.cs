/*
 * Declares a bank lookup with the same signature as IBankRepository.GetBankAsync.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Torleza.Modules.RPA.DataModels.Bank;
using Torleza.Modules.RPA.DTOs.Bank;

namespace Torleza.Modules.RPA.Services.Bank;

public interface IBankService
{
    Task<List<DataModelsGetBank>> GetBankAsync(GetBankRequest request);
}
