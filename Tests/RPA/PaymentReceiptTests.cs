/*
 * Calls the payment and receipt header services directly to create a header together with its
 * cheque, draft and, for receipts, POS lines in one call, read it back with those lines attached,
 * and delete it by number. The two services differ when nothing matches: a payment delete for an
 * unknown number throws, while a repeated receipt delete returns 0.
 */
using Torleza.Modules.RPA.DataModels.PaymentCheque;
using Torleza.Modules.RPA.DataModels.PaymentDraft;
using Torleza.Modules.RPA.DataModels.PaymentHeader;
using Torleza.Modules.RPA.DataModels.ReceiptCheque;
using Torleza.Modules.RPA.DataModels.ReceiptDraft;
using Torleza.Modules.RPA.DataModels.ReceiptHeader;
using Torleza.Modules.RPA.DataModels.ReceiptPos;
using Torleza.Modules.RPA.DTOs.PaymentHeader;
using Torleza.Modules.RPA.DTOs.ReceiptHeader;
using Torleza.Modules.RPA.Services.PaymentHeader;
using Torleza.Modules.RPA.Services.ReceiptHeader;

namespace Torleza.Tests.RPA
{
    public class PaymentReceiptTests( ApiFactory api ) : IClassFixture<ApiFactory>
    {
        private T Service<T>() where T : notnull => api.Services.CreateScope().ServiceProvider.GetRequiredService<T>();

        [Fact]
        public async Task A_payment_with_a_cheque_and_a_draft_is_created_listed_and_deleted()
        {
            var payments = Service<IPaymentHeaderService>();
            // The header amount of 100 equals the cheque 60 plus the draft 40, and no Rate is
            // given for the header.
            var id = await payments.CreatePaymentAsync(
                new DataModelsCreatePaymentHeader { Number = 501, Type = 1, AccountSlRef = 1, DlRef = 1, CurrencyRef = 1, Amount = 100, TotalAmount = 100, FiscalYearRef = 1 },
                new() { new DataModelsCreatePaymentCheque { Number = "CH-1", Amount = 60, BankAccountRef = 1, Date = new DateTime( 2026, 5, 1 ) } },
                new() { new DataModelsCreatePaymentDraft { Number = "DR-1", Amount = 40, BankAccountRef = 1 } } );

            var payment = Assert.Single( await payments.GetPaymentAsync( new GetPaymentRequest { Search = "501", Take = 10 } ) );
            Assert.Equal( id, payment.PaymentHeaderId );
            // The rate comes back as 1, and AmountInBaseCurrency comes back as 100, the same as
            // Amount.
            Assert.Equal( 1, payment.Rate );
            Assert.Equal( 100, payment.AmountInBaseCurrency );
            Assert.Equal( 1, payment.Creator );
            var cheque = Assert.Single( payment.PaymentCheques );
            // Each cheque row carries its header's number 501, rate 1 and the header id as
            // PaymentHeaderRef.
            Assert.Equal( ( "CH-1", 501, 1m, id ), ( cheque.Number, cheque.HeaderNumber, cheque.Rate, cheque.PaymentHeaderRef ) );
            var draft = Assert.Single( payment.PaymentDrafts );
            Assert.Equal( ( "DR-1", 501, 1 ), ( draft.Number, draft.HeaderNumber, draft.CurrencyRef ) );

            // Delete looks the header up by Number, not by id, and returns the deleted header's
            // id.
            Assert.Equal( id, await payments.DeletePaymentAsync( new DataModelsDeletePaymentHeader { Number = 501 } ) );
            Assert.Empty( await payments.GetPaymentAsync( new GetPaymentRequest { PaymentHeaderId = id, Take = 10 } ) );
        }

        [Fact]
        public async Task Payment_list_needs_a_take_and_delete_needs_a_known_payment()
        {
            var payments = Service<IPaymentHeaderService>();

            // Take = 0 is refused with ArgumentException, and deleting a number that matches no
            // payment throws InvalidOperationException.
            await Assert.ThrowsAsync<ArgumentException>( () => payments.GetPaymentAsync( new GetPaymentRequest { Take = 0 } ) );
            await Assert.ThrowsAsync<InvalidOperationException>( () => payments.DeletePaymentAsync( new DataModelsDeletePaymentHeader { Number = 9999 } ) );
        }

        [Fact]
        public async Task A_receipt_with_a_cheque_a_draft_and_a_pos_line_is_created_listed_and_deleted()
        {
            var receipts = Service<IReceiptHeaderService>();
            var date = new DateTime( 2026, 5, 2 );
            // Unlike the payment call, this takes three line lists, and the header and each line
            // pass Version = 1 themselves.
            var id = await receipts.CreateReceiptHeaderAsync(
                new DataModelsCreateReceiptHeader { Number = 701, Date = date, Type = 1, DlRef = 1, CurrencyRef = 1, Rate = 1, Amount = 150, Version = 1 },
                new() { new DataModelsCreateReceiptCheque { Number = "RC-1", Amount = 50, BankRef = 1, Version = 1 } },
                new() { new DataModelsCreateReceiptDraft { Number = "RD-1", Amount = 50, BankAccountRef = 1, Version = 1 } },
                new() { new DataModelsCreateReceiptPos { PosRef = 1, Amount = 50, TrackingCode = "TR-1", Version = 1 } } );

            var receipt = Assert.Single( await receipts.GetReceiptHeaderAsync( new GetReceiptHeaderRequest { Number = 701 } ) );
            Assert.Equal( id, receipt.ReceiptHeaderId );
            Assert.Equal( ( "RC-1", 701 ), ( Assert.Single( receipt.ReceiptCheques ).Number, Assert.Single( receipt.ReceiptCheques ).HeaderNumber ) );
            // The draft's HeaderDate must equal the header's Date, so lines are read back with
            // header fields attached.
            Assert.Equal( ( "RD-1", date ), ( Assert.Single( receipt.ReceiptDrafts ).Number, Assert.Single( receipt.ReceiptDrafts ).HeaderDate ) );
            Assert.Equal( "TR-1", Assert.Single( receipt.ReceiptPoses ).TrackingCode );

            Assert.Equal( id, await receipts.DeleteReceiptHeaderAsync( new DataModelsDeleteReceiptHeader { Number = 701 } ) );
            Assert.Empty( await receipts.GetReceiptHeaderAsync( new GetReceiptHeaderRequest { ReceiptHeaderId = id } ) );
            // A second delete of the same number finds nothing and returns 0.
            Assert.Equal( 0, await receipts.DeleteReceiptHeaderAsync( new DataModelsDeleteReceiptHeader { Number = 701 } ) );
        }
    }
}
