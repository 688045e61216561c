/*
 * Serves price-note item lookups by forwarding the request to an injected repository and returning
 * its rows. No defaults, filtering or calculation are applied on the way.
 */
using Microsoft.Extensions.Options;
using Torleza.Modules.SLS.DataModels.PriceNoteItem;
using Torleza.Modules.SLS.DTOs.PriceNoteItem;
using Torleza.Modules.SLS.Repositories.PriceNoteItem;
using Torleza.Modules.Shared.Models;

namespace Torleza.Modules.SLS.Services.PriceNoteItem
{
    public class PriceNoteItemService : IPriceNoteItemService
    {
        private readonly IPriceNoteItemRepository _priceNoteItemRepository;
        private readonly TorlezaSettings _settings;

        public PriceNoteItemService(IPriceNoteItemRepository priceNoteItemRepository, IOptions<TorlezaSettings> options)
        {
            _priceNoteItemRepository = priceNoteItemRepository;
            _settings = options.Value;
        }

        /// <summary>
        /// Returns whatever list the repository yields for the request.
        /// </summary>
        public async Task<List<DataModelsPriceNoteItem>> GetPriceNoteItemAsync(GetPriceNoteItemRequest question)
        {
            return await _priceNoteItemRepository.GetPriceNoteItemAsync(question);
        }
    }
}
