/*
 * Picks the foreground brush for a list-view row. Red marks rows whose data is a Group flagged
 * with a quantity mismatch. Black is returned for every other case, including a null row, a row
 * without data, and data that is not a Group.
 */
using Galtenix.Components.UI.Views.Mapping;
using Frontend.Controls.WPF.HierarchicalListView;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Galtenix.Components.UI.Views.Converters
{
    public class CountMismatchForegroundColorConverter : IValueConverter
    {
        readonly SolidColorBrush defaultBrush = Brushes.Black;
        readonly SolidColorBrush countMismatchBrush = Brushes.Red;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ListViewRow listViewRow = value as ListViewRow;
            if (listViewRow == null || listViewRow.Data == null)
            {
                return defaultBrush;
            }
            Group group = listViewRow.Data as Group;
            if (group == null)
            {
                return defaultBrush;
            }
            // For a RoomGroup or SystemGroup, this flag is true whenever the modelled and planned
            // quantities differ, e.g. 3 against 2.
            if (group.IsQuantityMismatch)
            {
                return countMismatchBrush;
            }
            return defaultBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
