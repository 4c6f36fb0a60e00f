using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Frontend.Controls.WPF.TreeView;

namespace Frontend.Controls.WPF.AttributePicker
{
    /// <summary>
    /// Shows an attribute tree widget (DataContext): search box and tree; a changed selection and a
    /// double-clicked row go to the widget's commands.
    /// </summary>
    public partial class AttributeTreeView : UserControl
    {
        public AttributeTreeView()
        {
            InitializeComponent();
        }

        private ViewFirstTreeViewWidgetViewModel Widget => DataContext as ViewFirstTreeViewWidgetViewModel;

        private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            Widget?.SelectedItemChangedCommand.Execute(e.NewValue);
        }

        private void OnDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (Tree.SelectedItem != null)
            {
                Widget?.DoubleClickCommand.Execute(Tree.SelectedItem);
            }
        }
    }
}
