/*
 * Declares an asynchronous lookup that takes a GetBankRequest and returns the matching bank
 * records as a list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Torleza.Modules.RPA.DataModels.Bank;
using Torleza.Modules.RPA.DTOs.Bank;

namespace Torleza.Modules.RPA.Repositories.Bank;

public interface IBankRepository
{
    Task<List<DataModelsGetBank>> GetBankAsync(GetBankRequest request);
}
