/*
 * Code-behind for one tree item: a double-click on the item fires the DoubleClick event with the
 * container behind the item's view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using Frontend.Controls.WPF.TreeView;
using Frontend.WPF.View;

using Infrastructure.Notification;

namespace Desktop.Common.Dialogs.GroupElementPicker
{
    public partial class GroupElementPickerItemView : UserControl, IView
    {
        public GroupElementPickerItemView()
        {
            InitializeComponent();

            this.DoubleClick = new WeakEvent<GroupElementPickerItemContainer>();
        }

        internal WeakEvent<GroupElementPickerItemContainer> DoubleClick { get; set; }

        object IView.DataContext
        {
            set { this.DataContext = value; }
        }

        Dispatcher IView.Dispatcher => this.Dispatcher;

        private void SearchTreeItemView_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // DataContext must be a BaseTreeItemViewModel of containers when the item is
            // double-clicked; any other value makes this cast throw.
            var viewModel = (BaseTreeItemViewModel<GroupElementPickerItemContainer>)this.DataContext;
            GroupElementPickerItemContainer container = viewModel.Model;
            this.DoubleClick.Fire(container);
        }
    }
}
