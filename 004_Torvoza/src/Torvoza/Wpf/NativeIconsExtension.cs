/*
 * A XAML markup extension that turns a key into a 16-pixel icon loaded from Resources.dll.
 */
namespace Torvoza.Wpf
{
    using Frontend.Infrastructure.Images;
    using System;
    using System.Windows.Markup;
    using System.Windows.Media;

    [MarkupExtensionReturnType(typeof(ImageSource))]
    public class NativeIconsExtension : MarkupExtension
    {
        private readonly string key;

        public NativeIconsExtension(string key)
        {
            this.key = key;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            try
            {
                return BitmapExtensions.LoadNativeIcon(key, 16, "Resources.dll");
            }
            catch
            {
                // Any loading failure gives null, so the markup shows no image instead of
                // throwing.
                return null;
            }

        }
    }
}
