/*
 * View for the tree selector: SetKeyboardFocus, from ISupportExternalFocusSetting, forwards focus
 * to the TreeView control, and the IView members pass DataContext and Dispatcher through.
 */
using System.Windows.Controls;
using Frontend.Controls.WPF.LazyTreeView;
using Frontend.WPF.View;
using Frontend.WPF.ViewModel;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Selectors
{
    public partial class LazyTreeViewSelectorView : UserControl, IView, ISupportExternalFocusSetting
    {
        public LazyTreeViewSelectorView()
        {
            InitializeComponent();
        }

        public void SetKeyboardFocus()
        {
            TreeView.SetKeyboardFocus();
        }

        object IView.DataContext
        {
            set => DataContext = value;
        }

        System.Windows.Threading.Dispatcher IView.Dispatcher => Dispatcher;
    }
}
