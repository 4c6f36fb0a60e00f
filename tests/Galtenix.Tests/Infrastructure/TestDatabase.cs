/*
 * TestDatabase opens one unpooled connection, creates a uniquely named schema, points the
 * session's search_path at it, loads the schema file, and gives NpgsqlTestExecuter that same
 * connection, so all ORM SQL lands in the new schema. Dispose drops the schema with CASCADE and
 * then closes the connection. WithOwnDatabase instead creates a whole database, loads the domain
 * schema and the caller's seed, runs the test, and then ends the remaining sessions and drops the
 * database. NpgsqlTestExecuter turns ORM calls into NpgsqlCommands, and its Result loads query
 * rows into a DataTable and walks them with a row cursor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using Infrastructure.Data;
using Npgsql;

namespace Galtenix.Tests.Infrastructure
{
    /// <summary>
    /// A schema of its own on the PostgreSQL server named by GALTENIX_TEST_PG, holding the tables
    /// of 044_Infrastructure/db/schema.sql; dropped on dispose.
    /// </summary>
    public sealed class TestDatabase : IDisposable
    {
        /// <summary>
        /// The N format gives 32 hex digits with no hyphens, so the name is "t_" plus 32
        /// characters: 34 characters, a valid unquoted identifier within PostgreSQL's 63-byte
        /// limit.
        /// </summary>
        private readonly string schema = "t_" + Guid.NewGuid().ToString("N");

        public TestDatabase()
        {
            // An unset or empty variable makes the constructor throw, so every test using this
            // class fails before touching any database.
            var connectionString = Environment.GetEnvironmentVariable("GALTENIX_TEST_PG");
            if (string.IsNullOrEmpty(connectionString))
                throw new InvalidOperationException("GALTENIX_TEST_PG is not set (see .ci/run).");
            // A session of its own (no pool): temp tables and search_path of one test never reach another.
            Connection = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(connectionString) { Pooling = false }.ConnectionString);
            Connection.Open();
            // search_path is a session setting, so it must be set on this connection before the
            // schema file runs; unqualified names in that file then resolve to the new schema.
            Run($"CREATE SCHEMA {schema}; SET search_path TO {schema};");
            Run(File.ReadAllText(SchemaFile()));
            // The executer shares the connection and so the search_path; another connection would
            // not see these tables.
            Executer = new NpgsqlTestExecuter(Connection);
        }

        public NpgsqlConnection Connection { get; }

        public ISqlExecuter Executer { get; }

        /// <summary>
        /// Npgsql accepts several statements in one command, as the schema creation above relies
        /// on.
        /// </summary>
        public void Run(string sql)
        {
            using (var command = new NpgsqlCommand(sql, Connection))
                command.ExecuteNonQuery();
        }

        /// <summary>
        /// Gives the first column of the first row, null when there are no rows, and DBNull for an
        /// SQL NULL. count(*) comes back as a long, which is why tests compare it with 1L.
        /// </summary>
        public object Scalar(string sql)
        {
            using (var command = new NpgsqlCommand(sql, Connection))
                return command.ExecuteScalar();
        }

        public void Dispose()
        {
            // The drop runs on this connection, so it must come before the connection is disposed.
            Run($"DROP SCHEMA {schema} CASCADE");
            Connection.Dispose();
        }

        /// <summary>
        /// A database of its own (name prefix plus a guid) on the server named by GALTENIX_TEST_PG, holding 012's domain
        /// schema and the seed's rows; the test gets its connection string and password, and the database is dropped after.
        /// </summary>
        public static void WithOwnDatabase(string prefix, Func<NpgsqlConnectionStringBuilder, string> seed, Action<NpgsqlConnectionStringBuilder, System.Security.SecureString> test)
        {
            var connectionString = Environment.GetEnvironmentVariable("GALTENIX_TEST_PG");
            if (string.IsNullOrEmpty(connectionString))
                throw new InvalidOperationException("GALTENIX_TEST_PG is not set (see .ci/run).");
            // Own unpooled, unenlisted connections: a pooled one another test left inside a transaction would refuse CREATE DATABASE.
            var admin = new NpgsqlConnectionStringBuilder(connectionString) { Pooling = false, Enlist = false };
            // The prefix goes unquoted into CREATE DATABASE, so the prefix and the 32 hex digits
            // together must form a valid identifier.
            var database = prefix + Guid.NewGuid().ToString("N");
            // The same server and credentials, switched to the new database.
            var server = new NpgsqlConnectionStringBuilder(connectionString) { Database = database, Pooling = false, Enlist = false };
            // CREATE DATABASE runs on the database the variable names, since the new one does not
            // exist yet.
            Execute(admin.ConnectionString, $"CREATE DATABASE {database}");
            try
            {
                Execute(server.ConnectionString, File.ReadAllText(global::Galtenix.Tests.Domain.DomainServiceKernel.SchemaFile()));
                // The seed gets the builder for the new database and returns the SQL to run there.
                Execute(server.ConnectionString, seed(server));
                // The password is copied character by character into a SecureString, and a null
                // password gives an empty one.
                var password = new System.Security.SecureString();
                foreach (var c in server.Password ?? string.Empty)
                    password.AppendChar(c);
                test(server, password);
            }
            finally
            {
                // DROP DATABASE fails while sessions are connected, so idle pooled connections the
                // test opened are closed first.
                NpgsqlConnection.ClearAllPools();
                // Ends any sessions still connected to the database, except this one, so the drop
                // can proceed.
                Execute(admin.ConnectionString, $"SELECT pg_terminate_backend(pid) FROM pg_stat_activity WHERE datname = '{database}' AND pid <> pg_backend_pid()");
                // IF EXISTS keeps cleanup from throwing if the creation itself failed part way.
                Execute(admin.ConnectionString, $"DROP DATABASE IF EXISTS {database}");
            }
        }

        /// <summary>Runs the SQL on a connection of its own to the database the connection string names.</summary>
        public static void Execute(string connectionString, string sql)
        {
            // Each call opens a connection of its own and disposes it, so nothing is left in a
            // pool.
            using (var connection = new NpgsqlConnection(connectionString))
            {
                connection.Open();
                using (var command = new NpgsqlCommand(sql, connection))
                    command.ExecuteNonQuery();
            }
        }

        private static string SchemaFile()
        {
            // Walks from the output directory up to the root; the first match wins, and if there
            // is none the search throws.
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var file = Path.Combine(dir.FullName, "044_Infrastructure", "db", "schema.sql");
                if (File.Exists(file))
                    return file;
            }
            throw new FileNotFoundException("044_Infrastructure/db/schema.sql not found above " + AppDomain.CurrentDomain.BaseDirectory);
        }
    }

    /// <summary>
    /// Runs the ORM's SQL on one Npgsql connection (the program's executer lives in part 004).
    /// </summary>
    internal sealed class NpgsqlTestExecuter : ISqlExecuter, ISqlServerInfo
    {
        private readonly NpgsqlConnection connection;
        /// <summary>
        /// Holds the last transaction begun and is replaced by each BeginTransaction call.
        /// </summary>
        private NpgsqlTransaction transaction;

        public NpgsqlTestExecuter(NpgsqlConnection connection)
        {
            this.connection = connection;
        }

        public ISqlServerInfo ServerInfo => this;

        public Version ServerVersion => connection.PostgreSqlVersion;

        /// <summary>
        /// Only NpgsqlException is caught; that error travels in the Result as Error with an empty
        /// table instead of being thrown.
        /// </summary>
        public ISqlEnumerableResult ExecuteQuery(string command, IReadOnlyDictionary<string, object> parameters)
        {
            try
            {
                var table = new DataTable();
                using (var reader = Command(command, parameters).ExecuteReader())
                    table.Load(reader);
                return new Result(table, null);
            }
            catch (NpgsqlException e)
            {
                return new Result(new DataTable(), e);
            }
        }

        /// <summary>
        /// A failing statement reports false to the caller instead of throwing; the ORM tests'
        /// false saves depend on this.
        /// </summary>
        public bool ExecuteNonQuery(string command, IReadOnlyDictionary<string, object> parameters)
        {
            try
            {
                Command(command, parameters).ExecuteNonQuery();
                return true;
            }
            catch (NpgsqlException)
            {
                return false;
            }
        }

        /// <summary>
        /// Unlike the methods above, database errors here propagate to the caller.
        /// </summary>
        public object ExecuteScalar(string command, IReadOnlyDictionary<string, object> parameters) =>
            Command(command, parameters).ExecuteScalar();

        /// <summary>
        /// Always returns true; any error from the query or the callback propagates.
        /// </summary>
        public bool ExecuteToReader(string command, Action<DbDataReader> readDataAction, IReadOnlyDictionary<string, object> parameters)
        {
            using (var reader = Command(command, parameters).ExecuteReader())
                readDataAction(reader);
            return true;
        }

        public bool ExecuteStoredProcedure(string command, IReadOnlyDictionary<string, object> parameters) =>
            ExecuteNonQuery(command, parameters);

        public IDbTransaction BeginTransaction() => transaction = connection.BeginTransaction();

        // As 004's executer (its cSQLConnection): the last transaction begun, unless it has ended.
        public void Commit()
        {
            // With no transaction begun this does nothing; a transaction that has already ended
            // has a null Connection and is skipped.
            if (transaction?.Connection != null)
                transaction.Commit();
        }

        public void Rollback()
        {
            if (transaction?.Connection != null)
                transaction.Rollback();
        }

        /// <summary>
        /// A null dictionary means no parameters. A leading ':' is stripped, so ":id" binds as
        /// "id", and a null value is sent as SQL NULL through DBNull.
        /// </summary>
        private NpgsqlCommand Command(string sql, IReadOnlyDictionary<string, object> parameters)
        {
            var command = new NpgsqlCommand(sql, connection);
            foreach (var parameter in parameters ?? new Dictionary<string, object>())
                command.Parameters.AddWithValue(parameter.Key.TrimStart(':'), parameter.Value ?? DBNull.Value);
            return command;
        }

        private sealed class Result : ISqlEnumerableResult
        {
            private readonly DataTable table;
            /// <summary>
            /// The cursor starts at the first row and only moves forward through Skip.
            /// </summary>
            private int row;

            public Result(DataTable table, DbException error)
            {
                this.table = table;
                Error = error;
            }

            public bool Success => Error == null;
            public DbException Error { get; }
            public int RowCount => table.Rows.Count;
            /// <summary>
            /// An empty table is at EOF at once.
            /// </summary>
            public bool EOF => row >= table.Rows.Count;
            /// <summary>
            /// An unknown column throws IndexOutOfRangeException; reading at EOF throws from the
            /// Rows indexer.
            /// </summary>
            public object FieldGetObjectByName(string name) => table.Columns.Contains(name) ? table.Rows[row][name] : throw new IndexOutOfRangeException(name);
            public object FieldGetObject(int colIndex) => table.Rows[row][colIndex];
            public int FieldGetIntByName(string name) => Convert.ToInt32(FieldGetObjectByName(name));
            public int FieldGetInt(int colIndex) => Convert.ToInt32(FieldGetObject(colIndex));
            public string FieldGetStringByName(string name) => Convert.ToString(FieldGetObjectByName(name));
            public bool FieldGetBoolByName(string name) => Convert.ToBoolean(FieldGetObjectByName(name));
            public byte[] FieldGetBinaryByName(string name) => (byte[])FieldGetObjectByName(name);
            public DateTime FieldGetDateTimeByName(string name) => Convert.ToDateTime(FieldGetObjectByName(name));
            /// <summary>
            /// There is no bounds check: skipping past the end just makes EOF true.
            /// </summary>
            public void Skip(int rowsToSkip = 1) => row += rowsToSkip;
            public void Dispose() => table.Dispose();
            /// <summary>
            /// Enumeration goes over every row regardless of the cursor's position.
            /// </summary>
            public IEnumerator<DataRow> GetEnumerator() => table.Rows.Cast<DataRow>().GetEnumerator();
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }
}
