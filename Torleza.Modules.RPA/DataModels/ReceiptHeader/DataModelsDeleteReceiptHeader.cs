/*
 * A nullable ReceiptHeaderId and a nullable Number, both settable.
 */
namespace Torleza.Modules.RPA.DataModels.ReceiptHeader
{
    public class DataModelsDeleteReceiptHeader
    {
        public int? ReceiptHeaderId { get; set; }
        public int? Number { get; set; }
    }
}
