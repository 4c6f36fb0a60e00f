/*
 * Converts a column's string cell into the object bound as a SQL parameter. An array column has
 * its value wrapped in braces. Other columns look up a parser by DbType: Decimal, Double and Int32
 * are parsed, and any other type passes the string through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Torvoza.Galtenix.Settings.Model.Persisters
{
    public static class PersistenceExtensions
    {
        public static object GetParameterFor(
            this ISettingsColumn column,
            string value)
        {
            // The comparison is on the exact type, so only an unwrapped ArraySettingsColumn<T>
            // matches, not a subclass or a wrapper around one.
            if (column.GetType().IsGenericType && column.GetType() == typeof(ArraySettingsColumn<>).MakeGenericType(column.GetType().GenericTypeArguments))
            {
                // Example: "a,b" becomes "{ a,b}".
                return "{ " + value + "}";
            }
            else
            {
                return GetParameterFor(column.DataType, value);
            }
        }

        private static object GetParameterFor(
            DbType type,
            string value)
        {
            Func<string, object> transform = x => value;
            if (TransformMap.ContainsKey(type))
            {
                transform = TransformMap[type];
            }
            return transform(value);
        }

        /// <summary>
        /// For these three types an empty or null cell becomes a null parameter, and a non-numeric
        /// cell makes Parse throw.
        /// </summary>
        private static readonly IDictionary<DbType, Func<string, object>> TransformMap =
            new Dictionary<DbType, Func<string, object>>
                {
                    {DbType.Decimal, x => string.IsNullOrEmpty(x) ? null : (object)decimal.Parse(x)},
                    {DbType.Double,  x => string.IsNullOrEmpty(x) ? null : (object)double.Parse(x)},
                    {DbType.Int32,   x => string.IsNullOrEmpty(x) ? null : (object)int.Parse(x)}
                };
    }
}
