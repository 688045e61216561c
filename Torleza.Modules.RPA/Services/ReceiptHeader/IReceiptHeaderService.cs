/*
 * Declares create, delete and query operations for receipt headers. The parameter lists match
 * IReceiptHeaderRepository, with CreateReceiptHeaderAsync where the repository has
 * InsertReceiptHeaderAsync.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Torleza.Modules.RPA.DataModels.ReceiptCheque;
using Torleza.Modules.RPA.DataModels.ReceiptDraft;
using Torleza.Modules.RPA.DataModels.ReceiptHeader;
using Torleza.Modules.RPA.DataModels.ReceiptPos;
using Torleza.Modules.RPA.DTOs.ReceiptHeader;

namespace Torleza.Modules.RPA.Services.ReceiptHeader;

public interface IReceiptHeaderService
{
    /// <summary>
    /// Receives the header plus its cheque, draft and pos lists together, so one call covers a
    /// whole receipt.
    /// </summary>
    Task<int> CreateReceiptHeaderAsync(DataModelsCreateReceiptHeader receiptHeader, List<DataModelsCreateReceiptCheque> cheques, List<DataModelsCreateReceiptDraft> drafts, List<DataModelsCreateReceiptPos> poses);
    Task<int> DeleteReceiptHeaderAsync(DataModelsDeleteReceiptHeader receiptHeader);
    Task<List<DataModelsGetReceiptHeader>> GetReceiptHeaderAsync(GetReceiptHeaderRequest request);
}
