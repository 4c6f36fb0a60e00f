using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;

using Infrastructure.Helpers;
using Infrastructure.Syntax;

using JetBrains.Annotations;

namespace Frontend.Controls.WPF.GridListView
{
    /// <summary>
    /// Sorts hierarchical view models so that an ancestor always sits above its descendants,
    /// whichever direction is chosen. Siblings are ordered by the column value, and ties fall back
    /// to the row id.
    /// </summary>
    public class HierarchicalViewModelSorter<TVm> : GridListViewSorterBase
        where TVm : class, ISortableHierarchicalViewModel<TVm>
    {
        private readonly IGridListViewColumnDefinition columnDefinition;
        private readonly IEqualityComparer<TVm> customComparer;

        /// <summary>
        /// Constructs a comparer to sort hierarchical <see cref="IHierarchicalViewModel"/>s
        /// <para/>
        /// Each column's methodName is called on the underlying view models and the results are compared.
        /// When a tie happens the System.Collections.Comparer is used to compare strings, numbers, or anything else
        /// by value.  If the Comparer is unable to decide, the sorting algorithm will throw an InvalidOperationException
        /// <para/>
        /// The BackingViewModel for each viewmodel passed in will be extracted, e.g. [ViewModel] -> [Backed.ViewModel],
        /// and the backing will be passed to the method.
        /// </summary>
        /// <param name="def">Column definition to sort</param>
        /// <param name="direction">Sorting direction</param>
        /// <param name="customComparer">An optional way to provide a custom <see cref="IEqualityComparer{T}"/> in order
        /// to determine whether two ViewModels are the same. This is useful for models that might appear to be different
        /// objects (different references) but add meaning when repeated. An example is <see cref="DaySegment"/>. This
        /// class has an "Id" but every occurrence in the Displayed Blocked Time is a different object as far as equals()
        /// is concerned.</param>
        public HierarchicalViewModelSorter(
            IGridListViewColumnDefinition def,
            ListSortDirection direction,
            IEqualityComparer<TVm> customComparer = null)
            : base(direction)
        {
            columnDefinition = def;
            this.customComparer = customComparer;
        }

        protected override int DoCompareItems(object x, object y)
        {
            /* Check that these things can be sorted */
            if (!IsSortable(columnDefinition.DataFormat) || !CanCompareObjects(x, y))
            {
                // Columns that cannot be sorted, or items that are not TVm, compare as equal.
                return 0;
            }

            var first = (TVm) x;
            var last = (TVm) y;

            if (first.UniqueRowId == last.UniqueRowId)
            {
                return 0;
            }

            /* If the first item is a parent of the last one */
            if (IsFirstParentOfLast(first, last))
            {
                /* Then it should come first */
                return Direction == ListSortDirection.Ascending ? -1 : 1;
            }

            /* If the first item has no handling of whether it should appear before or after, then check the reverse */
            if (IsFirstParentOfLast(last, first))
            {
                /* First one comes last in this case. */
                return Direction == ListSortDirection.Ascending ? 1 : -1;
            }

            /* Both items have a parent, but are they both siblings? */
            var maybeSiblingsUnderCommonParent = FindSiblingsUnderCommonParent(first, last);

            /* If they are siblings, just sort them because we never need to check parents if we are going to sort siblings */
            if (maybeSiblingsUnderCommonParent.HasValue)
            {
                // Both items are replaced by their ancestors directly under the shared parent. Two
                // rows in different subtrees are then ordered like their subtree roots, so a
                // subtree is never split up.
                first = maybeSiblingsUnderCommonParent.Value.Item1;
                last = maybeSiblingsUnderCommonParent.Value.Item2;
            }
            /* If no siblings have been found, we can either assume there is a mistake in the code and assert, or we can assume
             * it really didnt find a common parent and just sort the item as is, meaning the parents are sorted first */

            /* Sort by the column property */
            var result = CompareByColumnValue(first, last);

            if (result == 0)
            {
                // Ties are broken by UniqueRowId, so the order stays the same across refreshes.
                // Without it, rows with equal values could swap places.
                result = FallbackToSortingUsingRowId(first, last);
            }

            return result;
        }

        /// <summary>
        /// This function is used to stabilize the order of items in the list. Without it, if we sort
        /// by a certain column whose values tie across multiple items, they may/will be in a different
        /// order with each refresh of the list
        /// </summary>
        private int FallbackToSortingUsingRowId(TVm xVm, TVm yVm)
        {
            var xValue = xVm.UniqueRowId;
            var yValue = yVm.UniqueRowId;

            /*
             * Since we compare the RowId's as strings, we dont need
             * to base-convert the Value or UID
             */
            return CompareObjects(xValue, yValue);
        }

        /// <summary>
        /// Determines whether the first argument is a parent of the second argument, up to any distance
        /// </summary>
        /// <param name="first">Item that might be a parent, somewhere further up in the tree</param>
        /// <param name="last">Item that we are going to search its parents</param>
        private bool IsFirstParentOfLast(TVm first, TVm last)
        {
            // Identity is decided by UniqueRowId, not by reference, so a row compared with itself
            // also counts as "parent" and returns true.
            if (first.UniqueRowId == last.UniqueRowId)
            {
                return true;
            }

            // Walks up the ancestor chain recursively, so the depth of the call equals the depth
            // of the tree.
            return last.Parent != null && IsFirstParentOfLast(first, last.Parent);
        }

        /// <summary>
        /// Finds a common parent for two items that we are going to compare, and attempts to find the two items that
        /// are directly related to that parent.
        /// <para/>
        /// E.g. X = 1, A= 2, y= 1, B = 5 -> Result is !null, with X and Y as outputs
        /// <para/>
        /// E.g. X = 1, A= 2, y= 2, B = 8(does not exist) -> Result is null, because it would be X and Null
        /// </summary>
        /// <param name="first">The item that the comparer is currently trying to compare</param>
        /// <param name="last">The second item that the comparer is currently trying to compare</param>
        /// <returns>The most recent parent that both the first and last view model share, as well as the immediate siblings in the
        /// <see cref="IHierarchicalViewModel"/> tree</returns>
        private Maybe<Tuple<TVm, TVm>> FindSiblingsUnderCommonParent(TVm first, TVm last)
        {
            /* We only search for a common parent when both things have a parent of their own, so this is an assertion that it happened */
            if (IsFirstParentOfLast(first, last) || IsFirstParentOfLast(last, first))
            {
                // Unreachable when called from DoCompareItems, because both ancestor checks have
                // already returned before this point.
                throw new InvalidOperationException("This should already have been checked for");
            }

            /* The code to resolve the immediate siblings ensures they are unique based on whether they have the same parent, so we need to construct
             * lists with the view models that were going to compare because there might be multiple view models with the same uniqueID, and the 
             * comparer will produce incorrect results. */
            var firstHierarchy = GetAllParentsRecursive(first);
            // Each list runs from the item up to its root and ends with a null entry. Two roots
            // therefore always share that trailing null.
            var lastHierarchy = GetAllParentsRecursive(last);

            /* Determine if there are common parents between the view models */
            var commonParents = customComparer == null
                ? firstHierarchy.Intersect(lastHierarchy).ToList()
                : firstHierarchy.Intersect(lastHierarchy, customComparer).ToList();

            if (!commonParents.Any())
            {
                // In practice this cannot happen, because the trailing null is always shared. It
                // is kept as a guard.
                return Maybe<Tuple<TVm, TVm>>.Nothing;
            }

            /* And then determine the direct parent to each of them */
            var commonParent = commonParents.First();                   // X
            var firstDirectToCommon = GetVmWithParent(firstHierarchy, commonParent);  // X = 1, A = 2      -or- just "X" if there is no parent (when parent = null)
            var lastDirectToCommon = GetVmWithParent(lastHierarchy, commonParent);    // X = 1, B = 5      -or- just "Y" if there is no partner (hen parent = null)

            /* When a parent is found, sanity check that the Parents are the same */
            if (firstDirectToCommon.Parent != null && lastDirectToCommon.Parent != null
                && !(customComparer == null
                    ? firstDirectToCommon.Parent.Equals(lastDirectToCommon.Parent)
                    : customComparer.Equals(firstDirectToCommon.Parent, lastDirectToCommon.Parent)))
            {
                // Both children were chosen because their parent equals commonParent. A mismatch
                // here means the two chains disagree.
                throw new InvalidOperationException("This should not be possible, and the sorting algorithm must be wrong");
            }

            return Maybe.AThing(Tuple.Create(firstDirectToCommon, lastDirectToCommon));
        }

        /// <summary>
        /// Returns the Child view model in the list whose parent is the given parent, uses the customComparer if it was provided
        /// </summary>
        private TVm GetVmWithParent(IEnumerable<TVm> list, [CanBeNull] TVm parent)
        {
            if (customComparer == null)
            {
                // Uses reference equality. When the parent is null this returns the root of the
                // chain. First throws if no entry matches.
                return list.First(vm => vm.Parent == parent);
            }

            return list.First(vm => customComparer.Equals(vm.Parent, parent));
        }

        /// <summary>
        /// Returns a list of all the view models, starting at the lowest level (passed in object), and ending with null, with each property
        /// being the higher level parent (grandparent, great-grandparent, etc) until it runs out of parents
        /// </summary>
        private List<TVm> GetAllParentsRecursive(TVm vm)
        {
            // A list that always ends with null, for example [child, parent, root, null].
            var parents = new List<TVm> {vm};

            var currentVm = vm;
            while (currentVm.HasParent)
            {
                currentVm = currentVm.Parent;
                parents.Add(currentVm);
            }

            parents.Add(null);

            return parents;
        }

        private object GetColumnValue(
            TVm vm,
            IGridListViewColumnDefinition columnDefinition)
        {
            var columnValue = vm.InvokeMethod<object>(columnDefinition.MethodName, columnDefinition.MethodParameter);

            // Coalesces using the sorter's own column format, not the format of the definition
            // passed in.
            return CoalesceToDefault(columnValue, this.columnDefinition.DataFormat);
        }

        private bool CanCompareObjects(object x, object y)
        {
            return x is TVm && y is TVm;
        }

        private int CompareByColumnValue(TVm originalVmX, TVm originalVmY)
        {
            /* BlockNameViewModel.MethodName will be null, which will crash as it cant be invoked */
            if (string.IsNullOrEmpty(columnDefinition.MethodName))
            {
                // Columns without a method name are never compared by value. Their rows fall
                // through to the row id tiebreak.
                return 0;
            }

            /* Use the column model method with the given parameter to get the column value of each */
            var xColumnValue = GetColumnValue(originalVmX, columnDefinition);
            var yColumnValue = GetColumnValue(originalVmY, columnDefinition);

            /* Deal with nulls first, because comparer errors for them */
            var nullChecks = NullCompareChecks(xColumnValue, yColumnValue);
            if (nullChecks.HasValue)
            {
                return nullChecks.Value;
            }

            /* Use the default comparer to compare the values (it compares primitives by value, and ordinary objects by reference) */
            return CompareObjects(xColumnValue, yColumnValue);
        }

        /// <summary>
        /// Only compiled in DEBUG builds. Nothing in this class calls it.
        /// </summary>
        [Conditional("DEBUG")]
        private void ThrowIfNotSortedProperly(int result)
        {
            if (result == 0)
            {
                throw new InvalidOperationException("The sorting algorithm was unable to decide the order of the given items");
            }
        }

        [Conditional("DEBUG")]
        private void ThrowIfUnsupportedType(bool supportedType, object x, object y)
        {
            if (!supportedType)
            {
                throw new ArgumentException(
                    $"Only ViewModels implementing ISortableHierarchicalViewModel can be sorted. typeof(x) = {x.GetType()}, typeof(y) = {y.GetType()}");
            }
        }
    }
}
