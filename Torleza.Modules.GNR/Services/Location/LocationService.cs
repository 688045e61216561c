/*
 * Delegates location lookups to an injected repository, returning its list of results directly
 * without validating the request or reshaping the output.
 */
using Torleza.Modules.GNR.DataModels.Location;
using Torleza.Modules.GNR.DTOs.Location;
using Torleza.Modules.GNR.Repositories.Location;

namespace Torleza.Modules.GNR.Services.Location
{
    public class LocationService : ILocationService
    {
        private readonly ILocationRepository _LocationRepository;

        public LocationService(ILocationRepository LocationRepository)
        {
            _LocationRepository = LocationRepository;
        }

        /// <summary>
        /// Exceptions from the repository propagate through the await to the caller.
        /// </summary>
        public async Task<List<DataModelsGetLocation>> GetLocationAsync(GetLocationRequest location)
        {
            return await _LocationRepository.GetLocationAsync(location);
        }
    }
}
