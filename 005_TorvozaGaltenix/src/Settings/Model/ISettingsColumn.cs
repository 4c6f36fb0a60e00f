/*
 * Describes one settings table column: its database name, display label, help text and DbType,
 * plus validation rules, and a type test that the persisters use to pick columns.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Torvoza.Galtenix.Settings.Model
{
    public interface ISettingsColumn
    {
        string ColumnName { get; }
        string ColumnLabel { get; }
        string HelpText { get; }
        DbType DataType { get; }

        ISettingsColumn ValidateFor(Func<string, string> validationLogic);
        IEnumerable<string> Validate(string value);

        bool IsA<T>()
            where T : ISettingsColumn;
    }
}
