/*
 * Contract with insert, update, delete and a request-filtered read; each write takes its own model
 * and returns an int.
 */
using Torleza.Modules.RPA.DTOs.Pos;
using Torleza.Modules.RPA.DataModels.Pos;

namespace Torleza.Modules.RPA.Repositories.Pos;

public interface IPosRepository
{
    Task<int> InsertPosAsync(DataModelsCreatePos pos);
    Task<int> UpdatePosAsync(DataModelsUpdatePos pos);
    Task<int> DeletePosAsync(DataModelsDeletePos pos);
    Task<List<DataModelsGetPos>> GetPosAsync(GetPosRequest request);
}
