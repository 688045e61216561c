/*
 * Groups the application's settings into sections, each initialised to a fresh instance so that no
 * section property starts out null; the three document kinds share one DocumentSettings shape.
 */
using System;

namespace Torleza.Modules.Shared.Models
{
    public class TorlezaSettings
    {
        public DefaultsSettings Defaults { get; set; } = new();
        public DatabaseSettings Database { get; set; } = new();
        public CompanySettings Company { get; set; } = new();
        public ApplicationSettings Application { get; set; } = new();
        public FileInfoSettings FileInfo { get; set; } = new();

        public DocumentSettings Invoice { get; set; } = new();
        public DocumentSettings Quotation { get; set; } = new();
        public DocumentSettings Inventory { get; set; } = new();


    }
    /// <summary>
    /// Default integer references and values; any that are not set stay 0, and ConfigTypeParty
    /// stays null.
    /// </summary>
    public class DefaultsSettings
    {
        public int FiscalYearRef { get; set; }
        public int StockRef { get; set; }
        public int SaleTypeRef { get; set; }
        public int UnitRef { get; set; }
        public int PriceNoteItemRef { get; set; }
        public int CurrencyRef { get; set; }
        public int Quantity { get; set; }
        public int UserRef { get; set; }
        public int SLRef { get; set; }
        public int StockSLRef { get; set; }
        public int ExpirationDay { get; set; }
        public string ConfigTypeParty { get; set; }
    }
    /// <summary>
    /// Both version strings default to empty rather than null.
    /// </summary>
    public class ApplicationSettings
    {
        public string Version { get; set; } = string.Empty;
        public string SepidarVersion { get; set; } = string.Empty;
    }
    /// <summary>
    /// Per-document options used for Invoice, Quotation and Inventory; Count defaults to 0 and both
    /// strings default to empty.
    /// </summary>
    public class DocumentSettings
    {
        public int Count { get; set; }
        public string Layout { get; set; } = string.Empty;
        public string Theme { get; set; } = string.Empty;
    }

}
