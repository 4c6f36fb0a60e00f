/*
 * Fluent helpers that wrap plain models in tree view models and attach decorators to them. Each
 * helper keeps only BaseTreeItemViewModel<T> items, decorates them and materializes the result
 * with ToList. That way each Decorate call runs once, not again on each enumeration. Because later
 * decorators win, call order sets precedence: Lazy after RecursiveChildren shows a placeholder
 * until expansion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Frontend.WPF.DragAndDrop;

namespace Frontend.Controls.WPF.TreeView
{
    public static class Extensions
    {
        /// <summary>
        /// Without a factory, each item gets a plain BaseTreeItemViewModel with its own new
        /// BaseTreeViewItemView.
        /// </summary>
        public static IEnumerable<ITreeItemViewModel<T>> ToTreeView<T>(this IEnumerable<T> list, Func<T, BaseTreeItemViewModel<T>> factory = null)
        {
            if (factory == null)
            {
                factory = x => new BaseTreeItemViewModel<T>(x, new BaseTreeViewItemView());
            }

            return list.Select(factory).ToList();
        }

        public static IEnumerable<ITreeItemViewModel<T>> WithLabel<T>(this IEnumerable<ITreeItemViewModel<T>> list, Func<T, string> labelFunc)
        {
            // Items of other ITreeItemViewModel implementations are dropped from the returned
            // list, here and in every helper below.
            return list.OfType<BaseTreeItemViewModel<T>>().Select(x => x.Decorate(
                new CustomLabelTreeViewDecorator<T>(x, labelFunc))).ToList();
        }

        public static IEnumerable<ITreeItemViewModel<T>> SearchBy<T>(this IEnumerable<ITreeItemViewModel<T>> list, Func<T, string, bool?> matchingFunc)
        {
            return list.OfType<BaseTreeItemViewModel<T>>().Select(x => x.Decorate(
                new SearchableTreeViewDecorator<T>(x, matchingFunc))).ToList();
        }

        /// <summary>
        /// The decorator wraps raw child models into default view models; the overload below takes
        /// ready-made child view models.
        /// </summary>
        public static IEnumerable<ITreeItemViewModel<T>> Children<T, TChild>(this IEnumerable<ITreeItemViewModel<T>> list, Func<T, IEnumerable<TChild>> childrenFunc)
        {
            return list.OfType<BaseTreeItemViewModel<T>>().Select(x => x.Decorate(
                new HierarchyTreeViewDecorator<T, TChild>(x, childrenFunc))).ToList();
        }

        public static IEnumerable<ITreeItemViewModel<T>> Children<T, TChild>(this IEnumerable<ITreeItemViewModel<T>> list, Func<T, IEnumerable<ITreeItemViewModel<TChild>>> childrenFunc)
        {
            return list.OfType<BaseTreeItemViewModel<T>>().Select(x => x.Decorate(
                new HierarchyTreeViewDecorator<T, TChild>(x, childrenFunc))).ToList();
        }

        /// <summary>
        /// Same item type at every level: the decorator reapplies childrenFunc to each child, so
        /// the tree is built level by level as Children is read.
        /// </summary>
        public static IEnumerable<ITreeItemViewModel<T>> RecursiveChildren<T>(this IEnumerable<ITreeItemViewModel<T>> list, Func<T, IEnumerable<ITreeItemViewModel<T>>> childrenFunc)
        {
            return list.OfType<BaseTreeItemViewModel<T>>().Select(x => x.Decorate(
                new RecursiveHierarchyTreeViewDecorator<T>(x, childrenFunc))).ToList();
        }

        /// <summary>
        /// Uses the cached decorator, so countFunc runs at most once per item unless it answers -1.
        /// </summary>
        public static IEnumerable<ITreeItemViewModel<T>> WithCount<T>(this IEnumerable<ITreeItemViewModel<T>> list, Func<T, int?> countFunc)
        {
            return list.OfType<BaseTreeItemViewModel<T>>().Select(x => x.Decorate(
                new CachedCountTreeViewDecorator<T>(x, countFunc))).ToList();
        }

        /// <summary>
        /// Adds a single busy placeholder child that stays until the item is expanded.
        /// </summary>
        public static IEnumerable<ITreeItemViewModel<T>> Lazy<T>(this IEnumerable<ITreeItemViewModel<T>> list)
        {
            return list.OfType<BaseTreeItemViewModel<T>>().Select(x => x.Decorate(
                new LazyChildrenTreeViewDecorator<T>(x))).ToList();
        }

        public static IEnumerable<ITreeItemViewModel<T>> LazyRecursiveChildren<T>(this IEnumerable<ITreeItemViewModel<T>> list, Func<T, IEnumerable<ITreeItemViewModel<T>>> childrenFunc)
        {
            return list.OfType<BaseTreeItemViewModel<T>>().Select(x => x.Decorate(
                new RecursiveHierarchyTreeViewDecorator<T>(x, childrenFunc, true))).ToList();
        }

        public static IEnumerable<ITreeItemViewModel<T>> DragAndDrop<T>(this IEnumerable<ITreeItemViewModel<T>> list, IDragAndDropManager dragAndDropManager)
        {
            return list.OfType<BaseTreeItemViewModel<T>>().Select(x => x.Decorate(
                new DragAndDropTreeViewDecorator<T>(x, dragAndDropManager))).ToList();
        }
    }
}
