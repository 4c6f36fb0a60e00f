/*
 * Gets a thumbnail of the room with the given guid, rendered by the native add-on at pixelSize; on
 * a failed native call ReportError throws, so no image is returned.
 */
using System.Windows;
using System.Windows.Media;
using Frontend.Infrastructure.DI;

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    public class GenerateThumbnailForRoomDelegateProxy : IDiscoverableNativeMethod, ICanGenerateThumbnailForRoom
    {
        public ImageSource GenerateThumbnailForRoom(string roomGuid, Size pixelSize)
        {
            return AddOnDispatcher<ImageSource>.InvokeCallbackSafely(() =>
            {
                ImageSource imgSource;
                ErrorDescription errDesc;
                var success = Container.Instance.Get<GenerateThumbnailForRoomDelegate>().Invoke(roomGuid, pixelSize, out imgSource, out errDesc);

                return new AddOnDispatcher<ImageSource>.ResultContainer(success, imgSource, errDesc);
            });
        }
    }
}
