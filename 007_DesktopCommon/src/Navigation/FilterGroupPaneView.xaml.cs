using System.Windows.Controls;
using System.Windows.Threading;
using Desktop.Common.Navigation.FilterConditionViewModels;
using Frontend.WPF.View;

namespace Desktop.Common.Navigation
{
    /// <summary>
    /// The navigation pane's filter group (FilterGroupViewModel): the values to tick per shown
    /// condition and the "add" dropdown.
    /// </summary>
    public partial class FilterGroupPaneView : UserControl, IView
    {
        public FilterGroupPaneView()
        {
            InitializeComponent();
        }

        object IView.DataContext
        {
            set => DataContext = value;
        }

        Dispatcher IView.Dispatcher => Dispatcher;

        private void OnAddSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var box = (ComboBox)sender;
            if (box.SelectedItem != null && box.DataContext is DummyFilterConditionViewModel add)
            {
                add.AddCommand.Execute(box.SelectedItem);
                box.SelectedItem = null;
            }
        }
    }
}
