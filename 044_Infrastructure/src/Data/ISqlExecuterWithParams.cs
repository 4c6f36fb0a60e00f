/*
 * Extends ISqlExecuter with variants that take positional parameters as an object array instead of
 * a name map. The interface and each of its members are hidden from IntelliSense. Two overloads
 * also take a nullable-bool array named replaceEmptyValues next to queryParams.
 */
using System.ComponentModel;

namespace Infrastructure.Data
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ISqlExecuterWithParams : ISqlExecuter
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        bool ExecuteNoneQueryParams(string command, params object[] queryParams);

        [EditorBrowsable(EditorBrowsableState.Never)]
        bool ExecuteNoneQueryParams(string query, object[] queryParams, bool?[] replaceEmptyValues);

        [EditorBrowsable(EditorBrowsableState.Never)]
        ISqlEnumerableResult ExecuteQueryParams(string command, params object[] queryParams);

        [EditorBrowsable(EditorBrowsableState.Never)]
        ISqlEnumerableResult ExecuteQueryParams(string query, object[] queryParams, bool?[] replaceEmptyValues);

        [EditorBrowsable(EditorBrowsableState.Never)]
        object ExecuteScalarParams(string command, params object[] queryParams);
    }
}
