/*
 * Turns an occurrence row's depth into a left margin so sub-items are indented under their
 * parents.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Desktop.Rooms.EquipmentList.Shared
{
    public class SubItemIndentationConverter : IValueConverter
    {
        private readonly Thickness nonSubItemIndentation = new Thickness(0);
        private const int LeftMarginPerIndentationLevel = 20;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return nonSubItemIndentation;

            var item = value as IOccurrenceViewModel;

            if (item == null)
                return nonSubItemIndentation;
            
            var indentation = 0;
            // Depth counts the Parent links up to a root: a child of a child gets depth 2 and a
            // left margin of 40. A top-level row, a null value or a non-occurrence value gets no
            // margin.
            while (item.Parent != null)
            {
                indentation++;
                item = item.Parent;
            }

            return new Thickness(LeftMarginPerIndentationLevel * indentation, 0, 0, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
