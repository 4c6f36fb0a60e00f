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
        Binary
    }
}
