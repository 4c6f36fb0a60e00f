namespace Frontend.WPF.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Media;

    /// <summary>
    /// Shows an icon named by text: the text is the key of an image resource of the application,
    /// looked up through the resource locator. Empty text or an unknown key gives no image.
    /// </summary>
    [ValueConversion(typeof(string), typeof(ImageSource))]
    public class StringToImageSourceConverter : IValueConverter
    {
        public IResourceLocator ResourceLocator { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var key = value as string;
            if (string.IsNullOrEmpty(key) || ResourceLocator == null)
            {
                return null;
            }

            return ResourceLocator.TryFind<ImageSource>(key);
        }

        /// <summary>
        /// Only one-way bindings are supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
