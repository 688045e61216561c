using Torleza.Modules.ACC.DataModels.DL;
using Torleza.Modules.ACC.DTOs.DL;

namespace Torleza.Modules.ACC.Services.DL;

/// <summary>
/// Contract for creating, deleting and listing detail ledger entries.
/// </summary>
public interface IDLService
{
    Task<int> CreateDLAsync(DataModelsCreateDL dl);
    Task<int> DeleteDLAsync(DataModelsDeleteDL dl);
    Task<List<DataModelsGetDL>?> GetDLAsync(GetDLRequest dl);
}
