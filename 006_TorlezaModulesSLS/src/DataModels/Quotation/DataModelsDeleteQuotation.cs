namespace Torleza.Modules.SLS.DataModels.Quotation
{
    /// <summary>
    /// Both keys are nullable, so a payload may send either, both or neither.
    /// </summary>
    public class DataModelsDeleteQuotation
    {
        public int? Number { get; set; }
        public int? QuotationId { get; set; }
        
    }
}
