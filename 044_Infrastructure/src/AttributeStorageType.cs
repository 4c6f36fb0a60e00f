using System;

namespace Infrastructure
{
    /// <summary>
    /// Physical storage kind of an attribute value.
    /// </summary>
    public enum AttributeStorageType
    {
        Text,
        Int,
        Integer = Int,
        Decimal,
        Boolean,
        DateTime,
        Array,
        Binary,
        // Other names the callers use for the same kinds:
        String = Text,
        TEXT = Text,
        Character = Text,
        INTEGER = Int,
        Date = DateTime,
        List = Array,
        Collection = Array,
        Timestamp = DateTime,
        Bool = Boolean,
        Numeric = Decimal,
        Double = Decimal,
        // The neutral-value switches of 010's area rows (ProjectRowViewModel: String, Bit, Number,
        // Boolean; its twin RoomGroupTypeRowViewModel: String, Integer, Float, Boolean).
        Bit = Int,
        Number = Decimal,
        Float = Decimal,
        // Names read only by filters whose SQL takes a text column (012 Article/OccurrencePropertyMapper's
        // sub-item columns: STRING_AGG; 013 Member/SystemComponentSuggestionsService's search: ILIKE):
        // as FromDataType they matched no attribute (a type's StorageType is never FromDataType).
        Physical = Text,
        Database = Text,
        Simple = Text,
        DB_COLUMN = Text,
        // Names that say where a value comes from, not how it is kept: the kind then follows the
        // attribute's data type (see AttributeType).
        FromDataType = 100,
        Standard = FromDataType,
        Default = FromDataType,
        Persistent = FromDataType,
        Column = FromDataType,
        Domain = FromDataType,
        System = FromDataType,
        User = FromDataType,
        Reference = FromDataType,
        ImplicitId = FromDataType,
        DbText = FromDataType,
        DbSelect = FromDataType,
        DbContextData = FromDataType,
        Returning = FromDataType,
        Volatile = FromDataType,
        Static = FromDataType,
        Scalar = FromDataType,
        Value = FromDataType,
        // A single-value column (004 specification/function-program keys typed Number, 009's Midafen
        // key typed String): the kind follows the data type.
        Single = FromDataType,
        None = FromDataType
    }
}
