/*
 * Shows a single busy-indicator placeholder as a node's children until the node is first expanded.
 * It then steps aside so earlier decorators provide the real children.
 */
using System.Windows;
using Frontend.Controls.WPF.BusyIndicators;

namespace Frontend.Controls.WPF.TreeView
{
    public class LazyChildrenTreeViewDecorator<T> : TreeViewDecorator<T>
    {
        private System.Collections.ObjectModel.ObservableCollection<ITreeItemViewModel> loader;

        public LazyChildrenTreeViewDecorator(ITreeItemViewModel<T> owner) : base(owner)
        {
            loader = new System.Collections.ObjectModel.ObservableCollection<ITreeItemViewModel>
            {
                new BaseTreeItemViewModel<string>(string.Empty,
                    new FastBusyIndicator())
            };

            // Activated fires on selection and expansion changes; only an expanded owner clears
            // the placeholder.
            owner.Activated += OnActivation;
        }

        public override System.Collections.ObjectModel.ObservableCollection<ITreeItemViewModel> Children => loader;

        private void OnActivation()
        {
            if (Owner.IsExpanded)
            {
                // Null makes GetValueFromDecorators skip this decorator; the placeholder never
                // comes back.
                loader = null;
            }
        }
    }
}
