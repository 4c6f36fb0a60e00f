/*
 * Base comparer for sorting grid list view rows. Compare orders nulls itself, passes non-null
 * pairs to the derived DoCompareItems, and negates the result unless the direction is ascending.
 * Derived sorters also get helpers for ordering nulls, deciding whether a data format is sortable,
 * replacing a null cell value with a per-format default, and culture-aware comparison with a
 * string fallback.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;

namespace Frontend.Controls.WPF.GridListView
{
    public abstract class GridListViewSorterBase : System.Collections.IComparer
    {
        protected abstract int DoCompareItems(object x, object y);

        protected GridListViewSorterBase(ListSortDirection direction)
        {
            Direction = direction;
        }

        protected ListSortDirection Direction { get; }

        public int Compare(object x, object y)
        {
            var compareResult = CompareItems(x, y);

            /*Reverse the result if we are sorting in toward DESCending order*/
            if (Direction != ListSortDirection.Ascending)
            {
                // Negation flips every result, including the null ordering. In descending order a
                // null row therefore gets 1 instead of -1 and sorts after non-null rows.
                return -compareResult;
            }
            
            return compareResult;
        }

        protected int? NullCompareChecks(object x, object y)
        {
            // This is a reference test, so two nulls or the same object compare as equal before
            // either null check runs.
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

            return null;
        }

        /// <summary>
        /// Color editor and image columns are not sortable; any format not listed here is.
        /// </summary>
        protected bool IsSortable(ListViewColumnDataFormat dataFormat)
        {
            if (dataFormat != ListViewColumnDataFormat.EditableColor 
                && dataFormat != ListViewColumnDataFormat.ImageSource)
            {
                return true;
            }

            return false;
        }

        protected object CoalesceToDefault(object value, ListViewColumnDataFormat type)
        {
            if (value != null)
            {
                return value;
            }

            // Formats without a case here, such as EditableColor and ImageSource, still yield
            // null. For example, a null Integer cell becomes 0 and then compares normally against
            // other integers.
            switch (type)
            {
                case ListViewColumnDataFormat.Boolean:
                    return false;
                case ListViewColumnDataFormat.Integer:
                    return 0;
                case ListViewColumnDataFormat.Numeric:
                case ListViewColumnDataFormat.Currency:
                    return 0.0M;
                case ListViewColumnDataFormat.Text:
                case ListViewColumnDataFormat.Color:
                case ListViewColumnDataFormat.EditableText:
                    return string.Empty;
                case ListViewColumnDataFormat.Date:
                case ListViewColumnDataFormat.DateTime:
                    return DateTime.MinValue;
            }

            return null;
        }
 
        protected int CompareObjects(object x, object y)
        {
            // Uses the current UI culture, so string order follows the user's interface language.
            var comparer = new System.Collections.Comparer(CultureInfo.CurrentUICulture);

            try
            {
                return comparer.Compare(x, y);
            }
            catch (ArgumentException)
            {
                // Comparer throws ArgumentException when the values cannot be compared directly,
                // such as an int against a string. Comparing their string forms still gives an
                // order: 5 against "10" becomes "5" against "10".
                return comparer.Compare(Convert.ToString(x), Convert.ToString(y));
            }
        }

        private int CompareItems(object x, object y)
        {

            /* Deal with null values */
            var nullChecks = NullCompareChecks(x, y);
            if (nullChecks.HasValue)
            {
                return nullChecks.Value;
            }

            return DoCompareItems(x, y);
        }
    }
}
