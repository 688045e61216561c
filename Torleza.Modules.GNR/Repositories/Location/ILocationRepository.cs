/*
 * Declares a single asynchronous query that maps a location request to a list of location data
 * models.
 */
using Torleza.Modules.GNR.DataModels.Location;
using Torleza.Modules.GNR.DTOs.Location;

namespace Torleza.Modules.GNR.Repositories.Location
{
    public interface ILocationRepository
    {
        Task<List<DataModelsGetLocation>> GetLocationAsync(GetLocationRequest location);

    }
}
