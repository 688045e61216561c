/*
 * Creates, deletes and reads returned sale invoices by passing each call to an injected
 * repository. Creation fills empty header fields from the configured defaults, in place on the
 * caller's object, before the insert. It follows the same rules as ordinary invoices: numeric
 * fields that are null or not positive are replaced, and base-currency amounts are derived as
 * amount times Rate. The settings value is captured once in the constructor.
 */
using Microsoft.Extensions.Options;
using Torleza.Modules.SLS.DataModels.ReturnedInvoice;
using Torleza.Modules.SLS.DTOs.ReturnedInvoice;
using Torleza.Modules.SLS.Repositories.ReturnedInvoice;
using Torleza.Modules.Shared.Models;

namespace Torleza.Modules.SLS.Services.ReturnedInvoice
{
    public class ReturnedInvoiceService : IReturnedInvoiceService
    {
        private readonly IReturnedInvoiceRepository _returnedInvoiceRepository;
        private readonly TorlezaSettings _settings;

        public ReturnedInvoiceService(IReturnedInvoiceRepository returnedInvoiceRepository, IOptions<TorlezaSettings> options)
        {
            _returnedInvoiceRepository = returnedInvoiceRepository;
            _settings = options.Value;
        }

        public async Task<int> CreateReturnedInvoiceAsync(DataModelsCreateReturnedInvoice Invoice, List<DataModelsCreateReturnedInvoiceItem> items)
        {
            // Defaults are applied before the insert so the repository receives a complete header.
            // The items list is passed through unchanged.
            ApplyDefaultsIfEmpty(Invoice);

            return await _returnedInvoiceRepository.InsertReturnedInvoiceAsync(Invoice, items);
        }

        public async Task<int> DeleteReturnedInvoiceAsync(DataModelsDeleteReturnedInvoice Invoice)
        {
            return await _returnedInvoiceRepository.DeleteReturnedInvoiceAsync(Invoice);
        }

        public async Task<List<DataModelsGetReturnedInvoice>> GetReturnedInvoiceAsync(GetReturnedInvoiceRequest question)
        {
            return await _returnedInvoiceRepository.GetReturnedInvoiceAsync(question);
        }

        /// <summary>
        /// Rate is settled before the base amounts because each of them multiplies by it. A missing
        /// rate becomes 1, which leaves base amounts equal to the raw ones.
        /// </summary>
        private void ApplyDefaultsIfEmpty(DataModelsCreateReturnedInvoice Invoice)
        {
            var rate = 1;
            var d = _settings.Defaults;

            if (Invoice.FiscalYearRef is null or <= 0)
                Invoice.FiscalYearRef = d.FiscalYearRef;

            if (Invoice.SaleTypeRef is null or <= 0)
                Invoice.SaleTypeRef = d.SaleTypeRef;

            if (Invoice.CurrencyRef is null or <= 0)
                Invoice.CurrencyRef = d.CurrencyRef;

            if (Invoice.Creator is null or <= 0)
                Invoice.Creator = d.UserRef;

            // Only a null date is replaced, and it becomes today's date at midnight, local time.
            Invoice.Date ??= DateTime.Now.Date;

            if (Invoice.CurrencyRef is null or <= 0)
                Invoice.CurrencyRef = d.CurrencyRef;

            if (Invoice.Rate is null or <= 0)
                Invoice.Rate = rate;

            // Base-currency amounts are converted by Rate, as for invoices.
            if (Invoice.PriceInBaseCurrency is null or <= 0)
                Invoice.PriceInBaseCurrency = Invoice.Price * Invoice.Rate;

            // A positive base amount supplied by the caller is kept even if it differs from amount
            // times Rate.
            if (Invoice.DiscountInBaseCurrency is null or <= 0)
                Invoice.DiscountInBaseCurrency = Invoice.Discount * Invoice.Rate;

            if (Invoice.DutyInBaseCurrency is null or <= 0)
                Invoice.DutyInBaseCurrency = Invoice.Duty * Invoice.Rate;

            if (Invoice.TaxInBaseCurrency is null or <= 0)
                Invoice.TaxInBaseCurrency = Invoice.Tax * Invoice.Rate;

            if (Invoice.AdditionInBaseCurrency is null or <= 0)
                Invoice.AdditionInBaseCurrency = Invoice.Addition * Invoice.Rate;

            // SLRef is filled from the defaults in the same null-or-not-positive way.
            if (Invoice.SLRef is null or <= 0)
                Invoice.SLRef = d.SLRef;
        }
    }
}
