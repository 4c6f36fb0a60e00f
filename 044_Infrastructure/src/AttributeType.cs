/*
 * Describes an attribute's value by pairing a logical data kind with a storage kind, unit, decimal
 * precision and visibility, and maps that storage kind to SQL empty literals. The constructors
 * derive the storage kind through StorageTypeFor, and the precision and visibility defaults follow
 * from it. The factory methods map a storage kind or a .NET type to a starting instance. Instances
 * change only through Mutate, which clones with MemberwiseClone and overrides just the fields it
 * is given, so one instance can be shared by many callers.
 */
using System;
using Infrastructure.Units;

namespace Infrastructure
{
    /// <summary>
    /// What an attribute holds (DataType), how it is stored (StorageType), its unit, decimal
    /// precision and where it is shown. Unchangeable: Mutate gives a changed copy.
    /// </summary>
    public class AttributeType
    {
        /// <summary>
        /// Lets StorageTypeFor pick the storage kind, and the precision default follows from that
        /// choice. For example, Numeric maps to Decimal and so gets DecimalPrecision 2, while
        /// Integer maps to Int and gets 0.
        /// </summary>
        public AttributeType(AttributeDataType dataType, UnitTypes unitType = UnitTypes.Undefined)
            : this(StorageTypeFor(dataType), dataType, unitType)
        {
        }

        public AttributeType(AttributeStorageType storageType, AttributeDataType dataType, UnitTypes unitType = UnitTypes.Undefined)
        {
            // A list data type is always kept as an array, whatever scalar kind the caller names.
            StorageType = storageType == AttributeStorageType.FromDataType || dataType == AttributeDataType.Array ? StorageTypeFor(dataType) : storageType;
            DataType = dataType;
            UnitType = unitType;
            // Decimal values get two digits unless told otherwise.
            DecimalPrecision = storageType == AttributeStorageType.Decimal ? 2 : 0;
            // Hidden and foreign-key attributes are internal.
            Visibility = dataType == AttributeDataType.Hidden || dataType == AttributeDataType.ForeignKeyId || dataType == AttributeDataType.ForeignKey
                ? AttributeTypeVisibility.Internal
                : AttributeTypeVisibility.Normal;
        }

        public AttributeDataType DataType { get; private set; }

        public AttributeStorageType StorageType { get; private set; }

        public UnitTypes UnitType { get; private set; }

        public int DecimalPrecision { get; private set; }

        public AttributeTypeVisibility Visibility { get; private set; }

        public bool IsInternal => Visibility == AttributeTypeVisibility.Internal;

        /// <summary>
        /// Every argument left null keeps the current value. Storage is re-derived only when
        /// FromDataType is passed, and then from the new data type: Mutate(dataType: Logic,
        /// storageType: FromDataType) on a Text type gives Boolean storage, while Mutate(dataType:
        /// Logic) alone keeps Text storage. Precision and visibility are never re-derived here, and
        /// the constructor's array rule is not applied.
        /// </summary>
        public AttributeType Mutate(AttributeDataType? dataType = null, AttributeStorageType? storageType = null, UnitTypes? unit = null,
            int? decimalPrecision = null, AttributeTypeVisibility? visibility = null)
        {
            var copy = (AttributeType)MemberwiseClone();
            copy.DataType = dataType ?? DataType;
            copy.StorageType = storageType == AttributeStorageType.FromDataType ? StorageTypeFor(copy.DataType) : storageType ?? StorageType;
            copy.UnitType = unit ?? UnitType;
            copy.DecimalPrecision = decimalPrecision ?? DecimalPrecision;
            copy.Visibility = visibility ?? Visibility;
            return copy;
        }

        /// <summary>
        /// Forwards by name to the full Mutate, so only unit and precision can change; storage,
        /// data type and visibility stay as they are.
        /// </summary>
        public AttributeType Mutate(UnitTypes? unitType = null, int? precision = null) =>
            Mutate(unit: unitType, decimalPrecision: precision);

        /// <summary>
        /// The type of a value kept in this storage kind.
        /// </summary>
        public static AttributeType CreateFromStorageType(AttributeStorageType storageType)
        {
            // Storage kinds without a case, Text and FromDataType among them, fall to the default
            // and give Text storage with Text data.
            switch (storageType)
            {
                case AttributeStorageType.Int: return new AttributeType(storageType, AttributeDataType.Integer);
                case AttributeStorageType.Decimal: return new AttributeType(storageType, AttributeDataType.Numeric);
                case AttributeStorageType.Boolean: return new AttributeType(storageType, AttributeDataType.Logic);
                case AttributeStorageType.DateTime: return new AttributeType(storageType, AttributeDataType.DateTime);
                case AttributeStorageType.Array: return new AttributeType(storageType, AttributeDataType.Array);
                case AttributeStorageType.Binary: return new AttributeType(storageType, AttributeDataType.Binary);
                default: return new AttributeType(AttributeStorageType.Text, AttributeDataType.Text);
            }
        }

