/*
 * Argument of DeletePaymentAsync: a nullable PaymentHeaderId and a nullable Number.
 */
namespace Torleza.Modules.RPA.DataModels.PaymentHeader
{
    public class DataModelsDeletePaymentHeader
    {
        public int? PaymentHeaderId { get; set; }
        public int? Number { get; set; }
    }
}
