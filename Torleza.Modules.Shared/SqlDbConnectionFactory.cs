/*
 * Creates a new, unopened SqlConnection from the stored connection string on each call; the caller
 * opens and disposes it.
 */
using System.Data;
using Microsoft.Data.SqlClient;

namespace Torleza.Modules.Shared
{
    public class SqlDbConnectionFactory : IDbConnectionFactory
    {
        private readonly string _connectionString;

        public SqlDbConnectionFactory( string connectionString )
        {
            _connectionString = connectionString;
        }

        public IDbConnection CreateConnection() => new SqlConnection( _connectionString );
    }
}
