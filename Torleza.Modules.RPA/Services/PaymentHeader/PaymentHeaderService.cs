/*
 * Fills in defaults on a payment header and then inserts it together with its cheque and draft
 * lists through one repository call; delete and lookup pass straight through. Audit users default
 * to the fixed value 1 here rather than a settings value, and the header object is changed in
 * place.
 */
using Microsoft.Extensions.Options;
using Torleza.Modules.RPA.DataModels.PaymentCheque;
using Torleza.Modules.RPA.DataModels.PaymentDraft;
using Torleza.Modules.RPA.DataModels.PaymentHeader;
using Torleza.Modules.RPA.DTOs.PaymentHeader;
using Torleza.Modules.RPA.Repositories.PaymentHeader;
using Torleza.Modules.Shared.Models;

namespace Torleza.Modules.RPA.Services.PaymentHeader
{
    public class PaymentHeaderService : IPaymentHeaderService
    {
        private readonly IPaymentHeaderRepository _paymentRepository;

        public PaymentHeaderService(IPaymentHeaderRepository paymentRepository)
        {
            _paymentRepository = paymentRepository;
        }

        public async Task<int> CreatePaymentAsync(DataModelsCreatePaymentHeader payment, List<DataModelsCreatePaymentCheque> cheques, List<DataModelsCreatePaymentDraft> drafts)
        {
            // Defaults are set before the insert so the repository never sees null amounts or
            // rates on the header; the cheque and draft lists are passed on as received.
            ApplyDefaultsIfEmpty(payment);
            return await _paymentRepository.InsertPaymentAsync(payment, cheques, drafts);
        }

        public async Task<int> DeletePaymentAsync(DataModelsDeletePaymentHeader payment)
        {
            return await _paymentRepository.DeletePaymentAsync(payment);
        }

        public async Task<List<DataModelsGetPaymentHeader>> GetPaymentAsync(GetPaymentRequest request)
        {
            return await _paymentRepository.GetPaymentAsync(request);
        }

        private void ApplyDefaultsIfEmpty(DataModelsCreatePaymentHeader payment)
        {

            if (payment.Date is null) payment.Date = DateTime.Now;
            if (payment.Creator is null or <= 0) payment.Creator = 1;
                if (payment.CreationDate is null) payment.CreationDate = DateTime.Now;
            if (payment.LastModifier is null or <= 0) payment.LastModifier = 1;
            if (payment.LastModificationDate is null) payment.LastModificationDate = DateTime.Now;
            if (payment.Version is null or <= 0) payment.Version = 1;
            if (payment.Rate is null or <= 0) payment.Rate = 1;
            if (payment.Discount is null) payment.Discount = 0;
            if (payment.TotalAmount is null) payment.TotalAmount = 0;
            if (payment.Amount is null) payment.Amount = 0;

            // These run after amounts and rate are defaulted, so the lifted multiplication never
            // meets null; with Amount 200 and Rate 3 an empty AmountInBaseCurrency becomes 600,
            // while a value already supplied is kept even if it disagrees.
            payment.AmountInBaseCurrency    ??= payment.Amount * payment.Rate;
            payment.TotalAmountInBaseCurrency     ??= payment.TotalAmount * payment.Rate;
            payment.DiscountInBaseCurrency  ??=payment.Discount * payment.Rate;
        }
    }
}
