/*
 * Orders occurrence rows for grid sorting by building an order string for each row and comparing
 * the two strings. Template rows use their stored OrderId. Room rows join article number, room
 * occurrence id and the column's value, and a sub-occurrence uses its parent's string as a prefix.
 * The sort direction then flips the sign of the result.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Text;
using Domain;
using Frontend.Controls.WPF.GridListView;
using Infrastructure.Helpers;
using SYVARO.Finishes;

namespace SYVARO.Occurrences.Sorting
{
    public class HierarchicalOccurrenceViewModelSorter : IComparer 
    {
        private readonly IGridListViewColumnDefinition colDef;
        private readonly ListSortDirection direction;

        public HierarchicalOccurrenceViewModelSorter(IGridListViewColumnDefinition def, ListSortDirection direction)
        {
            this.colDef = def;
            this.direction = direction;
        }

        public int Compare(object x, object y)
        {
            // String-format columns and columns without a method name report every pair as equal.
            if (colDef.DataFormat == ListViewColumnDataFormat.String || colDef.MethodName == null)
            {
                return 0;
            }

            object a;
            object b;

            if (this.CanCompareObjects(x, y))
            {
                var occA = (OccurrenceViewModel)x;
                var occB = (OccurrenceViewModel)y;
                a = BuildCustomOrderString(occA, colDef);
                b = BuildCustomOrderString(occB, colDef);
            }
            else
            {
                // Anything other than two OccurrenceViewModels throws instead of being compared.
                throw new ArgumentException("Only Occurrence ViewModels can be sorted");
            }

            // A null order string, which a template's OrderId can produce, sorts before any
            // string. These early returns skip the direction flip, so nulls come first in both
            // directions.
            if (a == null && b == null)
            {
                return 0;
            }

            if (a == null)
            {
                return -1;
            }

            if (b == null)
            {
                return 1;
            }

            int result = CompareSimpleType(a, b);

            if (this.direction == ListSortDirection.Descending)
            {
                return result * -1;
            }
            else
            {
                return result;
            }
        }

        private static int CompareSimpleType(object object1, object object2)
        {
            if (object2 == null)
            {
                throw new ArgumentNullException("object2");
            }

            // Both values are strings here, so this ends in String.CompareTo, which compares
            // culture-sensitively.
            IComparable simpleObject1 = object1 as IComparable;
            if (simpleObject1 == null)
            {
                throw new ArgumentNullException("object1");
            }

            return simpleObject1.CompareTo(object2);
        }

        private bool CanCompareObjects(object x, object y)
        {
            return (x is OccurrenceViewModel) && (y is OccurrenceViewModel);
        }

        private string BuildCustomOrderString(OccurrenceViewModel occurrenceViewModel, IGridListViewColumnDefinition columnDefinition)
        {
            // Dispatches on the runtime type to the matching overload; other OccurrenceViewModel
            // subclasses throw.
            if (occurrenceViewModel is RoomTemplateOccurrenceViewModel)
            {
                return BuildCustomOrderString((RoomTemplateOccurrenceViewModel)occurrenceViewModel, columnDefinition);
            }

            if (occurrenceViewModel is RoomOccurrenceViewModel)
            {
                return BuildCustomOrderString((RoomOccurrenceViewModel)occurrenceViewModel, columnDefinition);
            }

            throw new ArgumentException("Wrong type of view model given");
        }

        private string BuildCustomOrderString(RoomTemplateOccurrenceViewModel occurrenceViewModel, IGridListViewColumnDefinition columnDefinition)
        {
            // The cast requires a template row's item to be a TemplateOccurrence. Its OrderId is
            // used unchanged, without the column value.
            return ((TemplateOccurrence)occurrenceViewModel.Item).OrderId;
        }
        
        private string BuildCustomOrderString(RoomOccurrenceViewModel occurrenceViewModel, IGridListViewColumnDefinition columnDefinition)
        {
            StringBuilder result = new StringBuilder();

            // A sub-occurrence needs its Parent set; with a null Parent the type dispatch throws
            // ArgumentException.
            if (occurrenceViewModel.Item.IsSubOccurrence)
            {
                result.Append(this.BuildCustomOrderString(occurrenceViewModel.Parent, columnDefinition));
                // The parent's trailing ':' is swapped for a direction-specific character. For
                // example, parent "A1:7:x:" gives child "A1:7:x:y:" when ascending, which extends
                // the parent's string, and "A1:7:x#y:" when descending, where '#' has a lower
                // character code than ':'.
                result[result.Length - 1] = this.direction == ListSortDirection.Ascending ? ':' : '#';
            }
            else
            {
                // Top-level key: article number, then room occurrence id, each followed by ':'.
                // For example, article A1 in room occurrence 7 starts "A1:7:".
                result.Append(occurrenceViewModel.Item.Article.Number);
                result.Append(":");

                result.Append(occurrenceViewModel.RoomOccurrence.Id);
                result.Append(":");
            }

            // Calls the column's method by name on the row, passing the column's single parameter.
            // A null or empty result falls back to the room occurrence id.
            object parameterResult = ReflectionHelper.InvokeMethod<object>(occurrenceViewModel, columnDefinition.MethodName, new object[] { columnDefinition.MethodParameter });

            if (parameterResult == null || string.IsNullOrEmpty(parameterResult.ToString()))
            {
                result.Append(occurrenceViewModel.RoomOccurrence.Id);
            }
            else
            {
                result.Append(parameterResult);
            }

            result.Append(":");

            return result.ToString();
        }
    }
}
