/*
 * Declares a single asynchronous query that maps a grouping request to a list of grouping data
 * models.
 */
using Torleza.Modules.GNR.DataModels.Grouping;
using Torleza.Modules.GNR.DTOs.Grouping;

namespace Torleza.Modules.GNR.Repositories.Grouping
{
    public interface IGroupingRepository
    {
        Task<List<DataModelsGetGrouping>> GetGroupingAsync(GetGroupingRequest grouping);

    }
}
