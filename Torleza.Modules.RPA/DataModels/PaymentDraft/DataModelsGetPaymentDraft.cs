/*
 * Adds to the create fields a non-nullable PaymentHeaderRef, which is 0 until set.
 */
namespace Torleza.Modules.RPA.DataModels.PaymentDraft
{
    public class DataModelsGetPaymentDraft : DataModelsCreatePaymentDraft
    {
        public int PaymentHeaderRef { get; set; }
    }
}
