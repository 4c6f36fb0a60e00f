/*
 * Code-behind for the lazy tree view control. It exposes the control to views through IView and
 * moves keyboard focus onto the first node when asked. The Right key steps into children, and
 * double clicks on already selected nodes are forwarded to their item. A focus request waits until
 * layout has produced a container for the first node.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Frontend.WPF.View;

namespace Frontend.Controls.WPF.LazyTreeView
{
    /// <summary>
    /// Interaction logic for LazyTreeView.xaml
    /// </summary>
    public partial class LazyTreeView : ISupportExternalFocusSetting
    {
        object IView.DataContext { set => DataContext = value; }
        System.Windows.Threading.Dispatcher IView.Dispatcher => Dispatcher;

        public LazyTreeView()
        {
            InitializeComponent();

            TreeView.LayoutUpdated += OnLayoutUpdated;
        }

        private bool setKeyboardFocusOnFirstLoad;

        public void SetKeyboardFocus()
        {
            // Forcing a layout pass raises LayoutUpdated, where the flag is consumed.
            setKeyboardFocusOnFirstLoad = true;
            TreeView.UpdateLayout();
        }

        private void OnLayoutUpdated(object sender, EventArgs e)
        {
            if (setKeyboardFocusOnFirstLoad)
            {
                var firstTreeNode = TreeView.ItemsSource.OfType<ILazyTreeViewItem>().FirstOrDefault();
                var tvi = TreeView.FindTreeViewItemRecursive(firstTreeNode);
                // With no container yet, the flag stays set and a later layout pass retries.
                if (tvi == null)
                    return;

                tvi.IsSelected = true;
                // Focus is queued on the dispatcher rather than set inside the layout callback.
                Dispatcher?.BeginInvoke((Action) (() => Keyboard.Focus(tvi)));

                setKeyboardFocusOnFirstLoad = false;
            }
        }

        private void TreeView_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Right)
                return;

            var tv = sender as System.Windows.Controls.TreeView;
            if (tv == null)
                return;

            if (!(tv.SelectedItem is ILazyTreeViewItem treeNode))
                return;

            // Marked handled so the TreeView's own Right key handling does not also run; an
            // expanded node with children moves selection to its first child, and any other node
            // is expanded.
            e.Handled = true;
            if (treeNode.IsExpanded && treeNode.Children.Any())
            {
                var tvi = TreeView.FindTreeViewItemRecursive(treeNode.Children.First());
                if (tvi != null)
                    tvi.IsSelected = true;
            }
            else
                treeNode.IsExpanded = true;
        }

        private void OnDoubleClicked(object sender, MouseButtonEventArgs e)
        {
            ILazyTreeViewItem lvi;
            if (!(sender is ILazyTreeViewItem clickedArticle))
            {
                var tvi = sender as System.Windows.Controls.TreeViewItem;
                if (tvi == null)
                    return;

                lvi = (ILazyTreeViewItem) tvi.DataContext;
            }
            else
                lvi = clickedArticle;

            // A double click on an unselected node fires nothing, but it is still marked handled.
            if (lvi.IsSelected)
                lvi.FireDoubleClickedEvent();

            e.Handled = true;
        }
    }
}
