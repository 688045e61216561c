/*
 * Declares async insert, delete and filtered read of DL records; insert and delete each return an
 * int.
 */
using Torleza.Modules.ACC.DataModels.DL;
using Torleza.Modules.ACC.DTOs.DL;

namespace Torleza.Modules.ACC.Repositories.DL
{
    public interface IDLRepository
    {
        Task<int> InsertDLAsync(DataModelsCreateDL dl);
        Task<int> DeleteDLAsync(DataModelsDeleteDL dl);
        Task<List<DataModelsGetDL>> GetDLAsync(GetDLRequest request);
    }
}
