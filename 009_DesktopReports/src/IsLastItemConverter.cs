/*
 * A WPF value converter that tells whether a TreeViewItem is the last container in its owning
 * ItemsControl. Input that is not a TreeViewItem, or an item with no owning control, gives false,
 * and ConvertBack always returns false.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace Desktop.Reports
{
    public class IsLastItemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var item = value as TreeViewItem;
            if (item == null)
            {
                return false;
            }

            var itemsControl = ItemsControl.ItemsControlFromItemContainer(item);
            if (itemsControl == null)
            {
                return false;
            }

            // Compares the container's generated index with the item count minus one; for example,
            // with three items the third container has index 2, which equals 3 - 1, so the result
            // is true.
            return itemsControl.ItemContainerGenerator.IndexFromContainer(item) == itemsControl.Items.Count - 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return false;
        }
    }
}
