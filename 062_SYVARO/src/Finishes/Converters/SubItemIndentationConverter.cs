/*
 * Computes a row's left margin from how deeply an occurrence is nested under parent occurrences.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace SYVARO.Finishes.Converters
{
    public class SubItemIndentationConverter : IValueConverter
    {
        private const int LeftMarginPerIndentationLevel = 20;
        private readonly Thickness nonSubItemIndentation = new Thickness(0);

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return nonSubItemIndentation;
            }

            OccurrenceViewModel viewModel = value as OccurrenceViewModel;

            if (viewModel == null)
            {
                return nonSubItemIndentation;
            }

            // Counts the steps up the Parent chain, at 20 units per step. An item with a parent
            // and a grandparent gets a left margin of 40. Roots, null and values that are not
            // OccurrenceViewModel get zero.
            int levels = 0;
            while (viewModel.Parent != null)
            {
                viewModel = viewModel.Parent;
                levels++;
            }
            return new Thickness(LeftMarginPerIndentationLevel * levels, 0, 0, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
