using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Galtenix.Tests.DataTemplates;
using Galtenix.Tests.Infrastructure;
using Npgsql;
using Torvoza.Galtenix.Library;
using Xunit;

namespace Galtenix.Tests.Vulcan
{
    // What the VO SQL tests share: a database of their own (the domain schema and a seed) on the program's VO
    // connection, the ORM's own tables (044's schema) as a seed, and a Core class's SQL text and a query's rows.
    internal static class VoDatabase
    {
        internal static void WithConnection(string prefix, string seed, Action<Torvoza.Galtenix.SQL.cSQLConnection, NpgsqlConnectionStringBuilder> test)
        {
            TestDatabase.WithOwnDatabase(prefix, _ => seed, (server, password) =>
            {
                var vo = new Torvoza.Galtenix.SQL.cSQLConnection();
                Assert.True(vo.ConnectAllParams(string.Empty, server.Username, password, server.Host, server.Port, server.Database));
                try
                {
                    test(vo, server);
                }
                finally
                {
                    vo.Close();
                }
            });
        }

        internal static string InfrastructureSchema() => File.ReadAllText(Path.Combine(CompiledCode.RepositoryRoot(), "044_Infrastructure", "db", "schema.sql"));

        // The SQL text (the string beginning with start) a method of a Core class holds.
        internal static string Sql(string className, string methodName, string start) =>
            CompiledCode.Strings("CsLibrary", "Torvoza.Galtenix.Classes." + className, methodName, (m, il, i) => true).Single(t => t.StartsWith(start));

        internal static List<Dictionary<string, object>> Rows(Torvoza.Galtenix.SQL.cSQLConnection vo, string sql, params object[] values)
        {
            var query = CSQLQuery.ExecuteQuery(vo, sql, values);
            Assert.True(query.Success, sql);
            var rows = new List<Dictionary<string, object>>();
            for (; !query.EOF; query.Skip(1))
            {
                rows.Add(Enumerable.Range(1, query.FCount).ToDictionary(n => query.FieldName(n), n => query.FieldGetObject(n)));
            }

            return rows;
        }
    }
}
