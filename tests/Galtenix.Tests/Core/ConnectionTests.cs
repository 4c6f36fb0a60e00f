/*
 * Logs in to a real database through cSQLConnection with the credentials in the GALTENIX_TEST_PG
 * connection string, then checks that a transaction ends only once and what a failed log-in leaves
 * on the object.
 */
using System;
using Npgsql;
using Torvoza.Galtenix.Library;
using Xunit;

namespace Galtenix.Tests.Core
{
    /// <summary>Log-in to a project database through the program's cSQLConnection (server from GALTENIX_TEST_PG).</summary>
    public class ConnectionTests
    {
        private static NpgsqlConnectionStringBuilder Server()
        {
            var connectionString = Environment.GetEnvironmentVariable("GALTENIX_TEST_PG");
            // Without a server the tests fail loudly instead of passing without having run.
            if (string.IsNullOrEmpty(connectionString))
                throw new InvalidOperationException("GALTENIX_TEST_PG is not set (see .ci/run).");
            return new NpgsqlConnectionStringBuilder(connectionString);
        }

        [Fact]
        public void LogInOpensTheDatabaseAndATransactionEndsOnce()
        {
            var server = Server();
            var connection = new cSQLConnection();

            // A connection string without a password sends an empty one; if the log-in fails, the
            // stored error becomes the assert message.
            Assert.True(connection.ConnectAllParams(string.Empty, server.Username, server.Password ?? string.Empty, server.Host, server.Port, server.Database), connection.Error?.ToString());
            Assert.True(connection.Connected);
            Assert.Equal(server.Username, connection.UserID);

            Assert.True(connection.BeginTransaction());
            Assert.True(connection.Rollback());
            // The rollback already ended the transaction, so a later Commit has nothing to end and
            // returns false.
            Assert.False(connection.Commit());

            connection.Close();
            Assert.False(connection.Connected);
        }

        [Fact]
        public void FailedLogInKeepsTheServerErrorAndNoUser()
        {
            var server = Server();
            var connection = new cSQLConnection();

            // A random database name surely does not exist, so the server itself refuses the
            // log-in.
            Assert.False(connection.ConnectAllParams(string.Empty, server.Username, string.Empty, server.Host, server.Port, "no_such_db_" + Guid.NewGuid().ToString("N")));
            Assert.IsType<PostgresException>(connection.Error);
            Assert.Null(connection.UserID);
        }
    }
}
