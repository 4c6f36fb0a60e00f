/*
 * Disposable cursor over a query result. RowCount and EOF describe the result, typed getters read
 * a field by column name or index, and Skip takes a row count that defaults to 1.
 */
using System;

namespace Infrastructure.Data
{
    public interface ISqlQueryResult : ISqlResult, IDisposable
    {
        int RowCount { get; }

        bool EOF { get; }

        object FieldGetObjectByName(string name);

        int FieldGetIntByName(string name);

        int FieldGetInt(int colIndex);

        string FieldGetStringByName(string name);

        bool FieldGetBoolByName(string name);

        object FieldGetObject(int colIndex);

        byte[] FieldGetBinaryByName(string name);

        DateTime FieldGetDateTimeByName(string name);

        void Skip(int rowsToSkip = 1);
    }
}
