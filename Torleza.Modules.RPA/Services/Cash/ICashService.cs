/*
 * Declares create, update, delete and query operations for cash records. The signatures match
 * ICashRepository, with CreateCashAsync where the repository has InsertCashAsync.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Torleza.Modules.RPA.DataModels.Cash;
using Torleza.Modules.RPA.DTOs.Cash;

namespace Torleza.Modules.RPA.Services.Cash;

public interface ICashService
{
    Task<int> CreateCashAsync(DataModelsCreateCash cash);
    Task<int> UpdateCashAsync(DataModelsUpdateCash cash);
    Task<int> DeleteCashAsync(DataModelsDeleteCash cash);
    Task<List<DataModelsGetCash>> GetCashAsync(GetCashRequest request);
}
