using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace Frontend.Controls.WPF.AttributePicker
{
    /// <summary>
    /// The column picker: available attributes as a tree, the chosen ones as an ordered list. Its
    /// view model comes from the container (DataContext).
    /// </summary>
    public partial class AttributePickerView : UserControl
    {
        public AttributePickerView()
        {
            InitializeComponent();
        }

        public int DefaultWidth => 800;

        public int DefaultHeight => 600;

        private AttributePickerViewModel ViewModel => DataContext as AttributePickerViewModel;

        // A list's selected items can't be bound: the view model's selection follows the list.
        private void OnUsedAttributesSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ViewModel == null) return;
            ViewModel.SelectedUsedAttributes.Clear();
            foreach (var selected in UsedAttributesList.SelectedItems.OfType<IIncludedAttribute>())
            {
                ViewModel.SelectedUsedAttributes.Add(selected);
            }
        }

        private void OnUsedAttributesDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ViewModel != null && ViewModel.UsedAttributesDoubleClickedCommand.CanExecute(e))
            {
                ViewModel.UsedAttributesDoubleClickedCommand.Execute(e);
            }
        }
    }
}
