/*
 * Extension methods that renumber the position values of grid column definitions in place and
 * return the columns in their new order. Because they change the passed objects, the caller's own
 * sequences see the new values. DefaultPosition and CurrentPosition are handled by separate
 * methods.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;

namespace Frontend.Controls.WPF.GridListView.AddRemoveColumns
{
    public static class ColumnListExtensions
    {
        public static IEnumerable<IGridListViewColumnDefinition> OrderByDefaultPosition(this IEnumerable<IGridListViewColumnDefinition> columns)
        {
            var orderedByPos = columns.OrderBy(c => c.DefaultPosition).AsList();
            var defPos = orderedByPos.Select(col => col.DefaultPosition).ToArray();
            // If the sorted positions are already consecutive, as IsSequential judges them, the
            // list is returned unchanged; otherwise the lowest column keeps its value and the rest
            // are packed right after it.
            if (defPos.IsSequential())
            {
                return orderedByPos;
            }

            var lowestPosFirst = orderedByPos.First().DefaultPosition;
            var columnsWithoutFirst = orderedByPos.Except(new[] { orderedByPos.First() }).AsList();
            for (var currColIndex = 0; currColIndex < columnsWithoutFirst.Count(); currColIndex++)
            {
                // For example, positions 2, 5, 9 become 2, 3, 4: index 0 gets 0 + 2 + 1 = 3, and
                // index 1 gets 4.
                columnsWithoutFirst.ElementAt(currColIndex).DefaultPosition = currColIndex + lowestPosFirst + 1;
            }

            // The renumbering keeps the relative order, so the sorted list is still in position order
            // and the columns now carry the new positions.
            return orderedByPos;
        }

        public static IEnumerable<IGridListViewColumnDefinition> UpdateDefaultPositionsStartingFrom(this IEnumerable<IGridListViewColumnDefinition> columns, int startingPosition)
        {
            columns.ForEach((col, i) =>
            {
                // Positions follow enumeration order rather than the old values, so with a start
                // of 1 the columns become 1, 2, 3.
                col.DefaultPosition = i + startingPosition;
            });

            // The OrderBy is deferred, so sorting happens only when the caller enumerates the
            // result.
            return columns.OrderBy(c => c.DefaultPosition);
        }

        public static IEnumerable<IGridListViewColumnDefinition> IncreaseCurrentPositionWithOneIfOver(this IEnumerable<IGridListViewColumnDefinition> columns, int value)
        {
            foreach (var col in columns)
            {
                // This opens a gap at value; for example, value 3 turns 1, 3, 4 into 1, 4, 5,
                // leaving slot 3 free.
                if (col.CurrentPosition >= value)
                {
                    col.CurrentPosition = col.CurrentPosition + 1;
                }
            }

            return columns.OrderBy(o => o.CurrentPosition);
        }

        public static IEnumerable<IGridListViewColumnDefinition> EnsureSequentialCurrentPositionsStartingFromOne(this IEnumerable<IGridListViewColumnDefinition> columns)
        {
            // OrderBy is stable, so columns with equal positions keep their input order; for
            // example, 0, 4, 4, 7 become 1, 2, 3, 4.
            var orderedByCurrentPosition = columns.OrderBy(c => c.CurrentPosition);

            var currPosition = 0;
            foreach (var col in orderedByCurrentPosition)
            {
                currPosition++;
                col.CurrentPosition = currPosition;
            }

            // This deferred query sorts again when it is enumerated, and it yields the same order
            // because the loop assigned 1 to n in that order.
            return orderedByCurrentPosition;
        }
    }
}
