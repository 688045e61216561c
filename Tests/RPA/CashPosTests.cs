/*
 * Calls the cash and POS services directly, resolved from the test host's service provider,
 * without going through HTTP. Each test checks create, list, update and delete, the defaults
 * filled in on create, and the 0 returned when an update or delete finds nothing to change.
 */
using Torleza.Modules.RPA.DataModels.Cash;
using Torleza.Modules.RPA.DataModels.Pos;
using Torleza.Modules.RPA.DTOs.Cash;
using Torleza.Modules.RPA.DTOs.Pos;
using Torleza.Modules.RPA.Services.Cash;
using Torleza.Modules.RPA.Services.Pos;

namespace Torleza.Tests.RPA
{
    public class CashPosTests( ApiFactory api ) : IClassFixture<ApiFactory>
    {
        /// <summary>
        /// Each call opens a new DI scope, so every test gets its own scoped service instance.
        /// </summary>
        private T Service<T>() where T : notnull => api.Services.CreateScope().ServiceProvider.GetRequiredService<T>();

        [Fact]
        public async Task Cash_is_created_listed_updated_and_deleted()
        {
            var cash = Service<ICashService>();
            var id = await cash.CreateCashAsync( new DataModelsCreateCash { Title = "صندوق مرکزي", DlRef = 1, CurrencyRef = 1, Rate = 1, FirstAmount = 0, FirstDate = new DateTime( 2026, 4, 1 ), Balance = 0 } );

            var row = Assert.Single( await cash.GetCashAsync( new GetCashRequest { CashId = id } ) );
            Assert.Equal( "صندوق مرکزي", row.Title );
            Assert.Equal( 1, row.Creator );
            Assert.Equal( 1, row.Version );

            // UpdateCashAsync returns the id of the changed row; the request itself carries
            // Version = 2 with the new title and balance 80.
            Assert.Equal( id, await cash.UpdateCashAsync( new DataModelsUpdateCash { CashId = id, Title = "صندوق فروش", DlRef = 1, CurrencyRef = 1, Rate = 1, FirstAmount = 0, FirstDate = new DateTime( 2026, 4, 1 ), Version = 2, Balance = 80 } ) );
            // One word of the new title is enough to find the row, so this filter also matches
            // part of the text.
            row = Assert.Single( await cash.GetCashAsync( new GetCashRequest { Title = "فروش" } ) );
            Assert.Equal( 80, row.Balance );
            Assert.Equal( 1, row.LastModifier );

            Assert.Equal( id, await cash.DeleteCashAsync( new DataModelsDeleteCash { CashId = id } ) );
            Assert.Empty( await cash.GetCashAsync( new GetCashRequest { CashId = id } ) );
            // Deleting a row that is already gone returns 0 instead of throwing.
            Assert.Equal( 0, await cash.DeleteCashAsync( new DataModelsDeleteCash { CashId = id } ) );
        }

        [Fact]
        public async Task Pos_is_created_with_defaults_listed_updated_and_deleted()
        {
            var pos = Service<IPosService>();
            // Rate and FirstAmount are left unset and read back as 1 and 0.
            var id = await pos.CreatePosAsync( new DataModelsCreatePos { BankAccountRef = 1, TerminalNo = "T-1001", DlRef = 1, CurrencyRef = 1 } );

            // The filter 1001 finds the stored T-1001, so terminal numbers are matched by part.
            var row = Assert.Single( await pos.GetPosAsync( new GetPosRequest { TerminalNo = "1001" } ) );
            Assert.Equal( id, row.PosId );
            Assert.Equal( 1, row.Rate );
            Assert.Equal( 0, row.FirstAmount );
            Assert.Equal( 1, row.Version );

            // Only TerminalNo is set; BankAccountRef keeps 1 and the version goes from 1 to 2.
            Assert.Equal( id, await pos.UpdatePosAsync( new DataModelsUpdatePos { PosId = id, TerminalNo = "T-2002" } ) );
            row = Assert.Single( await pos.GetPosAsync( new GetPosRequest { PosId = id } ) );
            Assert.Equal( "T-2002", row.TerminalNo );
            Assert.Equal( 1, row.BankAccountRef );
            Assert.Equal( 2, row.Version );

            // An update with no fields to change, or one for an unknown id such as 999, returns 0.
            Assert.Equal( 0, await pos.UpdatePosAsync( new DataModelsUpdatePos { PosId = id } ) );
            Assert.Equal( 0, await pos.UpdatePosAsync( new DataModelsUpdatePos { PosId = 999, TerminalNo = "x" } ) );

            Assert.Equal( id, await pos.DeletePosAsync( new DataModelsDeletePos { PosId = id } ) );
            Assert.Empty( await pos.GetPosAsync( new GetPosRequest { PosId = id } ) );
        }
    }
}
