/*
 * Declares the service-level location query, which has the same signature as
 * ILocationRepository.GetLocationAsync: it takes a location request and returns a list of location
 * data models.
 */
using Torleza.Modules.GNR.DataModels.Location;
using Torleza.Modules.GNR.DataModels.Grouping;
using Torleza.Modules.GNR.DTOs.Location;
using Torleza.Modules.GNR.DTOs.Grouping;

namespace Torleza.Modules.GNR.Services.Location
{
    public interface ILocationService
    {
        Task<List<DataModelsGetLocation>> GetLocationAsync(GetLocationRequest location);

    }
}
