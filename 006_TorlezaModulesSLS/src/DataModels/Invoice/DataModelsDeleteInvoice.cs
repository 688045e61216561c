namespace Torleza.Modules.SLS.DataModels.Invoice
{
    /// <summary>
    /// Number and InvoiceId are both nullable, so either may be omitted.
    /// </summary>
    public class DataModelsDeleteInvoice
    {
        public int? Number { get; set; }
        public int? InvoiceId { get; set; }
    }
}
