/*
 * Declares asynchronous storage operations for receipt headers: insert, delete and query, with no
 * update method.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Torleza.Modules.RPA.DataModels.ReceiptCheque;
using Torleza.Modules.RPA.DataModels.ReceiptDraft;
using Torleza.Modules.RPA.DataModels.ReceiptHeader;
using Torleza.Modules.RPA.DataModels.ReceiptPos;
using Torleza.Modules.RPA.DTOs.ReceiptHeader;

namespace Torleza.Modules.RPA.Repositories.ReceiptHeader;

public interface IReceiptHeaderRepository
{
    /// <summary>
    /// Takes the header together with its cheque, draft and pos lists, so a receipt and all of its
    /// lines are passed in one call.
    /// </summary>
    Task<int> InsertReceiptHeaderAsync(DataModelsCreateReceiptHeader receiptHeader, List<DataModelsCreateReceiptCheque> cheques, List<DataModelsCreateReceiptDraft> drafts, List<DataModelsCreateReceiptPos> poses);
    Task<int> DeleteReceiptHeaderAsync(DataModelsDeleteReceiptHeader receiptHeader);
    Task<List<DataModelsGetReceiptHeader>> GetReceiptHeaderAsync(GetReceiptHeaderRequest request);
}
