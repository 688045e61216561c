using Torleza.Modules.ACC.DataModels.DL;
using Torleza.Modules.ACC.DTOs.DL;

namespace Torleza.Modules.ACC.Services.DL
{
    /// <summary>
    /// Detail account service behind DLController.
    /// Contract for creating, deleting and listing detail ledger entries.
    /// </summary>
    public interface IDLService
    {
        /// <summary>
        /// The controller treats a result greater than zero as success.
        /// </summary>
        Task<int> CreateDLAsync(DataModelsCreateDL dl);
        Task<int> DeleteDLAsync(DataModelsDeleteDL dl);
        Task<List<DataModelsGetDL>?> GetDLAsync(GetDLRequest request);
    }
}
