/*
 * Keeps a two-way link between a tree view's selection and a bindable property. Tree selection
 * events write the new item into SelectedItem. A change of SelectedItem from outside searches the
 * tree's generated containers and selects the matching one. The equality check in the change
 * callback keeps a value that came from the tree from starting a second search.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

namespace Frontend.WPF.Behaviors
{
    /// <summary>
    /// Makes a tree view's selected item bindable: the user's selection is written to
    /// SelectedItem, and a value set through SelectedItem selects the item's (generated) node.
    /// </summary>
    public class BindableSelectedItemBehaviour : Behavior<TreeView>
    {
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(BindableSelectedItemBehaviour),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedItemChanged));

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SelectedItemChanged += OnTreeViewSelectedItemChanged;
            // Applies a value that was bound before the tree was attached; nothing happens if that
            // item's container has not been generated yet.
            Select(AssociatedObject, SelectedItem);
        }

        protected override void OnDetaching()
        {
            AssociatedObject.SelectedItemChanged -= OnTreeViewSelectedItemChanged;
            base.OnDetaching();
        }

        private void OnTreeViewSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            SelectedItem = e.NewValue;
        }

        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behaviour = (BindableSelectedItemBehaviour)d;
            // Skips when the behavior is detached, or when the tree already holds the value, which
            // is the case for changes that came from the tree itself.
            if (behaviour.AssociatedObject != null && !Equals(behaviour.AssociatedObject.SelectedItem, e.NewValue))
            {
                Select(behaviour.AssociatedObject, e.NewValue);
            }
        }

        private static bool Select(ItemsControl parent, object item)
        {
            if (item == null)
            {
                return false;
            }

            // A TreeViewItem passed in directly (a tree built from items, not data) is selected
            // without any search.
            if (item is TreeViewItem node)
            {
                node.IsSelected = true;
                return true;
            }

            foreach (var child in parent.Items)
            {
                // Only generated containers are searched, so children of collapsed or virtualized
                // nodes are not found; Select then returns false and leaves the tree unchanged.
                if (parent.ItemContainerGenerator.ContainerFromItem(child) is TreeViewItem container)
                {
                    if (Equals(child, item))
                    {
                        container.IsSelected = true;
                        return true;
                    }

                    // Depth-first: descends into each child before trying the next sibling, and
                    // stops at the first match.
                    if (Select(container, item))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
