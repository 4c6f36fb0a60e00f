/*
 * Colours a row's text Firebrick when its data is a Group whose IsMismatch flag is set. Black is
 * used otherwise, and also for a null row, a row without data and non-Group data. It is separate
 * from the quantity check, so a row can carry either flag on its own.
 */
using Galtenix.Components.UI.Views.Mapping;
using Frontend.Controls.WPF.HierarchicalListView;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Galtenix.Components.UI.Views.Converters
{
    public class TypeMismatchForegroundColorConverter : IValueConverter
    {
        readonly SolidColorBrush defaultBrush = Brushes.Black;
        readonly SolidColorBrush mismatchBrush = Brushes.Firebrick;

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
            // For rooms, the room mapper passes true to the group constructor only for a
            // LinkedWithMismatchRoomGroup.
            if (group.IsMismatch)
            {
                return mismatchBrush;
            }
            return defaultBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
