/*
 * Turns incoming voucher headers and line items into entity models and hands them to the
 * repository, for both insert and update. Each conversion fills missing or non-positive header
 * values with fixed defaults and stamps user, fiscal year and timestamps from the injected
 * settings. For each item it clears placeholder or non-positive values, replaces the issuer entity
 * name with one of a fixed set of assembly-qualified type names, and numbers rows from 1. The
 * caller's item objects are changed in place during this. Delete and read calls go straight to the
 * repository.
 */
using Microsoft.Extensions.Options;
using Torleza.Modules.ACC.DataModels.Voucher;
using Torleza.Modules.ACC.DTOs.Voucher;
using Torleza.Modules.ACC.Models.Voucher;
using Torleza.Modules.ACC.Repositories.Voucher;
using Torleza.Modules.Shared.Models;

namespace Torleza.Modules.ACC.Services.Voucher;

public class VoucherService : IVoucherService
{
    private readonly IVoucherRepository _voucherRepository;
    /// <summary>
    /// Holds the settings value read from options.Value in the constructor; its Defaults supply the
    /// user, the fiscal year and the fallback SL account reference written into every converted
    /// voucher and item.
    /// </summary>
    private readonly TorlezaSettings _settings;

    public VoucherService(IVoucherRepository voucherRepository , IOptions<TorlezaSettings> options)
    {
        _voucherRepository = voucherRepository;
        _settings = options.Value;
    }

