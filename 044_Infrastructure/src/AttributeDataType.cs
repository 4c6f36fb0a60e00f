using System;

namespace Infrastructure
{
    /// <summary>
    /// Logical data type of an attribute, separate from how it is stored (see
    /// AttributeStorageType).
    /// </summary>
    public enum AttributeDataType
    {
        Text,
        Id,
        ForeignKeyId,
        Area,
        Length,
        Integer,
        Numeric,
        Currency,
        Logic,
        Date,
        DateTime,
        Color,
        Hidden,
        Password,
        ForeignKey,
        // Other names the callers use for the same types:
        String = Text,
        Int = Integer,
        Long = Integer,
        Boolean = Logic,
        Bool = Logic,
        Money = Currency
    }
}
