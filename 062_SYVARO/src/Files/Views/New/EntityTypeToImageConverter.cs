/*
 * One-way WPF converter that maps an entity type string to an icon image from IconManager, with
 * the generic file image as the fallback for anything it does not recognise.
 */
using Frontend.WPF.Icons;
using System;
using System.Globalization;
using System.Windows.Data;

namespace SYVARO.Files.Views.New
{
    public class EntityTypeToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string entityType = value as string;

            // Null, empty or non-string values get the generic file image.
            if (string.IsNullOrEmpty(entityType))
            {
                return IconManager.GetFileImage("File32");
            }

            // Comparisons are ordinal and case-sensitive, so "article" falls through to the file
            // image.
            if (entityType.Equals("Article"))
            {
                return IconManager.GetArticleImage("Article32");
            }

            if (entityType.Equals("Product"))
            {
                return IconManager.GetProductImage("Product32");
            }

            // Projects get the same file image as unknown types.
            if (entityType.Equals("Project"))
            {
                return IconManager.GetFileImage("File32");
            }

            if (entityType.Equals("Room"))
            {
                return IconManager.GetRoomImage("Room32");
            }

            if (entityType.Equals("System"))
            {
                return IconManager.GetSystemImage("System");
            }

            return IconManager.GetFileImage("File32");
        }

        /// <summary>
        /// Icons cannot be turned back into type names, so binding back always throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