    /// <summary>
    /// Builds the header, converts the items in list order, and inserts both through one repository
    /// call whose int result is returned as is. A null items list throws at the foreach, and an
    /// empty one sends an empty item list. Example: a header with Number null, State 0 and Type -1
    /// gets Number 0, State 1 and Type 2, and a null Date becomes today's date at midnight.
    /// </summary>
    public async Task<int> CreateVoucherAsync(DataModelsVoucher voucher, List<DataModelsVoucherItem> items)
    {
        var defaults = _settings.Defaults;
        // now is read once, so CreationDate and LastModificationDate are equal and the default
        // Date falls on the same day; it is local time. Creator, LastModifier and FiscalYearRef
        // come only from settings, never from the request, and Version, IsMerged and
        // MergedIssuerSystem are fixed. Description_En receives the same text as Description, and
        // both are null when IsEmptyValue treats the text as a placeholder.
        var now = DateTime.Now;

        #region Convert DataModels To Model
        //****************** Voucher ************************
        Models.Voucher.Voucher voucherModel = new Models.Voucher.Voucher
        {
            VoucherId = voucher.VoucherId is > 0 ? voucher.VoucherId.Value : 0,
            Number = voucher.Number is > 0  ? voucher.Number.Value : 0 ,
            Date = voucher.Date ?? now.Date,
            ReferenceNumber = voucher.ReferenceNumber is > 0 ? voucher.ReferenceNumber.Value : 0,
            SecondaryNumber = voucher.SecondaryNumber is > 0 ? voucher.SecondaryNumber.Value : 0,

            State = voucher.State is > 0 ? voucher.State.Value : 1,
            Type =  voucher.Type is > 0 ? voucher.Type.Value : 2, 
            Description = IsEmptyValue(voucher.Description) ? null : voucher.Description ,
            Description_En = IsEmptyValue(voucher.Description) ? null : voucher.Description,
            DailyNumber = voucher.DailyNumber is > 0 ? voucher.DailyNumber.Value : 0,
            IssuerSystem = voucher.IssuerSystem is > 0 ? voucher.IssuerSystem.Value : 0 ,
            IsMerged = false ,
            MergedIssuerSystem = null,
            
            Version = 1 ,
            Creator = defaults.UserRef ,
            CreationDate = now ,
            LastModifier = defaults.UserRef ,
            LastModificationDate = now ,
            FiscalYearRef = defaults.FiscalYearRef ,
        };

        //****************** VoucherItems ************************
        int rowNumber = 1;
        
        // Collects the converted items in the same order as the input list.
        List<VoucherItem> voucherItems = [];

        // Each item is edited in place before conversion. Nullable amounts, the rate and the
        // references become null when they are zero or negative, while null stays null because an
        // is <= 0 pattern does not match null. Example: CurrencyRate 0 and CurrencyDebit -3 both
        // end as null, and an AccountSLRef of 0 becomes null here and then defaults.SLRef in the
        // model.
        foreach (DataModelsVoucherItem voucherItem in items)
        {
            
            // مدیریت ارز
            if (voucherItem.CurrencyRate is <= 0)
                voucherItem.CurrencyRate = null;
            
            // مدیریت حساب معین
            if (voucherItem.AccountSLRef is <=0 )
                voucherItem.AccountSLRef = null;
            
            // مدیریت واحد پولی
            if (voucherItem.CurrencyRef is <=0)
                voucherItem.CurrencyRef = null;
            
            // مدیریت بستانکار ارزی
            if(voucherItem.CurrencyCredit is <= 0)
                voucherItem.CurrencyCredit = null;
            
            // مدیریت بدهکار ارزی
            if(voucherItem.CurrencyDebit is <= 0)
                voucherItem.CurrencyDebit = null;
            

           // مدیریت شماره پیگیری
            switch (voucherItem.TrackingNumber)
            {
                // Only these exact spellings are cleared, since matching is case-sensitive and
                // whole-string. So "nULL" or two spaces are kept, unlike the case-insensitive,
                // any-whitespace test in IsEmptyValue.
                case "null":
                case "Null":
                case "NULL":
                case "String":
                case "STRING":
                case "string":
                case " ":
                case "":
                    voucherItem.TrackingNumber = null;
                    break;
            }
            
            // مدیریت نام موجودیت صادرکننده
            if (voucherItem.IssuerEntityName.Contains("Receipt") && !voucherItem.IssuerEntityName.Contains("Cheque"))
            {
                // Checks run in order and the first match wins; a name containing both
                // "Receipt" and "Cheque" is left to the cheque banking check. IssuerEntityName
                // must not be null, since Contains is called on it directly.
                voucherItem.IssuerEntityName = "SG.ReceiptAndPayment.ReceiptManagement.Common.DsReceipt, SG.ReceiptAndPayment.ReceiptManagement.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
            }else if (voucherItem.IssuerEntityName.Contains("Payment"))
            {
                // Example of the ordered checks: "ChequePayment" reaches this branch, while
                // "ReceiptCheque" falls through to the cheque banking branch because it contains
                // neither Payment nor Voucher.
                voucherItem.IssuerEntityName = "SG.ReceiptAndPayment.PaymentManagement.Common.DsPayment, SG.ReceiptAndPayment.PaymentManagement.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
            }else if (voucherItem.IssuerEntityName.Contains("Voucher"))
            {
                voucherItem.IssuerEntityName = "SG.Accounting.VoucherManagement.Common.DsVoucher, SG.Accounting.VoucherManagement.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
            }else if (voucherItem.IssuerEntityName.Contains("Cheque"))
            {
                voucherItem.IssuerEntityName = "SG.ReceiptAndPayment.ReceiptManagement.Common.dsReceiptChequeBanking, SG.ReceiptAndPayment.ReceiptManagement.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
            }else if (voucherItem.IssuerEntityName.Contains("Invoice"))
            {
                voucherItem.IssuerEntityName = "SG.Sales.InvoiceManagement.Common.DsInvoice, SG.Sales.InvoiceManagement.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
            }else if (voucherItem.IssuerEntityName.Contains("InventoryDelivery"))
            {
                voucherItem.IssuerEntityName = "SG.Inventory.InventoryOperations.Common.DsInventoryDelivery, SG.Inventory.InventoryOperations.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
            }
            else
            {
                // Any name matching none of the checks, including an empty string, gets the same
                // type name as the Voucher branch.
                voucherItem.IssuerEntityName = "SG.Accounting.VoucherManagement.Common.DsVoucher, SG.Accounting.VoucherManagement.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
            }

            // تبدیل به مدل موجودیت
            VoucherItem voucherItemModel = new VoucherItem
            {
                Description = voucherItem.Description,
                Version = 1 ,
                Description_En = voucherItem.Description , 
                CurrencyRef = voucherItem.CurrencyRef,
                CurrencyCredit = voucherItem.CurrencyCredit,
                CurrencyRate = voucherItem.CurrencyRate ,
                
                RowNumber = rowNumber,
                AccountSLRef = voucherItem.AccountSLRef is > 0 ? voucherItem.AccountSLRef.Value : defaults.SLRef,
                DLRef = voucherItem.DLRef,
                Debit = voucherItem.Debit,
                Credit = voucherItem.Credit,
                CurrencyDebit = voucherItem.CurrencyDebit,
                TrackingNumber = voucherItem.TrackingNumber,
                TrackingDate = voucherItem.TrackingDate,
                IssuerEntityName = voucherItem.IssuerEntityName,
                IssuerEntityRef = voucherItem.IssuerEntityRef,
                VoucherItemId = 0,
                VoucherRef = 0,
            };

         
            // The model takes AccountSLRef from settings when the item has none. It copies
            // Description into Description_En without the IsEmptyValue check used for the header,
            // and it sets VoucherItemId and VoucherRef to 0 rather than reading them from the
            // item.
            voucherItems.Add(voucherItemModel);
            // Row numbers follow list order, so three items get 1, 2 and 3.
            rowNumber = rowNumber + 1;
        }
        
        #endregion
        
        // The header and all items go to the repository in a single insert call.
        return await _voucherRepository.InsertVoucherAsync(voucherModel , voucherItems);
    }
    /// <summary>
    /// True for null, empty or whitespace-only text and for the placeholders "String" and "null" in
    /// any letter case. The null check runs first, so Equals is never called on null. Example:
    /// "NULL" gives true, but " string " gives false because the text is not trimmed.
    /// </summary>
    private static bool IsEmptyValue(string? value)
    {
        return string.IsNullOrWhiteSpace(value) || value.Equals("String", StringComparison.OrdinalIgnoreCase) || value.Equals("null", StringComparison.OrdinalIgnoreCase);
    }
    /// <summary>
    /// Builds the same header and item models as CreateVoucherAsync, with the same defaults and
    /// in-place edits of items, and passes them to the repository's update call. VoucherId comes
    /// from the request, or is 0 when it is missing or not positive. Version is 1, and Creator and
    /// CreationDate are set to the settings user and the current time here as well, as in creation.
    /// </summary>
    public async Task<int> UpdateVoucherAsync(DataModelsVoucher voucher, List<DataModelsVoucherItem> items)
    {
        var defaults = _settings.Defaults;
        var now = DateTime.Now;

        #region Convert DataModels To Model
        //****************** Voucher ************************
        Models.Voucher.Voucher voucherModel = new Models.Voucher.Voucher
        {
            VoucherId = voucher.VoucherId is > 0 ? voucher.VoucherId.Value : 0,
            Number = voucher.Number is > 0  ? voucher.Number.Value : 0 ,
            Date = voucher.Date ?? now.Date,
            ReferenceNumber = voucher.ReferenceNumber is > 0 ? voucher.ReferenceNumber.Value : 0,
            SecondaryNumber = voucher.SecondaryNumber is > 0 ? voucher.SecondaryNumber.Value : 0,

            State = voucher.State is > 0 ? voucher.State.Value : 1,
            Type =  voucher.Type is > 0 ? voucher.Type.Value : 2, 
            Description = IsEmptyValue(voucher.Description) ? null : voucher.Description ,
            Description_En = IsEmptyValue(voucher.Description) ? null : voucher.Description,
            DailyNumber = voucher.DailyNumber is > 0 ? voucher.DailyNumber.Value : 0,
            IssuerSystem = voucher.IssuerSystem is > 0 ? voucher.IssuerSystem.Value : 0 ,
            IsMerged = false ,
            MergedIssuerSystem = null,
            
            Version = 1 ,
            Creator = defaults.UserRef ,
            CreationDate = now ,
            LastModifier = defaults.UserRef ,
            LastModificationDate = now ,
            FiscalYearRef = defaults.FiscalYearRef ,
        };

        //****************** VoucherItems ************************
        int rowNumber = 1;
        
        List<VoucherItem> voucherItems = [];

        // Item handling matches CreateVoucherAsync step for step: non-positive values are nulled,
        // placeholder tracking numbers cleared, the issuer name replaced by the first matching
        // check, and rows renumbered from 1. IssuerEntityName must be non-null here too.
        foreach (DataModelsVoucherItem voucherItem in items)
        {
            
            // مدیریت ارز
            if (voucherItem.CurrencyRate is <= 0)
                voucherItem.CurrencyRate = null;
            
            // مدیریت حساب معین
            if (voucherItem.AccountSLRef is <=0 )
                voucherItem.AccountSLRef = null;
            
            // مدیریت واحد پولی
            if (voucherItem.CurrencyRef is <=0)
                voucherItem.CurrencyRef = null;
            
            // مدیریت بستانکار ارزی
            if(voucherItem.CurrencyCredit is <= 0)
                voucherItem.CurrencyCredit = null;
            
            // مدیریت بدهکار ارزی
            if(voucherItem.CurrencyDebit is <= 0)
                voucherItem.CurrencyDebit = null;
            

           // مدیریت شماره پیگیری
            switch (voucherItem.TrackingNumber)
            {
                case "null":
                case "Null":
                case "NULL":
                case "String":
                case "STRING":
                case "string":
                case " ":
                case "":
                    voucherItem.TrackingNumber = null;
                    break;
            }
            
            // مدیریت نام موجودیت صادرکننده
            if (voucherItem.IssuerEntityName.Contains("Receipt") && !voucherItem.IssuerEntityName.Contains("Cheque"))
            {
                voucherItem.IssuerEntityName = "SG.ReceiptAndPayment.ReceiptManagement.Common.DsReceipt, SG.ReceiptAndPayment.ReceiptManagement.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
            }else if (voucherItem.IssuerEntityName.Contains("Payment"))
            {
                voucherItem.IssuerEntityName = "SG.ReceiptAndPayment.PaymentManagement.Common.DsPayment, SG.ReceiptAndPayment.PaymentManagement.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
            }else if (voucherItem.IssuerEntityName.Contains("Voucher"))
            {
                voucherItem.IssuerEntityName = "SG.Accounting.VoucherManagement.Common.DsVoucher, SG.Accounting.VoucherManagement.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
            }else if (voucherItem.IssuerEntityName.Contains("Cheque"))
            {
                voucherItem.IssuerEntityName = "SG.ReceiptAndPayment.ReceiptManagement.Common.dsReceiptChequeBanking, SG.ReceiptAndPayment.ReceiptManagement.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
            }else if (voucherItem.IssuerEntityName.Contains("Invoice"))
            {
                voucherItem.IssuerEntityName = "SG.Sales.InvoiceManagement.Common.DsInvoice, SG.Sales.InvoiceManagement.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
            }else if (voucherItem.IssuerEntityName.Contains("InventoryDelivery"))
            {
                voucherItem.IssuerEntityName = "SG.Inventory.InventoryOperations.Common.DsInventoryDelivery, SG.Inventory.InventoryOperations.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
            }
            else
            {
                voucherItem.IssuerEntityName = "SG.Accounting.VoucherManagement.Common.DsVoucher, SG.Accounting.VoucherManagement.Common, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
            }

            // تبدیل به مدل موجودیت
            VoucherItem voucherItemModel = new VoucherItem
            {
                Description = voucherItem.Description,
                Version = 1 ,
                Description_En = voucherItem.Description , 
                CurrencyRef = voucherItem.CurrencyRef,
                CurrencyCredit = voucherItem.CurrencyCredit,
                CurrencyRate = voucherItem.CurrencyRate ,
                
                RowNumber = rowNumber,
                AccountSLRef = voucherItem.AccountSLRef is > 0 ? voucherItem.AccountSLRef.Value : defaults.SLRef,
                DLRef = voucherItem.DLRef,
                Debit = voucherItem.Debit,
                Credit = voucherItem.Credit,
                CurrencyDebit = voucherItem.CurrencyDebit,
                TrackingNumber = voucherItem.TrackingNumber,
                TrackingDate = voucherItem.TrackingDate,
                IssuerEntityName = voucherItem.IssuerEntityName,
                IssuerEntityRef = voucherItem.IssuerEntityRef,
                VoucherItemId = 0,
                VoucherRef = 0,
            };

         
            voucherItems.Add(voucherItemModel);
            rowNumber = rowNumber + 1;
        }
        
        #endregion
        
        // Returns the repository's int unchanged.
        return await _voucherRepository.UpdateVoucherAsync(voucherModel , voucherItems);
    }
    /// <summary>
    /// Delete and read go straight to the repository with no conversion or defaults.
    /// </summary>
    public async Task<int> DeleteVoucherAsync(DeleteVoucherRequest request)
    {
        return await _voucherRepository.DeleteVoucherAsync(request);
    }

    public async Task<List<DataModelsVoucher>> GetVoucherAsync(GetVoucherRequest request)
    {
        return await _voucherRepository.GetVoucherAsync(request);
    }
}
