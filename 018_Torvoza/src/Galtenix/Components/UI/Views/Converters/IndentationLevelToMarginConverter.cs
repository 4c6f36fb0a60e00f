/*
 * Turns an integer indentation level into a left-only margin of 30 units per level, so level 2
 * gives Thickness(60, 0, 0, 0).
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Galtenix.Components.UI.Views.Converters
{
    public class IndentationLevelToMarginConverter : IValueConverter
    {
        readonly int indentationPerLevel = 30;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value must be a boxed int; an unboxing cast of any other type throws
            // InvalidCastException.
            int level = (int)value;
            Thickness margin = new Thickness(level * indentationPerLevel, 0, 0, 0);
            return margin;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
