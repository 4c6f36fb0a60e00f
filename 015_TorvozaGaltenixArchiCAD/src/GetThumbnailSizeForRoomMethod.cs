/*
 * Declares getting a room thumbnail's pixel Size from a maximum image width, returned natively
 * through out thumbnailPixelSize.
 */
using System.Windows;

namespace Torvoza.Galtenix.ArchiCAD
{
    public interface ICanGetThumbnailSizeForRoom
    {
        Size GetThumbnailSizeForRoom(string roomId, float maxImageWidth);
    }
}

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    public delegate bool GetThumbnailSizeForRoomDelegate(string roomGuid, float maxImageWidth, out Size thumbnailPixelSize, out ErrorDescription errDesc);
}
