/*
 * Marker attribute with no members, allowed only on classes.
 */
using System;

namespace Desktop.Common.Configuration
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class NeedsDialogParametersAttribute : Attribute
    {
    }
}
