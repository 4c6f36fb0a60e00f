/*
 * Asks the native add-on for the base size of a room thumbnail limited by maxImageWidth and
 * returns the Size it writes out; ReportError throws when the call fails.
 */
using System.Windows;
using Frontend.Infrastructure.DI;

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    public class GetThumbnailSizeForRoomDelegateProxy : IDiscoverableNativeMethod, ICanGetThumbnailSizeForRoom
    {
        public Size GetThumbnailSizeForRoom(string roomGuid, float maxImageWidth)
        {
            return AddOnDispatcher<Size>.InvokeCallbackSafely(() =>
            {
                Size imgBaseSize;
                ErrorDescription errDesc;
                var success = Container.Instance.Get<GetThumbnailSizeForRoomDelegate>().Invoke(roomGuid, maxImageWidth, out imgBaseSize, out errDesc);

                return new AddOnDispatcher<Size>.ResultContainer(success, imgBaseSize, errDesc);
            });
        }
    }
}
