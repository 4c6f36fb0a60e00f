/*
 * Orders grid rows of comparison view models by the value shown in one column, in the chosen
 * direction. Each comparison reads the column definition: image columns and columns without a
 * method name sort by the row's status code, while other columns call the named method by
 * reflection on both rows, passing the column's parameter. Objects that are not rows compare as
 * equal.
 */
using System.Collections;
using System.ComponentModel;
using Desktop.Common.Occurrences.ExternalComparison.Rows.RowImplementations;
using Frontend.Controls.WPF.GridListView;
using Infrastructure.Helpers;

namespace Desktop.Common.Occurrences.ExternalComparison
{
    public class OccurrenceComparisonSorter : IComparer
    {
        private readonly IGridListViewColumnDefinition def;

        private readonly ListSortDirection direction;

        public OccurrenceComparisonSorter(IGridListViewColumnDefinition def, ListSortDirection direction)
        {
            this.def = def;
            this.direction = direction;
        }

        public int Compare(object x, object y)
        {
            if (!CanCompareObjects(x, y))
            {
                // Returning 0 treats non-row objects as equal to everything, so they get no
                // defined order.
                return 0;
            }

            var xRow = x as BaseRowViewModel;
            var yRow = y as BaseRowViewModel;
            if (xRow == null || yRow == null)
            {
                return 0;
            }

            object xValue;
            object yValue;

            if (this.def.DataFormat == ListViewColumnDataFormat.ImageSource || this.def.MethodName == null)
            {
                xValue = xRow.StatusCode;
                yValue = yRow.StatusCode;
            }
            else
            {
                xValue = ReflectionHelper.InvokeMethod<object>(xRow, this.def.MethodName, new object[] { this.def.MethodParameter });
                yValue = ReflectionHelper.InvokeMethod<object>(yRow, this.def.MethodName, new object[] { this.def.MethodParameter });
            }

            // Comparer.Default places null before any value and throws ArgumentException when
            // neither value implements IComparable.
            var result = Comparer.Default.Compare(xValue, yValue);

            // Negating flips the order for descending sorts, for example 1 becomes -1.
            return this.direction == ListSortDirection.Descending ? result * -1 : result;
        }

        private static bool CanCompareObjects(object x, object y)
        {
            return x is BaseRowViewModel && y is BaseRowViewModel;
        }
    }
}
