/*
 * Creates, deletes, reads and converts sale quotations, handing storage and the
 * quotation-to-invoice step to an injected repository. Creation first fills empty header fields
 * from the configured defaults, including an expiration date counted from now.
 * CalculateAndFillFinancials derives per-item row numbers and amounts from quantities, fees and
 * rates. It then builds header totals from those item values.
 */
using Microsoft.Extensions.Options;
using Torleza.Modules.SLS.DataModels.Quotation;
using Torleza.Modules.SLS.DTOs.Quotation;
using Torleza.Modules.SLS.Repositories.Quotation;
using Torleza.Modules.Shared.Models;

namespace Torleza.Modules.SLS.Services.Quotation
{
    public class QuotationService : IQuotationService
    {
        private readonly IQuotationRepository _quotationRepository;
        private readonly TorlezaSettings _settings;

        public QuotationService(IQuotationRepository quotationRepository,
                                 IOptions<TorlezaSettings> options)
        {
            _quotationRepository = quotationRepository;
            _settings = options.Value;
        }

        public async Task<int> CreateQuotationAsync(DataModelsCreateQuotation quotation, List<DataModelsCreateQuotationItem> items)
        {
            // Only header defaults are applied here. The items reach the repository as the caller
            // supplied them.
            ApplyDefaultsIfEmpty(quotation);

            return await _quotationRepository.InsertQuotationAsync(quotation, items);
        }

        public async Task<int> DeleteQuotationAsync(DataModelsDeleteQuotation quotation)
        {
            return await _quotationRepository.DeleteQuotationAsync(quotation);
        }

        public async Task<List<DataModelsGetQuotation>> GetQuotationAsync(GetQuotationRequest question)
        {
            return await _quotationRepository.GetQuotationAsync(question);
        }

        /// <summary>
        /// The conversion to an invoice is done entirely by the repository. Its int result is
        /// returned as is.
        /// </summary>
        public async Task<int> QuotationToInvoiceAsync(GetQuotationRequest quotation)
        {
            return await _quotationRepository.QuotationToInvoiceAsync(quotation);
        }

        private void ApplyDefaultsIfEmpty(DataModelsCreateQuotation quotation)
        {
            var rate = 1;
            var d = _settings.Defaults;

            if (quotation.FiscalYearRef is null or <= 0)
                quotation.FiscalYearRef = d.FiscalYearRef;

            if (quotation.SaleTypeRef is null or <= 0)
                quotation.SaleTypeRef = d.SaleTypeRef;

            if (quotation.CurrencyRef is null or <= 0)
                quotation.CurrencyRef = d.CurrencyRef;

            if (quotation.Creator is null or <= 0)
                quotation.Creator = d.UserRef;

            // Unlike invoices, a defaulted quotation date keeps the current time of day rather
            // than midnight.
            quotation.Date ??= DateTime.Now;

            // ExpirationDate is always overwritten, even when supplied. With ExpirationDay set to
            // 30, it becomes exactly 30 days after this moment.
            quotation.ExpirationDate = DateTime.Now.AddDays(d.ExpirationDay);

            if (quotation.CurrencyRef is null or <= 0)
                quotation.CurrencyRef = d.CurrencyRef;

            if (quotation.Rate is null or <= 0)
                quotation.Rate = rate;

            // Converts by Rate, as for invoices.
            if (quotation.PriceInBaseCurrency is null or <= 0)
                quotation.PriceInBaseCurrency = quotation.Price * quotation.Rate;

            if (quotation.DiscountInBaseCurrency is null or <= 0)
                quotation.DiscountInBaseCurrency = quotation.Discount * quotation.Rate;

            if (quotation.DutyInBaseCurrency is null or <= 0)
                quotation.DutyInBaseCurrency = quotation.Duty * quotation.Rate;

            if (quotation.TaxInBaseCurrency is null or <= 0)
                quotation.TaxInBaseCurrency = quotation.Tax * quotation.Rate;

            if (quotation.AdditionInBaseCurrency is null or <= 0)
                quotation.AdditionInBaseCurrency = quotation.Addition * quotation.Rate;
        }

