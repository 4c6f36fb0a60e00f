/*
 * Runs SQL text with named parameters given as a read-only name-to-value map. It covers queries
 * that return an enumerable result, non-queries, scalars, reader callbacks, stored procedures, and
 * transaction begin, commit and rollback. Members marked EditorBrowsable Never are hidden from
 * IntelliSense but can still be called.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;

namespace Infrastructure.Data
{
    public interface ISqlExecuter
    {
        ISqlServerInfo ServerInfo { get; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        ISqlEnumerableResult ExecuteQuery(string command, IReadOnlyDictionary<string, object> parameters);

        bool ExecuteNonQuery(string command, IReadOnlyDictionary<string, object> parameters);

        object ExecuteScalar(string command, IReadOnlyDictionary<string, object> parameters);

        /// <summary>
        /// The DbDataReader is passed into the callback rather than returned, and the call reports
        /// its outcome as a bool.
        /// </summary>
        bool ExecuteToReader(string command, Action<DbDataReader> readDataAction, IReadOnlyDictionary<string, object> parameters);

        bool ExecuteStoredProcedure(string command, IReadOnlyDictionary<string, object> parameters);

        IDbTransaction BeginTransaction();

        [EditorBrowsable(EditorBrowsableState.Never)]
        void Commit();

        [EditorBrowsable(EditorBrowsableState.Never)]
        void Rollback();
    }
}
