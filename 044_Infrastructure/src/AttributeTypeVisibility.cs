using System;

namespace Infrastructure
{
    /// <summary>
    /// Order runs from most hidden to most prominent.
    /// </summary>
    public enum AttributeTypeVisibility
    {
        Internal,
        Secondary,      // Hidden in Editors, can be overridden
        Normal,         // Normal Attribute, shown everywhere
        Primary,        // reserved for the product's own attributes, or future attributes that has a big impact
        // Other names the callers use:
        Expert = Secondary,
        Read = Normal,
        GuiAndDb = Normal,
        AllView = Normal,
        UIQueryResultAndExport = Normal
    }
}
