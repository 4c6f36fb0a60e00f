/*
 * Contract for a query result over an ISqlConnection: success flag, error and affected rows, a row
 * cursor with BOF, EOF and navigation, typed field getters, and access as a DataTable, an
 * enumerator or a reader callback. Error is a DbException, while HandleError takes an
 * NpgsqlException, which derives from it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Npgsql;
using SybeTra.Torvoza.Galtenix.Library;
using System.Data.Common;
using SybeTra.Infrastructure.Data;

namespace SybeTra.Torvoza.Galtenix.Library
{
    public interface ICSQLQueryForVulcan
    {
        ISqlConnection Connection { get; }
        bool Success { get; }
        DbException Error { get; }
        SqlError ErrorDescription { get; }
        DbDataReader Reader { get; }
        int AffectedRows { get; }
        ErrorHandling ErrorHandling { get; set; }

        bool BOF { get; }
        bool EOF { get; }
        int FCount { get; }
        int RowCount { get; }

        DataTable GetResultTable();
        void Close();
        void GoBottom();
        void GoTo(int n);
        void GoTop();
        void Skip(int n);

        byte[] FieldGetBinaryByName(string name);
        bool FieldGetBoolByName(string name);
        object FieldGetObjectByName(string name);
        DateTime FieldGetDateTimeByName(string name);
        /// <summary>
        /// Only decimal, int and object getters take a column index. Every other type is read by
        /// field name.
        /// </summary>
        decimal FieldGetDecimal(int col);
        decimal FieldGetDecimalByName(string name);
        double FieldGetDoubleByName(string name);
        int FieldGetInt(int col);
        int FieldGetIntByName(string name);
        object FieldGetObject(int col);
        string FieldGetStringByName(string name);

        string FieldName(int col);

        void Dispose();

        /// <summary>
        /// A public GetEnumerator with this shape lets foreach iterate the query's DataRow items
        /// directly, even though the interface does not extend IEnumerable.
        /// </summary>
        IEnumerator<DataRow> GetEnumerator();
        void ExecuteReaderAction(Action<DbDataReader> readerAction);
        void PresentError(string caption, SqlErrorMessage message);
        bool HandleError(NpgsqlException e);
    }
}
