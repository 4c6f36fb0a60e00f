/*
 * Code-behind for a search panel that moves keyboard focus. When the panel becomes visible, or its
 * search box loads while shown, focus goes to the search box. When the panel hides, focus returns
 * to the container of the enclosing tree's selected item. Focus changes are queued on the
 * Dispatcher rather than made inside the event handlers.
 */
using System.Windows;
using Frontend.WPF.VisualTree;

namespace Frontend.Controls.WPF.LazyTreeView
{
    /// <summary>
    /// Interaction logic for SearchNavigateView.xaml
    /// </summary>
    public partial class SearchNavigateView
    {
        public SearchNavigateView()
        {
            InitializeComponent();
            Loaded += OnLoaded;

            IsVisibleChanged += OnIsVisibleChanged;
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The visibility value is captured before queuing, so the queued action acts on this
            // change.
            var isVisible = (bool)e.NewValue;

            Dispatcher.InvokeAsync(() =>
            {
                if (isVisible)
                    SetFocused();
                else
                    SetKeyboardFocusToSelectedItem();
            });
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The search box handler is attached only after the view itself has loaded.
            searchTextBox.Loaded += SearchTextBoxOnLoaded;
        }

        private void SearchTextBoxOnLoaded(object sender, RoutedEventArgs e)
        {
            searchTextBox.Focusable = true;

            Dispatcher.InvokeAsync(() =>
            {
                if (searchTextBox.IsVisible)
                    SetFocused();
            });
        }

        private void SetKeyboardFocusToSelectedItem()
        {
            var treeView = this.TryFindParent<LazyTreeView>()
                .TreeView;

            var item = (ILazyTreeViewItem)treeView.SelectedItem;
            if (item == null)
            {
                return;
            }

            var lazyTreeViewItems = item.RecursiveFindParentsItems();

            var ic = treeView.ItemContainerGenerator;
            System.Windows.Controls.TreeViewItem tvi = null;

            // Pops from the root down, finding each container through its parent's generator.
            // Layout is updated before each lookup so that containers for newly shown levels can
            // exist.
            while (lazyTreeViewItems.Count > 0)
            {
                var lazyTvi = lazyTreeViewItems.Pop();
                treeView.UpdateLayout();

                tvi = (System.Windows.Controls.TreeViewItem)ic.ContainerFromItem(lazyTvi);
                ic = tvi.ItemContainerGenerator;
            }

            if (tvi != null)
            {
                // After the walk, tvi is the container of the selected item itself.
                System.Windows.Input.Keyboard.Focus(tvi);
            }
        }

        private void SetFocused()
        {
            searchTextBox.Focus();
            System.Windows.Input.Keyboard.Focus(searchTextBox);
        }
    }
}
