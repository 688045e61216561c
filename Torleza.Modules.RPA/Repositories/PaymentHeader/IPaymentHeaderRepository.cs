/*
 * Contract for payment headers with no update method. The insert takes the header together with
 * nullable lists of cheques and drafts. The read returns headers whose models carry their own
 * cheque and draft lists.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Torleza.Modules.RPA.DataModels.PaymentCheque;
using Torleza.Modules.RPA.DataModels.PaymentDraft;
using Torleza.Modules.RPA.DataModels.PaymentHeader;
using Torleza.Modules.RPA.DTOs.PaymentHeader;

namespace Torleza.Modules.RPA.Repositories.PaymentHeader
{
    public interface IPaymentHeaderRepository
    {
        Task<int> InsertPaymentAsync(DataModelsCreatePaymentHeader payment, List<DataModelsCreatePaymentCheque>? cheques, List<DataModelsCreatePaymentDraft>? drafts);
        Task<int> DeletePaymentAsync(DataModelsDeletePaymentHeader payment);
        Task<List<DataModelsGetPaymentHeader>> GetPaymentAsync(GetPaymentRequest request);
    }
}
