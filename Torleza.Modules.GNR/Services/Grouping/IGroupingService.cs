/*
 * Declares the service-level grouping query, which has the same signature as
 * IGroupingRepository.GetGroupingAsync.
 */
using Torleza.Modules.GNR.DataModels.Grouping;
using Torleza.Modules.GNR.DTOs.Grouping;

namespace Torleza.Modules.GNR.Services.Grouping
{
    public interface IGroupingService
    {
        Task<List<DataModelsGetGrouping>> GetGroupingAsync(GetGroupingRequest grouping);

    }
}
