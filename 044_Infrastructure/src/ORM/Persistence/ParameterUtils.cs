using System;
using System.Collections.Generic;
using Infrastructure.ORM.Attribute;
using System.Linq;
using Infrastructure.Data;

namespace Infrastructure.ORM.Persistence
{
    /// <summary>
    /// Builds named SQL parameters, replacing empty values with null or null with a typed empty
    /// value, depending on the attribute definition.
    /// </summary>
    public static class ParameterUtils
    {
        /// <summary>
        /// Get a sql parameter with the correct format name for a database attribute.
        /// </summary>
        /// <param name="databaseValue">the value of the attribute</param>
        /// <param name="definition">the definition of the attribute</param>
        /// <returns>the key value pair</returns>
        public static KeyValuePair<string, object> GetSqlParameter(object databaseValue, DbValueAttributeDefinition definition)
        {
            return GetSqlParameter(databaseValue, definition.StringId, definition.ReplaceEmptyWithNull);
        }

        /// <summary>
        /// Get a sql parameter with the correct format name for a database attribute.
        /// </summary>
        /// <param name="databaseValue">the value of the attribute</param>
        /// <param name="definition">the "from" definition of the attribute</param>
        /// <param name="parameterName">the "to" name of the parameter</param>
        /// <returns>the key value pair</returns>
        public static KeyValuePair<string, object> GetSqlParameter(object databaseValue, IPersistenceAttribute definition, string parameterName)
        {
            return GetSqlParameter(databaseValue, parameterName, definition.ReplaceEmptyWithNull);
        }

        public static KeyValuePair<string, object> GetSqlParameter(object value, string parameterName, bool replaceWithNull)
        {
            // A value is sent as null only when it is empty and the definition allows replacement.
            return new KeyValuePair<string, object>(parameterName, DBUtil.IsValueEmpty(value) & replaceWithNull ? null : value);
        }

        public static KeyValuePair<string, object> GetSqlParameter(DbParametricItem item, IPersistenceAttribute definition, int? index)
        {
            return GetSqlParameter(item, definition, index, false);
        }

        public static KeyValuePair<string, object> GetLastPersistedSqlParameter(DbParametricItem item, IPersistenceAttribute definition, int? index, IDbItemMapper mapper = null)
        {
            return GetSqlParameter(item, definition, index, true, mapper);
        }

        public static Dictionary<string, object> ParamsToDictionary(
            this DbParametricItem item,
            IEnumerable<IPersistenceAttribute> attributes,
            int? startIndex = null,
            IDbItemMapper mapper = null)
        {
            // startIndex++ numbers the parameters in enumeration order, for example 3 gives p3,
            // p4, ...; a null start leaves every index null, so the column names are used instead.
            return attributes
                .Select(a => GetSqlParameter(item, a, startIndex++, false, mapper)).ToDictionary(a => a.Key, a => a.Value, StringComparer.Ordinal);
        }

        private static KeyValuePair<string, object> GetSqlParameter(
            DbParametricItem item,
            IPersistenceAttribute definition,
            int? index,
            bool useLoadedValue,
            IDbItemMapper mapper = null)
        {
            object value = useLoadedValue ? definition.GetLastPersistedValue(item) : definition.GetPersistValue(item);
            // A number kept in a text property (a project id), or in a foreign key of the mapper's
            // that is typed as text while the key it refers to is a number, is sent as the number
            // its column holds.
            if (value is string text && (definition.AttributeStorageType == AttributeStorageType.Int || RefersToIntKey(mapper, definition))
                && int.TryParse(text, out var number))
                value = number;
            // Null values for columns that don't replace empty with null are sent as the storage
            // type's empty value, as set in GetEmptyValue.
            if (definition.ReplaceEmptyWithNull && DBUtil.IsValueEmpty(value))
                value = null;
            else if (!definition.ReplaceEmptyWithNull && value == null)
                value = GetEmptyValue(definition);

            // With an index the name is positional, for example p2; without one the column name is
            // used.
            string paramName = index.HasValue ? $"p{index}" : definition.DbAttribName;
            return GetSqlParameter(value, paramName, definition.ReplaceEmptyWithNull);
        }

        private static bool RefersToIntKey(IDbItemMapper mapper, IPersistenceAttribute definition) =>
            mapper != null && mapper.RelatedItemDefinitions.Any(r => r.ForeignKeyDefinitions.Any(f => ReferenceEquals(f, definition))
                && r.RelatedKeyDefinitions.All(k => k.AttributeStorageType == AttributeStorageType.Int));

        private static object GetEmptyValue(IPersistenceAttribute att)
        {
            switch (att.AttributeStorageType)
            {
                case AttributeStorageType.Boolean:
                    return false;
                case AttributeStorageType.DateTime:
                    return DateTime.MinValue;
                case AttributeStorageType.Decimal:
                case AttributeStorageType.Int:
                    return 0;
                case AttributeStorageType.Text:
                    return string.Empty;
                case AttributeStorageType.Array:
                    return new string[0];
                case AttributeStorageType.Binary:
                    return new byte[0];
                default:
                    // Any storage type not listed above has no empty value, so it is rejected.
                    throw new ArgumentOutOfRangeException(nameof(att));
            }
        }
    }
}