        public static AttributeType Int() => new AttributeType(AttributeDataType.Integer);

        public static AttributeType DateTime => new AttributeType(AttributeDataType.DateTime);

        public static AttributeType Date => new AttributeType(AttributeDataType.Date);

        /// <summary>
        /// The visibility argument always replaces the one the constructor derived. So
        /// Create(AttributeDataType.Hidden) yields Normal visibility unless Internal is passed.
        /// </summary>
        public static AttributeType Create(AttributeDataType dataType, AttributeTypeVisibility visible = AttributeTypeVisibility.Normal) =>
            new AttributeType(dataType).Mutate(visibility: visible);

        /// <summary>
        /// The type of an attribute bound to a property of this .NET type.
        /// </summary>
        public static AttributeType CreateFromSystemType(Type type)
        {
            // Unwrapping Nullable first makes int? and int give the same type.
            type = Nullable.GetUnderlyingType(type) ?? type;
            // Enums count as integers and so get Int storage.
            if (type == typeof(int) || type == typeof(long) || type == typeof(short) || type.IsEnum)
                return new AttributeType(AttributeDataType.Integer);
            if (type == typeof(decimal) || type == typeof(double) || type == typeof(float))
                return new AttributeType(AttributeDataType.Numeric);
            if (type == typeof(bool))
                return new AttributeType(AttributeDataType.Logic);
            if (type == typeof(System.DateTime))
                return new AttributeType(AttributeStorageType.DateTime, AttributeDataType.DateTime);
            // byte[] is itself an array, so this test must stay before the IsArray test; otherwise
            // byte arrays would get Array storage.
            if (type == typeof(byte[]))
                return new AttributeType(AttributeStorageType.Binary, AttributeDataType.Text);
            // Other arrays keep Text as their data type but get Array storage. This holds because
            // the storage argument is not FromDataType and the data type is not Array.
            if (type.IsArray)
                return new AttributeType(AttributeStorageType.Array, AttributeDataType.Text);
            // Anything else, such as string or Guid, is Text with Text storage.
            return new AttributeType(AttributeDataType.Text);
        }

        /// <summary>
        /// The SQL literal standing for an empty value of this type (COALESCE and NULLIF use it).
        /// </summary>
        public string GetSqlEmptyValue()
        {
            // The literals are PostgreSQL forms: '-infinity' is a timestamp before every other,
            // '{}' is the empty array and ''::bytea is an empty byte string. Text and FromDataType
            // storage take the default empty string literal.
            switch (StorageType)
            {
                case AttributeStorageType.Int:
                case AttributeStorageType.Decimal:
                    return "0";
                case AttributeStorageType.Boolean:
                    return "false";
                case AttributeStorageType.DateTime:
                    return "'-infinity'";
                case AttributeStorageType.Array:
                    return "'{}'";
                case AttributeStorageType.Binary:
                    return "''::bytea";
                default:
                    return "''";
            }
        }

        /// <summary>
        /// Gives the default storage kind for each data kind; the constructors use it, and so does
        /// Mutate when FromDataType is asked for. Date and DateTime share DateTime storage, and
        /// Color and all key kinds are kept as Int. Any data kind without a case, Hidden and Text
        /// among them, is stored as Text.
        /// </summary>
        static AttributeStorageType StorageTypeFor(AttributeDataType dataType)
        {
            switch (dataType)
            {
                case AttributeDataType.Area:
                case AttributeDataType.Length:
                case AttributeDataType.Numeric:
                case AttributeDataType.Currency:
                    return AttributeStorageType.Decimal;
                case AttributeDataType.Logic:
                    return AttributeStorageType.Boolean;
                case AttributeDataType.Id:
                case AttributeDataType.ForeignKeyId:
                case AttributeDataType.ForeignKey:
                case AttributeDataType.Integer:
                case AttributeDataType.Color:
                    return AttributeStorageType.Int;
                case AttributeDataType.Date:
                case AttributeDataType.DateTime:
                    return AttributeStorageType.DateTime;
                case AttributeDataType.Array:
                    return AttributeStorageType.Array;
                case AttributeDataType.Binary:
                    return AttributeStorageType.Binary;
                default:
                    return AttributeStorageType.Text;
            }
        }
    }
}
