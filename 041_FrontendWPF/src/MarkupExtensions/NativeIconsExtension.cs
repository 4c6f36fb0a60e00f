/*
 * XAML markup extension that returns an icon loaded by its key from Resources.dll through
 * BitmapExtensions.LoadNativeIcon. Any exception during loading is swallowed and null is returned,
 * so a missing icon leaves the target empty instead of propagating an error.
 */
using System;
using System.Windows.Markup;
using System.Windows.Media;

using Frontend.Infrastructure.Images;

namespace Frontend.WPF.MarkupExtensions {
    [MarkupExtensionReturnType(typeof(ImageSource))]
    public class NativeIconsExtension : MarkupExtension {
        readonly string key;
        public NativeIconsExtension(string key) {
            this.key = key;
        }
        public override object ProvideValue(IServiceProvider serviceProvider) {
            try {
                return Frontend.Infrastructure.Images.BitmapExtensions.LoadNativeIcon(key, 16, "Resources.dll");
            } catch {
                return null;
            }
        }
    }
}
