/*
 * Exposes an Npgsql exception through ISqlExceptionInfoProvider, reading server-reported fields
 * only when the exception is a PostgresException.
 */
using Infrastructure.Data;
using Npgsql;

namespace Torvoza.Galtenix.SQL
{
    internal class NpgsqlSqlExceptionInfoProvider : ISqlExceptionInfoProvider
    {
        private readonly NpgsqlException ngpEx;

        public NpgsqlSqlExceptionInfoProvider(NpgsqlException ngpEx)
        {
            this.ngpEx = ngpEx;
        }

        public string Message => ngpEx.Message;

        /// <summary>
        /// Falls back to the general message when the error did not come from the server; Detail
        /// and Code are then null.
        /// </summary>
        public string BaseMessage => (ngpEx as PostgresException)?.MessageText ?? ngpEx.Message;

        public string Detail => (ngpEx as PostgresException)?.Detail;

        public string Code => (ngpEx as PostgresException)?.SqlState;

        public override string ToString()
        {
            return ngpEx.ToString();
        }
    }
}
