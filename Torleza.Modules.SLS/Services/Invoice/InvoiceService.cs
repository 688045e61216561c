/*
 * Creates, deletes and reads sale invoices by passing each call to an injected invoice repository.
 * Only creation does work of its own: it fills empty header fields from the configured defaults,
 * in place on the caller's object, before the insert. The settings value is captured once in the
 * constructor and shared by every call on this instance.
 */
using Microsoft.Extensions.Options;
using Torleza.Modules.SLS.DataModels.Invoice;
using Torleza.Modules.SLS.DTOs.Invoice;
using Torleza.Modules.SLS.Repositories.Invoice;
using Torleza.Modules.Shared.Models;

namespace Torleza.Modules.SLS.Services.Invoice
{
    public class InvoiceService : IInvoiceService
    {
        private readonly IInvoiceRepository _InvoiceRepository;
        private readonly TorlezaSettings _settings;

        public InvoiceService(IInvoiceRepository invoiceRepository, IOptions<TorlezaSettings> options)
        {
            _InvoiceRepository = invoiceRepository;
            _settings = options.Value;
        }

        public async Task<int> CreateInvoiceAsync(DataModelsCreateInvoice Invoice, List<DataModelsCreateInvoiceItem> items)
        {
            // Defaults must be applied before the insert so the repository receives a complete
            // header. The items list is passed through untouched.
            ApplyDefaultsIfEmpty(Invoice);

            return await _InvoiceRepository.InsertInvoiceAsync(Invoice, items);
        }

        public async Task<int> DeleteInvoiceAsync(DataModelsDeleteInvoice Invoice)
        {
            return await _InvoiceRepository.DeleteInvoiceAsync(Invoice);
        }

        public async Task<List<DataModelsGetInvoice>> GetInvoiceAsync(GetInvoiceRequest question)
        {
            return await _InvoiceRepository.GetInvoiceAsync(question);
        }

        /// <summary>
        /// A numeric field counts as empty when it is null or not positive, so a zero or negative
        /// reference is replaced too. Rate is settled before the base-currency amounts because each
        /// of them multiplies by it.
        /// </summary>
        private void ApplyDefaultsIfEmpty(DataModelsCreateInvoice Invoice)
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

            // A missing rate becomes 1, so the base-currency amounts below equal the raw amounts.
            if (Invoice.Rate is null or <= 0)
                Invoice.Rate = rate;

            // Converts the amount by Rate, so with a rate of 3 and a price of 100 the base price
            // is 300.
            if (Invoice.PriceInBaseCurrency is null or <= 0)
                Invoice.PriceInBaseCurrency = Invoice.Price * Invoice.Rate;

            // Each base amount is derived only when it is null or not positive. A positive value
            // supplied by the caller is kept even if it differs from amount times Rate.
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
