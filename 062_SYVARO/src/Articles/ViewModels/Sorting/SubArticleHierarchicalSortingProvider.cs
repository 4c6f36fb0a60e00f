/*
 * Orders hierarchical sub-article rows so each row stays below its ancestors while siblings are
 * ranked by the chosen column. The provider hands its Items to every comparer it creates, and the
 * comparer searches that collection for rows by SortString. Each SortString is treated as a path
 * whose part before the final '|' names the parent row. Compare first puts ancestors before
 * descendants. Otherwise it lifts both rows to the children of their deepest shared ancestor and
 * compares those by column value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.ColumnValueExtractors;
using SYVARO.Articles.ViewModels.Rows;

namespace SYVARO.Articles.ViewModels.Sorting
{
    public class SubArticleHierarchicalSorterProvider : DependencyObject, ICustomSorterProvider
    {
        public IEnumerable<HierarchicalSubArticleRowViewModel> Items { get; set; }

        public IComparer SetupComparer(IGridListViewColumnDefinition columnDefinition, ListSortDirection direction)
        {
            // Each call builds a new comparer bound to the current Items that reads column values
            // by reflection.
            return new SubArticleHierarchicalSorter(columnDefinition, direction, new ReflectionValueExtractor(), Items);
        }
    }

    public class SubArticleHierarchicalSorter : IComparer
    {
        private readonly IGridListViewColumnDefinition columnDefinition;

        private readonly ListSortDirection direction;

        private readonly IEnumerable<HierarchicalSubArticleRowViewModel> items;

        private readonly IColumnValueExtractor valueExtractor;

        public SubArticleHierarchicalSorter(IGridListViewColumnDefinition columnDefinition,
                                            ListSortDirection direction,
                                            IColumnValueExtractor valueExtractor,
                                            IEnumerable<HierarchicalSubArticleRowViewModel> items)
        {
            this.columnDefinition = columnDefinition;
            this.direction        = direction;
            this.valueExtractor   = valueExtractor;
            this.items            = items;
        }

        public int Compare(object x, object y)
        {
            if (!CanCompareObjects(x, y))
            {
                throw new ArgumentException("Can only sort instances of ParametricItemListItemViewModelBase<SubArticleHierarchical>.");
            }

            // Reference equality covers two nulls as well as the same row.
            if (x == y)
            {
                return 0;
            }

            if (x == null)
            {
                return -1;
            }

            if (y == null)
            {
                return 1;
            }

            var               xRow      = (HierarchicalSubArticleRowViewModel)x;
            var               yRow      = (HierarchicalSubArticleRowViewModel)y;
            const string      separator = "#";
            const string      delimiter = "¤";
            const string      subSeparator = "|";
            string[]          separators = new string[] { separator, delimiter, subSeparator };

            // An ancestor always precedes its descendant, and this result is not flipped by the
            // sort direction.
            if (IsFirstParentOfLast(xRow, yRow))
            {
                return -1;
            }
            if (IsFirstParentOfLast(yRow, xRow))
            {
                return 1;
            }

            // Segments are split on any of #, ¤ and |, so all three act as path separators.
            string[] partsX = xRow.SortString.Split(separators, StringSplitOptions.None);
            string[] partsY = yRow.SortString.Split(separators, StringSplitOptions.None);

            // For "1|2|3" against "1|4" the parts are [1,2,3] and [1,4], so the shared prefix
            // length is 1.
            int commonAncestorIndex = FindCommonAncestorIndex(partsX, partsY);

            var compareX = xRow;
            var compareY = yRow;

            // Continuing that example, FindNLevelParent joins the parts up to index 1, giving
            // "1|2" for x and "1|4" for y, and those two sibling rows are compared instead of the
            // originals.
            if (partsX.Length > commonAncestorIndex)
            {
                compareX = FindNLevelParent(partsX, commonAncestorIndex);
            }

            if (partsY.Length > commonAncestorIndex)
            {
                compareY = FindNLevelParent(partsY, commonAncestorIndex);
            }

            if(compareX == null || compareY == null)
            {
                // A null here means a joined path matched no row in items.
                throw new ArgumentException("SubArticleHierarchicalSorter comparing items from two separate hierarchies");
            }

            var valueX = GetColumnValue(compareX);
            var valueY = GetColumnValue(compareY);

            // Empty values are placed first before the direction is applied, so they stay at the
            // top in descending order too.
            if (string.IsNullOrEmpty(valueX) && string.IsNullOrEmpty(valueY))
            {
                return 0;
            }

            if (string.IsNullOrEmpty(valueX))
            {
                return -1;
            }

            if (string.IsNullOrEmpty(valueY))
            {
                return 1;
            }

            // The ordinal result, clamped to -1, 0 or 1, is negated only for descending order.
            var result = Clean(CompareSimpleType(valueX, valueY));
            return CorrectOrderForDirection(result);
        }

        private static int FindCommonAncestorIndex(string[] partsX, string[] partsY)
        {
            var min                   = Math.Min(partsX.Length, partsY.Length);
            var commonAncestorIndex   = 0;

            // Counts the leading segments that match exactly and stops at the shorter array's
            // length.
            for (; commonAncestorIndex < min && partsX[commonAncestorIndex].Equals(partsY[commonAncestorIndex]); ++commonAncestorIndex)
            {
            }

            return commonAncestorIndex;
        }

        private static bool CanCompareObjects(object x, object y)
        {
            return (x == null || x is HierarchicalSubArticleRowViewModel)
                   && (y == null || y is HierarchicalSubArticleRowViewModel);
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

        private HierarchicalSubArticleRowViewModel FindNLevelParent(string[] array, int commonAncestorLevel)
        {
            string searchFor = string.Empty;

            // Joins array[0..commonAncestorLevel] with '|' only, so the lookup matches only rows
            // whose SortString uses '|' between those segments.
            for (int i = 0; i <= commonAncestorLevel; ++i)
            {
                if (!string.IsNullOrEmpty(searchFor))
                {
                    searchFor += "|";
                }

                searchFor += array[i];
            }

            return FindSubForId(searchFor);
        }

        private int CorrectOrderForDirection(int input)
        {
            if (direction == ListSortDirection.Ascending)
            {
                return input;
            }

            return input * (-1);
        }

        private bool IsFirstParentOfLast(HierarchicalSubArticleRowViewModel one, HierarchicalSubArticleRowViewModel two)
        {
            // Walks upward from two, one level at a time, until a parent's SortString equals one's
            // or no parent row is found.
            var parrentOfY = FindParentSubForSub(two);

            while (parrentOfY != null)
            {

                if (parrentOfY.SortString.Equals(one.SortString))
                {
                    return true;
                }
                parrentOfY = FindParentSubForSub(parrentOfY);
            }
            return false;
        }

        private string GetColumnValue(HierarchicalSubArticleRowViewModel subArticle)
        {
            var value = valueExtractor.GetValue(subArticle, columnDefinition.MethodName, columnDefinition.MethodParameter);

            // Null column values become empty strings, which Compare then orders first.
            if (value != null)
            {
                return value.ToString();
            }

            return string.Empty;
        }

        private HierarchicalSubArticleRowViewModel FindSubForId(string id)
        {
            return items.FirstOrDefault(sub => sub.SortString.Equals(id));
        }
        

        private HierarchicalSubArticleRowViewModel FindParentSubForSub(HierarchicalSubArticleRowViewModel sub)
        {
            // The parent's SortString is this row's SortString cut at its last '|'; for "1|2|3"
            // that is "1|2". A SortString without '|' makes LastIndexOf return -1, and Substring
            // then throws ArgumentOutOfRangeException.
            var subs = items.Where(subArticle => subArticle.SortString.Equals(sub.SortString.Substring(0, sub.SortString.LastIndexOf('|'))));

            if (!subs.Any())
            {
                return null;
            }

            return subs.First();
        }
    }
}
