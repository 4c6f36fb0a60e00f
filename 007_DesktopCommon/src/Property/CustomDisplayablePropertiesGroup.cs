/*
 * Wraps a user control as a property panel group whose change tracking and saving go to the view
 * model in the control's DataContext; it has no rows or definitions of its own and accepts every
 * placement.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Desktop.Common.Property.Model;
using Frontend.Controls.WPF.Property;
using Infrastructure.ORM.Attribute;
using Infrastructure.Property.Model;

namespace Desktop.Common.Property
{
    public class CustomDisplayablePropertiesGroup : ICustomDisplayablePropertiesGroup
    {
        public CustomDisplayablePropertiesGroup(UserControl view, string label)
        {
            Label = label;
            View = view;
            // Throws InvalidCastException if the DataContext is not an ICustomGroupViewModel; a
            // null DataContext gives a null ViewModel, and HasChanges and Save then fail.
            ViewModel = (ICustomGroupViewModel) view.DataContext;
        }

        public UserControl View { get; }
        public ICustomGroupViewModel ViewModel { get; }
        public string Label { get; }

        /// <summary>
        /// A new empty list on each read, so items added to it are lost.
        /// </summary>
        public IList<IDisplayablePropertiesRow> Rows => new List<IDisplayablePropertiesRow>();
        public IEnumerable<IDisplayablePropertyDefinition> Definitions => Enumerable.Empty<IDisplayableAttributeDefinition>();

        public bool HasChanges() => ViewModel.HasChanges();

        public bool Save() => ViewModel.Save();

        public void Refresh() { }

        public IEnumerable<IDisplayablePropertiesRow> GetRowsFor(IEnumerable<IDisplayablePropertyDefinition> definitions) => Enumerable.Empty<IDisplayablePropertiesRow>();

        public bool CanAddToPropertyPanel() => true;

        public bool CanShowInPropertyPanel(IEnumerable<IDisplayablePropertyDefinition> definitions) => true;
    }
}
