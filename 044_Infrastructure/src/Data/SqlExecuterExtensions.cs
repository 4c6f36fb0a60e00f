/*
 * Extension methods on ISqlExecuter. The short overloads forward with null parameters, and Query
 * starts a fluent builder. Chained Arg calls collect named values into one ParamDictionary, and a
 * final execute method passes the query and that collection to the executer. Nullable overloads
 * map null to DBNull.Value, enums are stored as their int value, and typed scalars are converted
 * through Utils.ConvertTo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Linq;
using Dapper;
using Infrastructure.Extensions;

namespace Infrastructure.Data
{
    public static class SqlExecuterExtensions
    {
        /// <summary>
        /// Hidden from IntelliSense, although callers can still use it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static ISqlEnumerableResult ExecuteQuery(this ISqlExecuter executer, string command)
        {
            return executer.ExecuteQuery(command, null);
        }

        public static object ExecuteScalar(this ISqlExecuter executer, string command)
        {
            return executer.ExecuteScalar(command, null);
        }

        public static TResult ExecuteScalar<TResult>(this ISqlExecuter executer, string command)
        {
            return ExecuteScalar<TResult>(executer, command, null);
        }

        /// <summary>
        /// The raw scalar, which may be null or DBNull, is passed to Utils.ConvertTo, so the
        /// conversion rules for TResult live there.
        /// </summary>
        public static TResult ExecuteScalar<TResult>(this ISqlExecuter executer, string command, IReadOnlyDictionary<string, object> parameters)
        {
            return ConvertSqlResult<TResult>(executer.ExecuteScalar(command, parameters));
        }

        public static bool ExecuteNonQuery(this ISqlExecuter executer, string command)
        {
            return executer.ExecuteNonQuery(command, null);
        }

        /// <summary>
        /// Kept as an alias that forwards unchanged to ExecuteNonQuery.
        /// </summary>
        [Obsolete("Use ExecuteNonQuery instead")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static bool ExecuteNoneQuery(this ISqlExecuter executer, string command)
        {
            return executer.ExecuteNonQuery(command, null);
        }

        [Obsolete("Use ExecuteNonQuery instead")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static bool ExecuteNoneQuery(this ISqlExecuter executer, string command, IReadOnlyDictionary<string, object> parameters)
        {
            return executer.ExecuteNonQuery(command, parameters);
        }

        public static bool ExecuteToReader(this ISqlExecuter executer, string command, Action<DbDataReader> readDataAction)
        {
            return executer.ExecuteToReader(command, readDataAction, null);
        }

        public static bool ExecuteStoredProcedure(this ISqlExecuter executer, string command)
        {
            return executer.ExecuteStoredProcedure(command, null);
        }

        /// <summary>
        /// The query is checked before any builder exists, so a null or empty query never reaches
        /// the executer.
        /// </summary>
        public static SqlExecuterQueryBuilder Query(this ISqlExecuter executer, string query)
        {
            query.ThrowIfNullOrEmpty("query");
            return new SqlExecuterQueryBuilder(executer, query);
        }

        private static TResult ConvertSqlResult<TResult>(object result)
        {
            return Utils.ConvertTo<TResult>(result);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public sealed class SqlExecuterQueryBuilder
        {
            private readonly ISqlExecuter executer;
            private readonly string query;
            /// <summary>
            /// Every Arg call on one builder adds to this single collection, and each execute
            /// method reuses it, so the builder can be run more than once with the same arguments.
            /// </summary>
            private readonly ParamDictionary arguments = new ParamDictionary();

            internal SqlExecuterQueryBuilder(ISqlExecuter executer, string query)
            {
                this.executer = executer;
                this.query = query;
            }

            public SqlExecuterQueryBuilder Arg(string arg, string argValue)
            {
                arguments.Add(arg, argValue);
                return this;
            }

            public SqlExecuterQueryBuilder Arg(string arg, int argValue)
            {
                arguments.Add(arg, argValue);
                return this;
            }

            public SqlExecuterQueryBuilder Arg(string arg, int? argValue)
            {
                // For example, Arg("id", (int?)null) stores DBNull.Value, while Arg("id", (int?)5)
                // stores the int 5 through the non-nullable overload.
                return argValue.HasValue ? Arg(arg, argValue.Value) : ArgNull(arg);
            }

            public SqlExecuterQueryBuilder Arg(string arg, double argValue)
            {
                arguments.Add(arg, argValue);
                return this;
            }

            public SqlExecuterQueryBuilder Arg(string arg, double? argValue)
            {
                return argValue.HasValue ? Arg(arg, argValue.Value) : ArgNull(arg);
            }

            public SqlExecuterQueryBuilder Arg(string arg, bool argValue)
            {
                arguments.Add(arg, argValue);
                return this;
            }

            public SqlExecuterQueryBuilder Arg(string arg, bool? argValue)
            {
                return argValue.HasValue ? Arg(arg, argValue.Value) : ArgNull(arg);
            }

            public SqlExecuterQueryBuilder Arg(string arg, DateTime argValue)
            {
                arguments.Add(arg, argValue);
                return this;
            }

            public SqlExecuterQueryBuilder Arg(string arg, DateTime? argValue)
            {
                return argValue.HasValue ? Arg(arg, argValue.Value) : ArgNull(arg);
            }

            public SqlExecuterQueryBuilder Arg(string arg, Guid argValue)
            {
                arguments.Add(arg, argValue);
                return this;
            }

            /// <summary>
            /// The sequence is stored as given, without copying or enumerating it here.
            /// </summary>
            public SqlExecuterQueryBuilder Arg<TArg>(string arg, IEnumerable<TArg> argValues)
            {
                arguments.Add(arg, argValues);
                return this;
            }

            public SqlExecuterQueryBuilder Arg(string arg, DBNull argValue)
            {
                arguments.Add(arg, argValue);
                return this;
            }

            public SqlExecuterQueryBuilder Arg(string arg, Enum argValue)
            {
                // Convert.ToInt32 uses the enum's numeric value; for example, a member with value
                // 3 is sent as 3. A long-based value outside the int range throws
                // OverflowException.
                var intVal = Convert.ToInt32(argValue);
                arguments.Add(arg, intVal);
                return this;
            }

            public SqlExecuterQueryBuilder ArgNull(string arg)
            {
                // DBNull.Value, rather than a C# null, is what marks a SQL NULL argument.
                arguments.Add(arg, DBNull.Value);
                return this;
            }

            public bool ExecuteNonQuery()
            {
                return executer.ExecuteNonQuery(query, arguments);
            }

            public object ExecuteScalar()
            {
                return executer.ExecuteScalar(query, arguments);
            }

            public TResult ExecuteScalar<TResult>()
            {
                return ConvertSqlResult<TResult>(executer.ExecuteScalar(query, arguments));
            }

            public ISqlEnumerableResult ExecuteQuery()
            {
                return executer.ExecuteQuery(query, arguments);
            }

            public bool ExecuteToReader(Action<DbDataReader> readDataAction)
            {
                return executer.ExecuteToReader(query, readDataAction, arguments);
            }

            public ReadOnlyList<TResult> Read<TResult>()
            {
                // The result starts empty, so if the reader callback never runs, an empty list is
                // returned.
                var result = Enumerable.Empty<TResult>();
                ExecuteToReader(reader =>
                {
                    // The rows are copied into a list inside the callback, so the returned data
                    // does not depend on the reader after ExecuteToReader returns.
                    result = EnumerableExtensions.AsList(reader.Parse<TResult>());
                });
                return result.AsReadOnly();
            }

            [System.Diagnostics.Conditional("DEBUG")]
            void DidFinish()
            {
                GC.SuppressFinalize(this);
            }
        }
    }
}
