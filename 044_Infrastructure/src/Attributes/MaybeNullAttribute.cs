using System;

namespace Infrastructure.Attributes
{
    /// <summary>
    /// Marks a member whose value may be null (or a zero handle): callers check it before use.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class MaybeNullAttribute : Attribute
    {
    }
}
