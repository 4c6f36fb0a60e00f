/*
 * Fetches a thumbnail of the named favorite at the requested pixel size from the native add-on and
 * returns the ImageSource it produces; ReportError throws when the native call reports failure.
 */
using System.Windows;
using System.Windows.Media;
using Frontend.Infrastructure.DI;

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    public class GenerateThumbnailForFavoriteDelegateProxy : IDiscoverableNativeMethod, ICanGenerateThumbnailForFavorite
    {
        public ImageSource GenerateThumbnailForFavorite(string favoriteName, Size pixelSize)
        {
            return AddOnDispatcher<ImageSource>.InvokeCallbackSafely(() =>
            {
                ImageSource imgSource;
                ErrorDescription errDesc;
                var success = Container.Instance.Get<GenerateThumbnailForFavoriteDelegate>().Invoke(favoriteName, pixelSize, out imgSource, out errDesc);

                return new AddOnDispatcher<ImageSource>.ResultContainer(success, imgSource, errDesc);
            });
        }
    }
}
