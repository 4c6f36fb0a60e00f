/*
 * One-way WPF converter that sizes a grid row from a FileData. The row takes a star share of the
 * free space when the file has any linked articles, occurrences, products, rooms or systems, and
 * otherwise sizes to its content.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using SYVARO.Files.ViewModels.Dialog;

namespace SYVARO.Files.Views.New.Converters
{
    public class LinksRowHeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var fileData = value as FileData;

            // A null value or a value that is not a FileData also gets Auto.
            if (fileData == null)
            {
                return GridLength.Auto;
            }

            // The check stops at the first collection that has an item.
            if (fileData.Articles.Any() ||
                fileData.Occurrences.Any() ||
                fileData.Products.Any() ||
                fileData.Rooms.Any() ||
                fileData.Systems.Any())
            {
                return new GridLength(1, GridUnitType.Star);
            }

            return GridLength.Auto;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
