/*
 * Holds the ordered list of property definitions that make up one row of a property group. Fields
 * starts empty and is filled once by the chosen constructor, from a single definition, from a
 * sequence, or not at all.
 */
using System.Collections.Generic;
using Infrastructure.Property.Model;

namespace Frontend.Controls.WPF.Property
{
    /// <summary>
    ///     Class used to store control definitions for a single row
    /// </summary>
    public sealed class DisplayablePropertiesRow : IDisplayablePropertiesRow
    {
        public List<IDisplayablePropertyDefinition> Fields { get; } = new List<IDisplayablePropertyDefinition>();

        public DisplayablePropertiesRow(IDisplayablePropertyDefinition def)
        {
            Fields.Add(def);
        }

        public DisplayablePropertiesRow(IEnumerable<IDisplayablePropertyDefinition> defs)
        {
            Fields.AddRange(defs);
        }

        public DisplayablePropertiesRow() { }
    }
}
