/*
 * Wraps a WPF user control as a property-panel element group, passing change checks, saving,
 * resetting and population on to the view model held in the control's DataContext.
 */
using Frontend.Controls.WPF.Property;
using Frontend.Infrastructure.Notification;
using Infrastructure.DynGUI;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Desktop.Common.Property.Model
{
    public class CustomElementGroup : ICustomElementGroup
    {
        private readonly ICustomGroupViewModel viewModel;

        public CustomElementGroup(UserControl view, string label)
        {
            View = view;
            // The DataContext is read once, here, so the control must already carry its
            // ICustomGroupViewModel; any other type throws InvalidCastException, and a later
            // DataContext change is not picked up.
            viewModel = (ICustomGroupViewModel)view.DataContext;
            Label = label;
        }

        public IEnumerable<IElementDefinition> GroupElements { get; }
        public bool IsFramed { get; set; }
        public string Label { get; set; }
        public UserControl View { get; }

        public bool HasChanges() => viewModel.HasChanges();

        public bool Save() => viewModel.Save();

        public void Reset() => viewModel.Reset();

        public void Populate(IEnumerable<IDisplayablePropertiesProvider> propertyProviders, IMessenger messenger)
        {
            viewModel.Populate(propertyProviders, messenger);
        }
    }
}
