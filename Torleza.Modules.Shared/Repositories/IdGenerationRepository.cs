/*
 * Issues sequential ids and document numbers in SQL Server through Dapper, always on the
 * connection and transaction the caller passes. GetNextIdAsync advances a per-table counter in
 * FMK.IDGeneration. GenerateNumberAsync and GenerateNumberNoEntityAsync instead compute
 * MAX(Number)+1 over the target table, the first one filtered according to the entity's row in
 * FMK.NumberedEntity. Reads use UPDLOCK, so a concurrent caller waits until the first transaction
 * ends, and table names pass through QuoteTableName before being placed into the SQL.
 */
using System.Text;
using System.Data;
using Dapper;
using Torleza.Modules.Shared.Models;

namespace Torleza.Modules.Shared.Repositories
{
    public class IdGenerationRepository : IIdGenerationRepository
    {
        public async Task<int> GetNextIdAsync(string tableName, IDbConnection connection, IDbTransaction transaction)
        {
            // UPDLOCK keeps the counter row locked until the transaction ends, so two callers
            // cannot both read the same LastId before either one updates it.
            var sql = @"
                SELECT LastId 
                FROM FMK.IDGeneration WITH (UPDLOCK, ROWLOCK) 
                WHERE TableName = @TableName";

            var current = await connection.QuerySingleOrDefaultAsync<int>( sql, new { TableName = tableName }, transaction );

            // A missing entry reads as 0; only FMK.IDGeneration itself may start from 0.
            if ( current == 0 && tableName != "FMK.IDGeneration" )
            {
                throw new InvalidOperationException( $"No ID generation entry found for table '{tableName}'." );
            }

            // Example: a LastId of 41 yields 42, which is written back and returned.
            var nextId = current + 1;

            var updateSql = "UPDATE FMK.IDGeneration SET LastId = @NextId WHERE TableName = @TableName";
            await connection.ExecuteAsync( updateSql, new { NextId = nextId, TableName = tableName }, transaction );

            return nextId;
        }

        public async Task<int> GenerateNumberAsync( IDbConnection connection, IDbTransaction transaction, string entityFullName, string targetTableName, int? userNumber, int propertyone, int? propertytwo, int? propertythree )
        {
            var setting = await connection.QuerySingleOrDefaultAsync<NumberedEntitySetting>(
                "SELECT Method, StartValue, ApplyProperty1, ApplyProperty2 , ApplyProperty3 " +
                "FROM FMK.NumberedEntity " +
                "WHERE EntityFullName = @EntityFullName",
                new { EntityFullName = entityFullName },
                transaction
                );

            if ( setting == null )
            {
                throw new InvalidOperationException( $"تنظیمات شماره‌گذاری برای موجودیت '{entityFullName}' در جدول FMK.NumberedEntity یافت نشد." );
            }

            // If the method is manual and a number was provided, return it directly.
            if ( setting.Method == 2 && userNumber.HasValue && userNumber.Value > 0 )
            {
                return userNumber.Value;
            }

            // ISNULL returns 0 when no rows match; filters are appended to the WHERE 1=1 base with
            // their values passed as parameters, and only the quoted table name is placed into the
            // text.
            var sqlBuilder = new StringBuilder( $"SELECT ISNULL(MAX(Number), 0) FROM {QuoteTableName( targetTableName )} WITH (UPDLOCK, ROWLOCK) WHERE 1=1" );
            var queryparams = new DynamicParameters();

            if ( setting.ApplyProperty1 )
            {
                sqlBuilder.Append( " AND FiscalYearRef = @FiscalYearRef" );
                queryparams.Add( "FiscalYearRef", propertyone );
            }

            // Manage how ApplyProperty2 maps to different columns based on entity type or setting context
            if ( setting.ApplyProperty2 && propertytwo.HasValue )
            {
                // Matching on the entity name is case-sensitive, and a name containing none of
                // these words adds no second filter even when ApplyProperty2 is set.
                if ( entityFullName.Contains( "Quotation" ) || entityFullName.Contains( "Invoice" ) )
                {
                    sqlBuilder.Append( " AND SaleTypeRef = @SalesTypeRef" );
                    queryparams.Add( "SalesTypeRef", propertytwo.Value );
                }
                else if ( entityFullName.Contains( "Inventory" ) )
                {
                    sqlBuilder.Append( " AND StockRef = @StockRef" );
                    queryparams.Add( "StockRef", propertytwo.Value );
                }
            }

            var lastNumber = await connection.ExecuteScalarAsync<int?>( sqlBuilder.ToString(), queryparams, transaction );

            // Example: with no earlier rows and a StartValue of 1000 the result is 1000, and with
            // no StartValue it is 1; a maximum of 57 gives 58.
            if ( !lastNumber.HasValue || lastNumber == 0 )
            {
                return setting.StartValue ?? 1;
            }

            return lastNumber.Value + 1;
        }

        public async Task<int> GenerateNumberNoEntityAsync( IDbConnection connection, IDbTransaction transaction, string targetTableName )
        {

            var sql = $"SELECT ISNULL(MAX(Number), 0) FROM {QuoteTableName( targetTableName )} WITH (UPDLOCK, ROWLOCK) WHERE 1=1";

            var lastNumber = await connection.ExecuteScalarAsync<int?>( sql, transaction: transaction );

            // ISNULL turns the NULL MAX of an empty table into 0, so the first number issued is 1.
            return lastNumber.Value + 1;
        }

        /// <summary>
        /// Brackets each dot-separated part after trimming spaces and existing brackets and
        /// doubling any remaining ']', so 'FMK.IDGeneration' and '[FMK].[IDGeneration]' both become
        /// '[FMK].[IDGeneration]'.
        /// </summary>
        private static string QuoteTableName( string tableName )
        {
            var parts = ( tableName ?? string.Empty ).Split( '.' );
            return string.Join( ".", parts.Select( p => "[" + p.Trim().Trim( '[', ']' ).Replace( "]", "]]" ) + "]" ) );
        }
    }
}
