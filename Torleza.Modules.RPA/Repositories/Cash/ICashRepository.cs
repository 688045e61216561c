/*
 * Declares asynchronous insert, update and delete operations for cash records, each returning an
 * int, plus a query filtered by GetCashRequest.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Torleza.Modules.RPA.DataModels.Cash;
using Torleza.Modules.RPA.DTOs.Cash;

namespace Torleza.Modules.RPA.Repositories.Cash;

public interface ICashRepository
{
    Task<int> InsertCashAsync(DataModelsCreateCash cash);
    Task<int> UpdateCashAsync(DataModelsUpdateCash cash);
    Task<int> DeleteCashAsync(DataModelsDeleteCash cash);
    Task<List<DataModelsGetCash>> GetCashAsync(GetCashRequest request);
}
