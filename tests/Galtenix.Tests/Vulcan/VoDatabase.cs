using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Text.RegularExpressions;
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

        private static readonly string[] Assemblies = { "CsLibrary", "Galtenix", "Vo.ProjectLibrary", "Torvoza.Galtenix", "Desktop.Reports", "SYVARO", "Integration.IFCImport.Systems", "Domain" };

        // The statement texts (beginning SELECT, INSERT, UPDATE or DELETE) that name what pattern matches, of the VO code's
        // types that stand once under their name.
        internal static List<string> Statements(string pattern) => Assemblies.SelectMany(a =>
        {
            using (var pe = new PEReader(File.OpenRead(Assembly.Load(a).Location)))
            {
                var metadata = pe.GetMetadataReader();
                return metadata.TypeDefinitions.Select(metadata.GetTypeDefinition).Select(t => metadata.GetString(t.Namespace) + "." + metadata.GetString(t.Name))
                    .GroupBy(n => n).Where(g => g.Count() == 1).Select(g => g.Key).ToList().SelectMany(t => CompiledCode.Strings(a, t, null, (m, il, i) => true));
            }
        }).Where(t => Regex.IsMatch(t, pattern) && Regex.IsMatch(t, @"^\s*(SELECT|INSERT|UPDATE|DELETE)\b", RegexOptions.IgnoreCase)).Distinct().ToList();

        // Runs each text on the schema after prefix ("EXPLAIN " runs nothing), each "?" a NULL, "{0}" TRUE and an open
        // condition or list at its end closed. Pieces of a statement the code puts together fail to parse and pass; a name
        // the schema lacks (relation, column, function) fails the text unless pass matches it or it is a FROM-clause entry
        // a piece misses; where whole says the text is a statement of its own, any error but a NULL in a key column fails
        // it. Gives the failures and the count of texts that ran.
        internal static (List<string> Failures, int Ran) Check(Torvoza.Galtenix.SQL.cSQLConnection vo, IEnumerable<string> texts, string prefix, Func<string, bool> whole, string pass = "^$")
        {
            var failures = new List<string>();
            var ran = 0;
            foreach (var text in texts)
            {
                var sql = Regex.Replace(Regex.Replace(text.Replace("?", "NULL").Replace("{0}", "TRUE").TrimEnd(' ', ';', '\n', '\r'), @"(WHERE|AND)\s*\($", "$1 (TRUE)"), @"\bIN\s*\($", "IN (NULL)");
                var query = CSQLQuery.ExecuteQueryWithConnection(vo, prefix + sql, null, ExecuteMethod.ToTable, ErrorHandling.Handle);
                var error = query.Error as PostgresException;
                var named = error != null && (error.SqlState == "42P01" || error.SqlState == "42703" || error.SqlState == "42883");
                if (query.Success)
                    ran++;
                else if (error?.SqlState != "23502" && (whole(text) || named && !error.MessageText.StartsWith("missing FROM-clause entry") && !Regex.IsMatch(error.MessageText, pass)))
                    failures.Add(query.Error?.Message + ": " + text);
            }

            return (failures, ran);
        }
    }
}
