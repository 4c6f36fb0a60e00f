/*
 * Collection of property groups together with all their definitions; GetGroupsFor returns the
 * groups for a given set of definitions.
 */
using Infrastructure.Property.Model;
namespace Frontend.Controls.WPF.Property {
    using System.Collections.Generic;


    public interface IDisplayablePropertiesGroupCollection {
        #region PROPERTIES

        IEnumerable<IDisplayablePropertiesGroup> Groups { get; }

        IEnumerable<IDisplayablePropertyDefinition> Definitions { get; }

        #endregion

        #region METHODS

        IEnumerable<IDisplayablePropertiesGroup> GetGroupsFor(IEnumerable<IDisplayablePropertyDefinition> definitions);

        #endregion
    }
}
