/*
 * Forwards receipt header work to the injected repository: create hands over the header with its
 * cheque, draft and POS lists in one call, and delete and lookup pass straight through. Unlike the
 * payment service, no defaults are filled in, so rates, dates and audit fields reach the
 * repository exactly as the caller set them.
 */
using Torleza.Modules.RPA.DataModels.ReceiptCheque;
using Torleza.Modules.RPA.DataModels.ReceiptDraft;
using Torleza.Modules.RPA.DataModels.ReceiptHeader;
using Torleza.Modules.RPA.DataModels.ReceiptPos;
using Torleza.Modules.RPA.DTOs.ReceiptHeader;
using Torleza.Modules.RPA.Repositories.ReceiptHeader;

namespace Torleza.Modules.RPA.Services.ReceiptHeader
{
    public class ReceiptHeaderService : IReceiptHeaderService
    {
        private readonly IReceiptHeaderRepository _receiptHeaderRepository;

        public ReceiptHeaderService(IReceiptHeaderRepository receiptHeaderRepository)
        {
            _receiptHeaderRepository = receiptHeaderRepository;
        }

        public async Task<int> CreateReceiptHeaderAsync(DataModelsCreateReceiptHeader receiptHeader, List<DataModelsCreateReceiptCheque> cheques, List<DataModelsCreateReceiptDraft> drafts, List<DataModelsCreateReceiptPos> poses)
        {
            // The repository receives all four arguments together, so any split of the header from
            // its child lists happens there.
            return await _receiptHeaderRepository.InsertReceiptHeaderAsync(receiptHeader, cheques, drafts, poses);
        }

        public async Task<int> DeleteReceiptHeaderAsync(DataModelsDeleteReceiptHeader receiptHeader)
        {
            return await _receiptHeaderRepository.DeleteReceiptHeaderAsync(receiptHeader);
        }

        public async Task<List<DataModelsGetReceiptHeader>> GetReceiptHeaderAsync(GetReceiptHeaderRequest request)
        {
            return await _receiptHeaderRepository.GetReceiptHeaderAsync(request);
        }
    }
}
