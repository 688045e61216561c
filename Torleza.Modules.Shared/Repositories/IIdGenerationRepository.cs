/*
 * Contract for issuing ids and document numbers on a connection and transaction that the caller
 * supplies, so the row locks taken while reading the current values last until that transaction
 * ends.
 */
using System.Data;
using Torleza.Modules.Shared.Models;


namespace Torleza.Modules.Shared.Repositories
{
    public interface IIdGenerationRepository
    {
        Task<int> GetNextIdAsync( string tableName, IDbConnection connection, IDbTransaction transaction );
        Task<int> GenerateNumberAsync( IDbConnection connection, IDbTransaction transaction, string entityFullName, string targetTableName, int? userNumber, int propertyone, int? propertytwo, int? propertythree );
        Task<int> GenerateNumberNoEntityAsync( IDbConnection connection, IDbTransaction transaction, string targetTableName );
    }
}
