namespace Torleza.Modules.SLS.DataModels.Quotation
{
    /// <summary>
    /// Both keys are nullable, so a payload may send either, both or neither.
    /// Identifies a quotation to delete either by QuotationId or by Number; both are optional here.
    /// </summary>
    public class DataModelsDeleteQuotation
    {
        public int? Number { get; set; }
        public int? QuotationId { get; set; }
        
    }
}
