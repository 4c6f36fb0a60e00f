/*
 * One row of a property layout, holding its field definitions in a mutable List.
 */
using System.Collections.Generic;
using Infrastructure.Property.Model;

namespace Frontend.Controls.WPF.Property
{
    public interface IDisplayablePropertiesRow
    {
        #region PROPERTIES
        List<IDisplayablePropertyDefinition> Fields { get; }

        #endregion
    }
}
