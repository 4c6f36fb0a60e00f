/*
 * Produces real failures from the server of GALTENIX_TEST_PG and checks how
 * IsLostConnectionException classes them. A syntax error is not a lost connection. A session the
 * server ends and a refused connection are lost connections, even when wrapped in a
 * TargetInvocationException, while an unrelated IOException is not.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Npgsql;
using Torvoza.Galtenix.Library;
using Xunit;

namespace Galtenix.Tests.Core
{
    /// <summary>
    /// The add-ins' error handlers tell a lost database connection ("log in again") from a
    /// failing statement (reported as a bug) with CSQLQuery.IsLostConnectionException; here on real
    /// failures of the server of GALTENIX_TEST_PG.
    /// </summary>
    public class LostConnectionTests
    {
        /// <summary>
        /// Pooling is off, so each connection is its own server session and a terminated session is
        /// never handed back from a pool.
        /// </summary>
        private static string ConnectionString() =>
            new NpgsqlConnectionStringBuilder(Environment.GetEnvironmentVariable("GALTENIX_TEST_PG")
                ?? throw new InvalidOperationException("GALTENIX_TEST_PG is not set (see .ci/run)."))
            { Pooling = false }.ConnectionString;

        [Fact]
        public void A_session_ended_by_the_server_or_a_server_out_of_reach_is_a_lost_connection_a_bad_statement_is_not()
        {
            using (var session = new NpgsqlConnection(ConnectionString()))
            using (var admin = new NpgsqlConnection(ConnectionString()))
            {
                session.Open();
                admin.Open();

                var badStatement = Assert.ThrowsAny<NpgsqlException>(() => new NpgsqlCommand("SELEC 1", session).ExecuteNonQuery());
                Assert.False(CSQLQuery.IsLostConnectionException(badStatement));

                // The admin session ends the other session's backend by its process id, so the
                // next command on that session fails with a lost link.
                new NpgsqlCommand($"SELECT pg_terminate_backend({session.ProcessID})", admin).ExecuteNonQuery();
                var ended = Assert.ThrowsAny<Exception>(() => new NpgsqlCommand("SELECT 1", session).ExecuteScalar());
                Assert.True(CSQLQuery.IsLostConnectionException(ended), ended.ToString());
            }

            // A port bound and released at once is very likely unbound, so connecting to it is
            // refused; the three-second timeout keeps the attempt short.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var freePort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var outOfReach = new NpgsqlConnectionStringBuilder(ConnectionString()) { Host = "127.0.0.1", Port = freePort, Timeout = 3 };
            var refused = Assert.ThrowsAny<NpgsqlException>(() => new NpgsqlConnection(outOfReach.ConnectionString).Open());
            Assert.True(CSQLQuery.IsLostConnectionException(new TargetInvocationException(refused)));

            Assert.False(CSQLQuery.IsLostConnectionException(new System.IO.IOException("disk full")));
        }
    }
}
