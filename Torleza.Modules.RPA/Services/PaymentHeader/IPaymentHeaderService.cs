/*
 * Declares asynchronous create, delete and query operations for payment headers, with no update
 * method.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Torleza.Modules.RPA.DataModels.PaymentCheque;
using Torleza.Modules.RPA.DataModels.PaymentDraft;
using Torleza.Modules.RPA.DataModels.PaymentHeader;
using Torleza.Modules.RPA.DTOs.PaymentHeader;

namespace Torleza.Modules.RPA.Services.PaymentHeader;

public interface IPaymentHeaderService
{
    /// <summary>
    /// Takes the header with its cheque and draft lists in one call. Unlike the receipt methods, it
    /// has no pos list.
    /// </summary>
    Task<int> CreatePaymentAsync(DataModelsCreatePaymentHeader payment, List<DataModelsCreatePaymentCheque> cheques, List<DataModelsCreatePaymentDraft> drafts);
    Task<int> DeletePaymentAsync(DataModelsDeletePaymentHeader payment);
    Task<List<DataModelsGetPaymentHeader>> GetPaymentAsync(GetPaymentRequest request);
}
