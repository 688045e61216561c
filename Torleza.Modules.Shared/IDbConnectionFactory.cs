/*
 * Abstraction that hands out database connections; SqlDbConnectionFactory supplies SQL Server
 * ones.
 */
using System.Data;

namespace Torleza.Modules.Shared
{
    public interface IDbConnectionFactory
    {
        IDbConnection CreateConnection();
    }
}