        /// <summary>
        /// Items are computed first because every header total is summed from item values. All
        /// amounts round to four decimals, with halves rounded away from zero.
        /// </summary>
        private void CalculateAndFillFinancials(DataModelsCreateQuotation quotation, List<DataModelsCreateQuotationItem> items)
        {
            // A null or non-positive Rate falls back to 1, which makes base-currency amounts equal
            // the local ones.
            decimal rate = quotation.Rate ?? 1m;
            if (rate <= 0) rate = 1.0000000000000000m;

            int rowIndex = 1;
            foreach (var item in items)
            {
                // Rows are renumbered 1, 2, 3 in list order, replacing any given RowID.
                item.RowID = rowIndex++;
                item.Rate = rate;
                // Example: quantity 3 at fee 12.5 gives a price of 37.5.
                item.Price = Math.Round(item.Quantity * item.Fee, 4, MidpointRounding.AwayFromZero);

                decimal customerDiscountRate = item.CustomerDiscountRate ?? 0m;
                // CustomerDiscountRate is a percentage, so a rate of 10 on 37.5 gives a discount
                // of 3.75.
                item.CustomerDiscount = Math.Round(item.Price * (customerDiscountRate / 100m), 4, MidpointRounding.AwayFromZero);

                item.Discount = item.CustomerDiscount ?? 0m;

                decimal taxableBase = item.Price - item.Discount;
                // TaxRate and DutyRate are used as fractions, not percentages, on the price after
                // discount. A TaxRate of 0.09 on 33.75 gives 3.0375.
                item.Tax = Math.Round(taxableBase * (item.TaxRate ?? 0m), 4, MidpointRounding.AwayFromZero);
                item.Duty = Math.Round(taxableBase * (item.DutyRate ?? 0m), 4, MidpointRounding.AwayFromZero);
                // Addition is always zero for computed items.
                item.Addition = 0.0000m;

                // Each base amount is the already rounded local amount times rate, rounded again.
                item.PriceInBaseCurrency = Math.Round(item.Price * rate, 4, MidpointRounding.AwayFromZero);
                item.DiscountInBaseCurrency = Math.Round(item.Discount * rate, 4, MidpointRounding.AwayFromZero);
                item.TaxInBaseCurrency = Math.Round(item.Tax * rate, 4, MidpointRounding.AwayFromZero);
                item.DutyInBaseCurrency = Math.Round(item.Duty * rate, 4, MidpointRounding.AwayFromZero);
                item.AdditionInBaseCurrency = Math.Round(item.Addition * rate, 4, MidpointRounding.AwayFromZero);

                decimal itemNetLocal = item.Price - item.Discount + item.Tax + item.Duty + item.Addition;
                // NetPrice is expressed in base currency. Example: 37.5 - 3.75 + 3.0375 = 36.7875,
                // and at rate 2 this gives 73.575.
                item.NetPrice = Math.Round(itemNetLocal * rate, 4, MidpointRounding.AwayFromZero);
                // Used quantity starts at zero for every item.
                item.UsedQuantity = default(decimal);
            }

            // Header local totals are plain sums of item values, so an empty list yields zeros.
            quotation.Price = items.Sum(i => i.Price);
            quotation.Discount = items.Sum(i => i.Discount);
            quotation.Tax = items.Sum(i => i.Tax);
            quotation.Duty = items.Sum(i => i.Duty);
            quotation.Addition = items.Sum(i => i.Addition);

            quotation.PriceInBaseCurrency = items.Sum(i => i.PriceInBaseCurrency);
            quotation.DiscountInBaseCurrency = items.Sum(i => i.DiscountInBaseCurrency);
            quotation.TaxInBaseCurrency = items.Sum(i => i.TaxInBaseCurrency);
            quotation.DutyInBaseCurrency = items.Sum(i => i.DutyInBaseCurrency);
            quotation.AdditionInBaseCurrency = items.Sum(i => i.AdditionInBaseCurrency);

            decimal netLocal = quotation.Price - quotation.Discount + quotation.Tax + quotation.Duty + quotation.Addition;
            // The header net is rounded once from summed local amounts, so it can differ in the
            // last place from the sum of item NetPrice values.
            quotation.NetPrice = Math.Round(netLocal * rate, 4, MidpointRounding.AwayFromZero);
        }
    }
}
