/*
 * Forwards create, delete and list calls for detail ledger entries to the injected repository one
 * to one, returning the repository's int or list unchanged.
 */
using Torleza.Modules.ACC.DataModels.DL;
using Torleza.Modules.ACC.DTOs.DL;
using Torleza.Modules.ACC.Repositories.DL;

namespace Torleza.Modules.ACC.Services.DL;

public class DLService : IDLService
{
    private readonly IDLRepository _dlRepository;


    public DLService(IDLRepository dlRepository)
    {
        _dlRepository = dlRepository;
    }

    public async Task<int> CreateDLAsync(DataModelsCreateDL dl)
    {
        return await _dlRepository.InsertDLAsync(dl);
    }
    public async Task<int> DeleteDLAsync(DataModelsDeleteDL dl)
    {
        return await _dlRepository.DeleteDLAsync(dl);
    }


    /// <summary>
    /// A null list from the repository is passed on to the caller as is.
    /// </summary>
    public async Task<List<DataModelsGetDL>?> GetDLAsync(GetDLRequest request)
    {
        return await _dlRepository.GetDLAsync(request);
    }
}
