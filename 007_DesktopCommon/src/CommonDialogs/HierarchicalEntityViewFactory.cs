using System;
using System.Collections.Generic;
using System.Linq;
using Frontend.Controls.WPF.TreeView;
using Infrastructure.ORM;

namespace Desktop.Common.CommonDialogs
{
    /// <summary>
    /// Builds the dialog content that picks one entity of a hierarchy: all entities of the type are
    /// read, the roots and each entity's children are found with the given rules, and the tree is
    /// shown with the given labels. The view's DataContext is the SelectSingleEntityInHierarchyViewModel.
    /// </summary>
    public class HierarchicalEntityViewFactory<T> where T : DbParametricItem, new()
    {
        private readonly IDbItemBuilderFactory itemBuilderFactory;
        private readonly Func<T, bool> isRoot;
        private readonly Func<T, string> label;
        private readonly Func<T, T, bool> isChild;
        private readonly Func<HierarchicalEntityViewModel<T>, bool> isSelectable;

        public HierarchicalEntityViewFactory(IDbItemBuilderFactory itemBuilderFactory, Func<T, bool> isRoot, Func<T, string> label,
            Func<T, T, bool> isChild, Func<HierarchicalEntityViewModel<T>, bool> isSelectable)
        {
            this.itemBuilderFactory = itemBuilderFactory;
            this.isRoot = isRoot;
            this.label = label;
            this.isChild = isChild;
            this.isSelectable = isSelectable;
        }

        public SelectSingleEntityInHierarchyView Create()
        {
            var entities = itemBuilderFactory.Get<T>().Get().ToList();
            var roots = entities.Where(isRoot).Select(root => Build(root, entities));
            // The recursive decorator gives each child's children the same labels and search.
            var items = ToTreeItems(roots).RecursiveChildren(entityVm => ToTreeItems(entityVm.Children));
            var tree = new TreeViewWidgetViewModel(new TreeViewWidgetView(), items, UseVirtualization.Yes);
            return new SelectSingleEntityInHierarchyView { DataContext = new SelectSingleEntityInHierarchyViewModel<T>(tree, isSelectable) };
        }

        private HierarchicalEntityViewModel<T> Build(T entity, IList<T> entities)
        {
            return new HierarchicalEntityViewModel<T>(entity, entities.Where(child => isChild(entity, child)).Select(child => Build(child, entities)).ToList());
        }

        private IEnumerable<ITreeItemViewModel<HierarchicalEntityViewModel<T>>> ToTreeItems(IEnumerable<HierarchicalEntityViewModel<T>> entityVms)
        {
            return entityVms.ToTreeView()
                .WithLabel(entityVm => label(entityVm.Item))
                .SearchBy((entityVm, text) => (label(entityVm.Item) ?? string.Empty).IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0);
        }
    }
}
