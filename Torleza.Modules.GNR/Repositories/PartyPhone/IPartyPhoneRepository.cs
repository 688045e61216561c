using Torleza.Modules.GNR.DataModels.PartyPhone;
using Torleza.Modules.GNR.DTOs.PartyPhone;

namespace Torleza.Modules.GNR.Repositories.PartyPhone
{
    /// <summary>
    /// Phone contract with query, create and delete, mirroring the address contract.
    /// </summary>
    public interface IPartyPhoneRepository
    {
        /// <summary>
        /// The request DTO filters the query; expect an empty list rather than assuming rows.
        /// </summary>
        Task<List<DataModelsGetPartyPhone>> GetPartyPhoneAsync(GetPartyPhoneRequest PartyPhone);
        Task<int> CreatePartyPhoneAsync(DataModelsCreatePartyPhone PartyPhone);
        Task<int> DeletePartyPhoneAsync(DataModelsDeletePartyPhone PartyPhone);

    }
}
