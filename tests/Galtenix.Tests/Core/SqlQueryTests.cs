/*
 * Runs CSQLQuery against a live PostgreSQL server named by the GALTENIX_TEST_PG connection string.
 * The tests check placeholder binding, the row cursor and error handling. Connect turns that
 * string into a connected cSQLConnection. The first test goes through the static
 * cSQLConnection.Current, which the overloads without a connection argument use; the others pass
 * their connection explicitly. Every test closes its connection in a finally block, so a failed
 * assertion does not leave it open. Because the class belongs to the CurrentConnection collection,
 * xUnit never runs it in parallel with other classes of that collection.
 */
using System;
using Infrastructure.Data;
using Npgsql;
using Torvoza.Galtenix.Library;
using Xunit;
using cSQLConnection = Torvoza.Galtenix.SQL.cSQLConnection;

namespace Galtenix.Tests.Core
{
    /// <summary>
    /// The query class every DBItem read and save goes through (CSQLQuery, under Vo.Library.SQLQuery), on the
    /// program's cSQLConnection to the server of GALTENIX_TEST_PG.
    /// </summary>
    [Collection("CurrentConnection")]
    public class SqlQueryTests
    {
        /// <summary>
        /// Fails fast with InvalidOperationException when the variable is unset or empty. The
        /// returned connection is connected and belongs to the caller, who must close it.
        /// </summary>
        internal static cSQLConnection Connect()
        {
            var connectionString = Environment.GetEnvironmentVariable("GALTENIX_TEST_PG");
            if (string.IsNullOrEmpty(connectionString))
                throw new InvalidOperationException("GALTENIX_TEST_PG is not set (see .ci/run).");
            var server = new NpgsqlConnectionStringBuilder(connectionString);
            // ConnectAllParams takes the password as a SecureString, so the builder's plain
            // password is copied in one character at a time. A connection string without a
            // password yields an empty SecureString.
            var password = new System.Security.SecureString();
            foreach (var c in server.Password ?? string.Empty)
                password.AppendChar(c);
            var connection = new cSQLConnection();
            // On failure the assertion message carries the connection's Error text.
            Assert.True(connection.ConnectAllParams(string.Empty, server.Username, password, server.Host, server.Port, server.Database), connection.Error?.ToString());
            return connection;
        }

        [Fact]
        public void PlaceholdersAreBoundInOrderAndFlaggedEmptyValuesBecomeNull()
        {
            // The query below passes no connection, so it runs on this static current connection.
            cSQLConnection.Current = Connect();
            try
            {
                // Question marks bind to the values from left to right. The third array flags
                // which empty values become NULL. The third value is flagged, so its empty string
                // arrives as DBNull. The fourth value lies past the three flags, so it stays an
                // empty string.
                var query = CSQLQuery.ExecuteQuery("SELECT ?::text AS a, ?::int AS b, ?::text AS c, ?::text AS d",
                    new object[] { "x", 5, "", "" }, new bool?[] { false, false, true });

                Assert.True(query.Success);
                Assert.Equal("x", query.FieldGetStringByName("a"));
                Assert.Equal(5, query.FieldGetIntByName("b"));
                Assert.IsType<DBNull>(query.FieldGetObjectByName("c"));
                Assert.Equal(string.Empty, query.FieldGetObjectByName("d"));
            }
            finally
            {
                cSQLConnection.Current.Close();
            }
        }

        [Fact]
        public void TheCursorWalksTheRowsAndFieldsCountFromOne()
        {
            var connection = Connect();
            try
            {
                // This overload takes the connection first and the placeholder values as trailing
                // arguments. Here generate_series(1, 3) gives the rows n = 1, 2 and 3.
                var query = CSQLQuery.ExecuteQuery(connection, "SELECT n, n * 10 AS ten FROM generate_series(1, ?) n ORDER BY n", 3);

                Assert.Equal(3, query.RowCount);
                // Right after execution the cursor sits on the first row, and BOF already reports
                // true there.
                Assert.True(query.BOF);
                var sum = 0;
                while (!query.EOF)
                {
                    // Field numbers start at 1, so field 2 is the ten column: 10 + 20 + 30 = 60.
                    // Skip(1) moves one row forward, and EOF turns true after the last row.
                    sum += query.FieldGetInt(2);
                    query.Skip(1);
                }
                Assert.Equal(60, sum);
                // GoTop rewinds to the first row, so field 1 reads 1 again. FieldGet returns an
                // object, which must be cast.
                query.GoTop();
                Assert.Equal(1, (int)query.FieldGet(1));
                Assert.Equal("ten", query.FieldName(2));
            }
            finally
            {
                connection.Close();
            }
        }

        [Fact]
        public void ADatabaseErrorFailsTheQueryOrThrowsAsAsked()
        {
            var connection = Connect();
            try
            {
                // With ErrorHandling.Handle the failure stays on the query object. Success is
                // false, Error holds the PostgresException with the server's SqlState for the
                // missing table, and the cursor is at EOF because no rows came back.
                var handled = CSQLQuery.ExecuteQueryWithConnection(connection, "SELECT * FROM no_such_table", null, ExecuteMethod.ToTable, ErrorHandling.Handle);
                Assert.False(handled.Success);
                Assert.Equal("42P01", ((PostgresException)handled.Error).SqlState);
                Assert.True(handled.EOF);

                // The same query with ErrorHandling.Throw lets the PostgresException escape to the
                // caller instead.
                Assert.Throws<PostgresException>(() => CSQLQuery.ExecuteQueryWithConnection(connection, "SELECT * FROM no_such_table", null, ExecuteMethod.ToTable, ErrorHandling.Throw));

                // A PostgreSQL temp table exists only in this connection's session, so the insert
                // below must run on the same connection.
                Assert.True(CSQLQuery.ExecuteNoneQuery(connection, "CREATE TEMP TABLE t (v int)"));
                // ExecuteMethod.NoneQuery reports an affected-row count instead of rows;
                // generate_series(1, 4) inserts 4 rows.
                var insert = CSQLQuery.ExecuteQueryWithConnection(connection, "INSERT INTO t SELECT generate_series(1, 4)", null, ExecuteMethod.NoneQuery, ErrorHandling.Throw);
                Assert.Equal(4, insert.AffectedRows);
            }
            finally
            {
                connection.Close();
            }
        }
    }
}
