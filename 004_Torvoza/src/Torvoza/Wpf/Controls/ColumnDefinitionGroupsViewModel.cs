/*
 * View model that pairs a label with an observable list of attribute definitions for one column
 * group.
 */
using System.Collections.ObjectModel;

using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;

namespace Torvoza.Wpf.Controls
{
    public class ColumnDefinitionGroupsViewModel : ViewModelBase
    {
        public string Label { get; set; }

        public ObservableCollection<IAttributeDefinition> ColumnDefinitions { get; set; }
    }
}
