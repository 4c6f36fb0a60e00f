/*
 * A labelled group of property rows for a property panel. GetRowsFor and CanShowInPropertyPanel
 * take a set of definitions to judge, while CanAddToPropertyPanel answers without one.
 */
using Infrastructure.Property.Model;
namespace Frontend.Controls.WPF.Property {
    using System.Collections.Generic;

    public interface IDisplayablePropertiesGroup {
        #region PROPERTIES

        string Label { get; }
        IList<IDisplayablePropertiesRow> Rows { get; }
        IEnumerable<IDisplayablePropertyDefinition> Definitions { get; }

        #endregion

        #region METHODS

        IEnumerable<IDisplayablePropertiesRow> GetRowsFor(IEnumerable<IDisplayablePropertyDefinition> definitions);
        bool CanAddToPropertyPanel();
        bool CanShowInPropertyPanel(IEnumerable<IDisplayablePropertyDefinition> definitions);

        #endregion
    }
}
