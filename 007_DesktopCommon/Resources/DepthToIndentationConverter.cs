using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Desktop.Common.Resources
{
    /// <summary>
    /// Indents a row of a hierarchical list by its Depth, 20 pixels a level (as the equipment
    /// list's SubItemIndentationConverter does); the hierarchical number templates of the data
    /// template dictionaries use it. A value that is no int gets no indentation.
    /// </summary>
    public class DepthToIndentationConverter : IValueConverter
    {
        private const int LeftMarginPerIndentationLevel = 20;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var depth = value is int ? (int)value : 0;
            return new Thickness(LeftMarginPerIndentationLevel * Math.Max(depth, 0), 0, 0, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
