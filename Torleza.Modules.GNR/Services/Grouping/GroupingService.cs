/*
 * Forwards grouping lookup requests to an injected repository and hands back the list it produces
 * as is, adding no checks or transformation.
 */
using Torleza.Modules.GNR.DataModels.Grouping;
using Torleza.Modules.GNR.DTOs.Grouping;
using Torleza.Modules.GNR.Repositories.Grouping;

namespace Torleza.Modules.GNR.Services.Grouping
{
    public class GroupingService : IGroupingService
    {
        private readonly IGroupingRepository _GroupingRepository;

        public GroupingService(IGroupingRepository GroupingRepository)
        {
            _GroupingRepository = GroupingRepository;
        }

        /// <summary>
        /// The request object is passed through untouched; any rules on its fields live in the
        /// repository.
        /// </summary>
        public async Task<List<DataModelsGetGrouping>> GetGroupingAsync(GetGroupingRequest grouping)
        {
            return await _GroupingRepository.GetGroupingAsync(grouping);
        }
    }
}
