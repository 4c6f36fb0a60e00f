/*
 * Compares hierarchical sub-article rows so that a grid sort orders siblings by a column value
 * while keeping each row below its ancestors. A row's SortString is treated as a path of ids.
 * Compare first checks whether one row is an ancestor of the other by walking parent paths through
 * the items list. Otherwise it splits both paths, finds their shared prefix, and compares the
 * column values of the two ancestors one level below that prefix, so whole subtrees move together.
 * Ancestor order, null rows and empty values are placed first regardless of direction; only the
 * final value comparison is flipped. Every lookup scans the items given at construction.
 */
namespace Desktop.Articles.ViewModels.Sorting
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using Desktop.Articles.ViewModels.Rows;
    using Frontend.Controls.WPF.GridListView;
    using Frontend.Controls.WPF.GridListView.ColumnValueExtractors;
    using Infrastructure.Extensions;

    public class SubArticleHierarchicalSorter : IComparer
    {
        private readonly IGridListViewColumnDefinition columnDefinition;
        private readonly ListSortDirection direction;
        private readonly IEnumerable<HierarchicalSubArticleRowViewModel> items;
        private readonly IColumnValueExtractor valueExtractor;

        public SubArticleHierarchicalSorter(
             IGridListViewColumnDefinition columnDefinition,
            ListSortDirection direction,
            IColumnValueExtractor valueExtractor,
            IEnumerable<HierarchicalSubArticleRowViewModel> items)
        {
            this.columnDefinition = columnDefinition;
            this.direction = direction;
            this.valueExtractor = valueExtractor;
            this.items = items;
        }

        public int Compare(object x, object y)
        {
            // Nulls and rows pass this check; any other type throws instead of being ordered.
            if (!CanCompareObjects(x, y))
            {
                throw new ArgumentException("Can only sort instances of ParametricItemListItemViewModelBase<SubArticleHierarchical>.");
            }

            // The same reference returns 0 before any lookup.
            if (x == y)
            {
                return 0;
            }

            // Null orders before rows, independent of sort direction.
            if (x == null)
            {
                return -1;
            }

            if (y == null)
            {
                return 1;
            }

            var itemX = (HierarchicalSubArticleRowViewModel)x;
            var itemY = (HierarchicalSubArticleRowViewModel)y;

            // Checked before any column value and not flipped by direction, so a parent stays
            // above its descendants in both ascending and descending sorts.
            if (IsFirstParentOfLast(itemX, itemY))
            {
                return -1;
            }

            if (IsFirstParentOfLast(itemY, itemX))
            {
                return 1;
            }

            char[] separator = { '#', '¤', '|' };
            string[] itemXParts = itemX.SortString.Split(separator);
            string[] itemYParts = itemY.SortString.Split(separator);

            int commonAncestorIndex = FindCommonAncestorIndex(itemXParts, itemYParts);

            HierarchicalSubArticleRowViewModel actualParentX = itemX;
            HierarchicalSubArticleRowViewModel actualParentY = itemY;

            // Example: X "10|2|5" and Y "10|3" split into [10,2,5] and [10,3]. The shared prefix
            // length is 1, so the rows actually compared are "10|2" and "10|3", the ancestors at
            // the first differing level.
            if (itemXParts.Length > commonAncestorIndex)
            {
                actualParentX = FindNLevelParent(itemXParts, commonAncestorIndex);
            }

            if (itemYParts.Length > commonAncestorIndex)
            {
                actualParentY = FindNLevelParent(itemYParts, commonAncestorIndex);
            }

            // Thrown when a path rebuilt from a row's prefix has no matching row in items.
            if (actualParentX == null || actualParentY == null)
            {
                throw new ArgumentException("SubArticleHierarchicalSorter comparing items from two separate hierarchies");
            }

            string resultX = GetColumnValue(actualParentX);
            string resultY = GetColumnValue(actualParentY);

            // Empty or missing values sort first, and this ordering ignores direction.
            if (string.IsNullOrEmpty(resultX) && string.IsNullOrEmpty(resultY))
            {
                return 0;
            }

            if (string.IsNullOrEmpty(resultX))
            {
                return -1;
            }

            if (string.IsNullOrEmpty(resultY))
            {
                return 1;
            }

            // Ordinal comparison orders by character code, so "B" comes before "a" and "10" before
            // "9". Direction is applied only to this result.
            int comparing = Clean(CompareSimpleType(resultX, resultY));
            return CorrectOrderForDirection(comparing);
        }

        /// <summary>
        /// Returns the number of leading parts that match, which is also the index of the first
        /// differing part. For example, [10,2,5] and [10,3] give 1.
        /// </summary>
        private static int FindCommonAncestorIndex(string[] partsX, string[] partsY)
        {
            int lengthOfShortestArray = Math.Min(partsX.Length, partsY.Length);

            int commonAncestorIndex = 0;
            while (commonAncestorIndex < lengthOfShortestArray && partsX[commonAncestorIndex].Equals(partsY[commonAncestorIndex]))
            {
                commonAncestorIndex++;
            }

            return commonAncestorIndex;
        }

        private static bool CanCompareObjects(object x, object y)
        {
            return (x == null || x is HierarchicalSubArticleRowViewModel) &&
                   (y == null || y is HierarchicalSubArticleRowViewModel);
        }

        private static int CompareSimpleType(string stringOne, string stringTwo)
        {
            if (stringOne == null)
            {
                throw new ArgumentNullException("stringOne");
            }

            if (stringTwo == null)
            {
                throw new ArgumentNullException("stringTwo");
            }

            return Clean(string.CompareOrdinal(stringOne, stringTwo));
        }

        /// <summary>
        /// Normalizes any comparison result to -1, 0 or 1, so the direction flip is a plain sign
        /// change.
        /// </summary>
        private static int Clean(int value)
        {
            if (value > 0)
            {
                return 1;
            }

            if (value < 0)
            {
                return -1;
            }

            return value;
        }

        /// <summary>
        /// Joins parts 0 through commonAncestorLevel with '|', which is one part beyond the shared
        /// prefix. Returns the row with that exact SortString, or null if none exists.
        /// </summary>
        private HierarchicalSubArticleRowViewModel FindNLevelParent(
            string[] array,
            int commonAncestorLevel)
        {
            string lastParentId = string.Empty;
            for (int i = 0; i <= commonAncestorLevel; i++)
            {
                if (!string.IsNullOrEmpty(lastParentId))
                {
                    lastParentId += "|";
                }

                lastParentId += array[i];
            }

            return FindSubForId(lastParentId);
        }

        private int CorrectOrderForDirection(int input)
        {
            return this.direction == ListSortDirection.Ascending ?
                input : 
                input * -1;
        }

        /// <summary>
        /// True when one is a strict ancestor of two. It walks up from two's parent, trimming the
        /// last path segment each step, until a SortString matches or no row exists for the next
        /// prefix.
        /// </summary>
        private bool IsFirstParentOfLast(
            HierarchicalSubArticleRowViewModel one,
            HierarchicalSubArticleRowViewModel two)
        {
            HierarchicalSubArticleRowViewModel subArticle = FindParentSubForSub(two);
            while (subArticle != null)
            {
                if (subArticle.SortString.Equals(one.SortString))
                {
                    return true;
                }

                subArticle = FindParentSubForSub(subArticle);
            }

            return false;
        }

        private string GetColumnValue(HierarchicalSubArticleRowViewModel subArticle)
        {
            // The value is read through the extractor using the column's method name and
            // parameter. Null becomes an empty string, so it sorts first.
            object resultObject = this.valueExtractor.GetValue(subArticle, this.columnDefinition.MethodName, this.columnDefinition.MethodParameter);
            return resultObject != null ? resultObject.ToString() : string.Empty;
        }

        private HierarchicalSubArticleRowViewModel FindSubForId(string id)
        {
            return this.items.FirstOrDefault(sub => sub.SortString.Equals(id));
        }

        private HierarchicalSubArticleRowViewModel FindParentSubForSub(HierarchicalSubArticleRowViewModel sub)
        {
            // Expects SortString to contain '|'. The parent path is everything before the last
            // '|', e.g. "10|42|7" gives "10|42". Only the first matching row is used.
            var resultList = this.items.Where(subArticle => subArticle.SortString.Equals(sub.SortString.Substring(0, sub.SortString.LastIndexOf('|')))).AsList();

            if (!resultList.Any())
            {
                return null;
            }

            return resultList.First();
        }
    }
}
