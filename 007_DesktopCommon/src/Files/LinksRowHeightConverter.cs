/*
 * A binding converter that sizes a grid row for a file's links. The row takes the remaining space
 * (one star) only when the bound FileData has linked entities and its current type is not
 * ResponsibilityFile. A null or non-FileData value, and every other case, gets an auto height, and
 * converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Domain;

namespace Desktop.Common.Files
{
    public class LinksRowHeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var fileData = value as FileData;
            if (fileData == null)
            {
                return GridLength.Auto;
            }
            if (fileData.CurrentFileType == typeof (ResponsibilityFile))
            {
                return GridLength.Auto;
            }

            return fileData.HaveRelatedEntities
                       ? new GridLength(1, GridUnitType.Star)
                       : GridLength.Auto;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
