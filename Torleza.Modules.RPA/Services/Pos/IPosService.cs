/*
 * Declares asynchronous create, update, delete and query operations for pos records. Each write
 * takes its own data model type and returns an int.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Torleza.Modules.RPA.DataModels.Pos;
using Torleza.Modules.RPA.DTOs.Pos;

namespace Torleza.Modules.RPA.Services.Pos;

public interface IPosService
{
    Task<int> CreatePosAsync(DataModelsCreatePos pos);
    Task<int> UpdatePosAsync(DataModelsUpdatePos pos);
    Task<int> DeletePosAsync(DataModelsDeletePos pos);
    Task<List<DataModelsGetPos>> GetPosAsync(GetPosRequest request);
}
