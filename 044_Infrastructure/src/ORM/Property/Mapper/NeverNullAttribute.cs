using System;

namespace Infrastructure.ORM.Property.Mapper
{
    /// <summary>
    /// Marks a property of a property mapper that is always set.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NeverNullAttribute : System.Attribute
    {
    }
}
