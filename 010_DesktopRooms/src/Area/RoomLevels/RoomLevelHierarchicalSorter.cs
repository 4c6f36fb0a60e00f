/*
 * Compares room level rows for a grid column sort while keeping the level tree intact. An ancestor
 * precedes its descendants. Rows in different branches are ordered by the column values of their
 * ancestors that are siblings under the deepest shared ancestor. The tree is read from each row's
 * SortString, whose parts are separated by '#', '¤' or '|', and parent rows are found by
 * SortString in the item list given to the constructor. Column values are compared as ordinal
 * strings and then flipped for a descending sort.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.ColumnValueExtractors;
using Infrastructure.Extensions;

namespace Desktop.Rooms.Area.RoomLevels
{
    public class RoomLevelHierarchicalSorter : IComparer
    {
        private readonly IGridListViewColumnDefinition columnDefinition;
        private readonly ListSortDirection direction;
        private readonly IColumnValueExtractor valueExtractor;       
        private readonly IEnumerable<RoomLevelRowViewModelBase> items;

        public RoomLevelHierarchicalSorter(IGridListViewColumnDefinition columnDefinition, ListSortDirection direction, IColumnValueExtractor valueExtractor, IEnumerable<RoomLevelRowViewModelBase> items)
        {
            this.columnDefinition = columnDefinition;
            this.direction = direction;
            this.valueExtractor = valueExtractor;
            this.items = items;
        }

        public int Compare(object x, object y)
        {
            // A non-null argument of any other type is rejected with an exception.
            if (!CanCompareObjects(x, y))
            {
                throw new ArgumentException("Can only sort instances of ParametricItemListItemViewModelBase<RoomLevelRowViewModel>.");
            }
            if (x == y)
            {
                return 0;
            }
            if (x == null)
            {
                return CorrectOrderForDirection(-1);
            }
            if (y == null)
            {
                return CorrectOrderForDirection(-1);
            }
            var xLevel = (RoomLevelRowViewModelBase)x;
            var yLevel = (RoomLevelRowViewModelBase)y;

            // An ancestor always sorts before its descendants in either direction.
            if (IsFirstParentOfLast(xLevel, yLevel))
            {
                return -1;
            }
            if (IsFirstParentOfLast(yLevel, xLevel))
            {
                return +1;
            }
            var xLevelIds = xLevel.SortString.Split(new[] { "#", "¤", "|" }, StringSplitOptions.None);
            var yLevelIds = yLevel.SortString.Split(new[] { "#", "¤", "|" }, StringSplitOptions.None);
            // For x 'A|B|C' and y 'A|D' the parts are [A,B,C] and [A,D]; they differ at index 1,
            // so the rows actually compared are 'A|B' and 'A|D'.
            var commonAncestorIndex = FindCommonAncestorIndex(xLevelIds, yLevelIds);
            RoomLevelRowViewModelBase xLevelToCompare = xLevel;
            RoomLevelRowViewModelBase yLevelToCompare = yLevel;
            if (xLevelIds.Length > commonAncestorIndex)
            {
                xLevelToCompare = FindNLevelParent(xLevelIds, commonAncestorIndex);
            }
            if (yLevelIds.Length > commonAncestorIndex)
            {
                yLevelToCompare = FindNLevelParent(yLevelIds, commonAncestorIndex);
            }
            // A branch row that cannot be found means the two SortStrings do not lead to rows in
            // the same item list.
            if (xLevelToCompare == null || yLevelToCompare == null)
            {
                throw new ArgumentException("RoomLevelHierarchicalSorter comparing items from two separate hierarchies");
            }
            var xValue = GetColumnValue(xLevelToCompare);
            var yValue = GetColumnValue(yLevelToCompare);

            // Empty values sort first in an ascending sort and last in a descending one; two empty
            // values count as equal.
            if (string.IsNullOrEmpty(xValue) && string.IsNullOrEmpty(yValue))
            {
                return 0;
            }
            if (string.IsNullOrEmpty(xValue))
            {
                return CorrectOrderForDirection(-1);
            }
            if (string.IsNullOrEmpty(yValue))
            {
                return CorrectOrderForDirection(+1);
            }
            // Ordinal comparison treats numbers as text, so '10' sorts before '9'.
            var compareResult = Clean(CompareSimpleType(xValue, yValue));
            return CorrectOrderForDirection(compareResult);
        }
        /// <summary>
        /// Counts the equal leading parts; the count is also the index of the first differing part.
        /// </summary>
        private static int FindCommonAncestorIndex(string[] partsX, string[] partsY)
        {
            var maxIndex = Math.Min(partsX.Length, partsY.Length);
            var index = 0;
            while (index < maxIndex)
            {
                if (!partsX[index].Equals(partsY[index]))
                {
                    break;
                }
                index++;
            }
            return index;
        }
        private static bool CanCompareObjects(object x, object y)
        {
            return (x == null || x is RoomLevelRowViewModelBase) && (y == null || y is RoomLevelRowViewModelBase);
        }      
        private static int CompareSimpleType(string stringOne, string stringTwo)
        {
            if (stringOne == null) { throw new ArgumentNullException("stringOne"); }
            if (stringTwo == null) { throw new ArgumentNullException("stringTwo"); }
            var result = 0;
            result = string.CompareOrdinal(stringOne, stringTwo);

            return Clean(result);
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
        private RoomLevelRowViewModelBase FindNLevelParent(string[] array, int commonAncestorLevel)
        {
            var id = string.Empty;
            // Rejoins parts 0 through commonAncestorLevel with '|', giving the SortString of the
            // ancestor at that depth.
            for (var i = 0; i <= commonAncestorLevel; i++)
            {
                if (!string.IsNullOrEmpty(id))
                {
                    id += "|";
                }
                id += array[i];
            }
            return FindLevelForId(id);
        }
        private int CorrectOrderForDirection(int input)
        {
            if (direction == ListSortDirection.Descending)
            {
                return input * -1;
            }
            return input;
        }
       

        /// <summary>
        /// Walks upward from twoVm's parent and returns true as soon as an ancestor's SortString
        /// equals oneVm's.
        /// </summary>
        private bool IsFirstParentOfLast(RoomLevelRowViewModelBase oneVm, RoomLevelRowViewModelBase twoVm)
        {
            var parentLevel = FindParentLevelForLevel(twoVm);
            while (parentLevel != null)
            {
                if (parentLevel.SortString.Equals(oneVm.SortString))
                {
                    return true;
                }
                parentLevel = FindParentLevelForLevel(parentLevel);
            }
            return false;
        }
        private string GetColumnValue(RoomLevelRowViewModelBase rowVm)
        {

            // Without a column definition every value is empty, so rows in different branches
            // compare as equal.
            if (this.columnDefinition == null) { return string.Empty; }
            var value = this.valueExtractor.GetValue(rowVm, this.columnDefinition.MethodName, this.columnDefinition.MethodParameter);
            if (value == null) { return string.Empty; }
            return value.ToString();
        }
        private RoomLevelRowViewModelBase FindLevelForId(string id)
        {
            return items.FirstOrDefault(level => level.SortString.Equals(id));
        }
        private RoomLevelRowViewModelBase FindParentLevelForLevel(RoomLevelRowViewModelBase rowVm)
        {
            // The parent is the item whose SortString equals the text before the last '|', for
            // example 'A|B' for 'A|B|C'.
            var levels = items.Where(level => level.SortString.Equals(GetParentPart(rowVm.SortString)));
            if (!levels.Any())
            {
                return null;
            }
            return levels.First();
        }
        private string GetParentPart(string sortString)
        {
            if (sortString.IsNullOrEmpty()) { return null; }
            var lastParentIndexOf = sortString.LastIndexOf('|');
            // A SortString without '|' gives an empty parent part, so a top-level row's parent is
            // whichever item has an empty SortString, if any.
            if (lastParentIndexOf < 0) { return string.Empty; }
            return sortString.Substring(0, lastParentIndexOf);
        }
    }
}
