/*
 * Runs queries and stored procedures against the connection given at construction, and passes the
 * error-handling mode chosen in the constructor (UI by default) through to CSQLQuery.
 */
using System.Collections.Generic;
using System.Data;
using Infrastructure.Data;

namespace Torvoza.Galtenix.SQL
{
    public class SqlExecuterWithConnection : Library.SqlExecuter
    {
        private readonly ISqlConnection connection;

        public SqlExecuterWithConnection(ISqlConnection connection, Library.ErrorHandling errorHandling = Library.ErrorHandling.UI) : base(errorHandling)
        {
            this.connection = connection;
        }

        public override ISqlEnumerableResult ExecuteQuery(string command, IReadOnlyDictionary<string, object> parameters = null)
        {
            // Query results are built as a table (ExecuteMethod.ToTable).
            return Library.CSQLQuery.ExecuteQueryWithConnection(connection, command, parameters, Library.ExecuteMethod.ToTable, ErrorHandling);
        }

        public override bool ExecuteStoredProcedure(string command, IReadOnlyDictionary<string, object> parameters = null)
        {
            // Returns the success flag that CSQLQuery reports for a non-query stored procedure
            // call.
            return Library.CSQLQuery.ExecuteNoneQueryWithConnection(connection, command, parameters, CommandType.StoredProcedure, ErrorHandling);
        }
    }
}
