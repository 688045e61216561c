/*
 * Hands party reads, creations and deletions to an injected repository. On creation it first
 * rewrites the caller's model in place, nulling placeholder text and filling defaults from
 * application settings.
 */
using Microsoft.Extensions.Options;
using Torleza.Modules.GNR.DataModels.Party;
using Torleza.Modules.GNR.DTOs.Party;
using Torleza.Modules.GNR.Repositories.Party;
using Torleza.Modules.Shared.Models;

namespace Torleza.Modules.GNR.Services.Party
{
    public class PartyService : IPartyService
    {
        private readonly IPartyRepository _PartyRepository;

        private readonly TorlezaSettings _settings;

        public PartyService(IPartyRepository PartyRepository, IOptions<TorlezaSettings> options)
        {
            _PartyRepository = PartyRepository;
            _settings = options.Value;
        }

        public async Task<List<DataModelsGetParty>> GetPartyAsync(GetPartyRequest party)
        {
            return await _PartyRepository.GetPartyAsync(party);
        }

        public async Task<int> CreatePartyAsync(DataModelsCreateParty party)
        {
            // Must run before the repository call, since the repository receives the same object
            // the defaults were written into.
            ApplyDefaultsIfEmpty(party);
            return await _PartyRepository.CreatePartyAsync(party);
        }

        public async Task<int> DeletePartyAsync(DataModelsDeleteParty party)
        {
            return await _PartyRepository.DeletePartyAsync(party);
        }

        private void ApplyDefaultsIfEmpty(DataModelsCreateParty party)
        {
            var def = _settings.Defaults;

            // Zero or negative creator IDs count as missing, so Creator = 0 becomes def.UserRef.
            if (party.Creator is null || party.Creator <= 0)
                party.Creator = def.UserRef;

            // Null, empty, a single space, and the words string or null in three casings all count
            // as absent. Other whitespace, such as two spaces, is kept.
            if (party.EconomicCode is null or "" or "string" or "String" or "STRING" or "null" or "Null" or "NULL" or " ")
                party.EconomicCode = null;

            if (party.IdentificationCode is null or "" or "string" or "String" or "STRING" or "null" or "Null" or "NULL" or " ")
                party.IdentificationCode = null;

            if (party.RegistrationCode is null or "" or "string" or "String" or "STRING" or "null" or "Null" or "NULL" or " ")
                party.RegistrationCode = null;

            if (party.LastName is null or "" or "string" or "String" or "STRING" or "null" or "Null" or "NULL" or " ")
                party.LastName = null;

            // A phone is kept only at exactly 11 characters, so a 10-character value is set to
            // null.
            if (party.Phone is null or "" or "string" or "String" or "STRING" or "null" or "Null" or "NULL" or " "
                || party.Phone.Length != 11)
                party.Phone = null;
            // An address of 5 characters or fewer is dropped, and the zip code and location
            // reference are cleared with it even if they were set.
            if (party.Address is null or "" or "string" or "String" or "STRING" or "null" or "Null" or "NULL" or " "
                || party.Address.Length <= 5)
            {
                party.Address = null;
                party.ZipCode = null;
                party.LocationRef = null;
            }
            // Always overwrites the caller's value, falling back to NameFamily when the setting is
            // null.
            party.ConfigTypeParty = def.ConfigTypeParty ?? "NameFamily";
        }
    }
}
