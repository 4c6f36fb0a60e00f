/*
 * Marker attribute with no members, allowed on properties, fields and parameters.
 */
using System;

namespace Desktop.Common.Configuration
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
    public sealed class PerspectiveContextAttribute : Attribute
    {
    }
}
