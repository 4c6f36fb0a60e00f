/*
 * Declares rendering a room's thumbnail at a given pixel size as a WPF ImageSource; the native
 * delegate returns it through out thumbnail.
 */
using System.Windows;
using System.Windows.Media;

namespace Torvoza.Galtenix.ArchiCAD
{
    public interface ICanGenerateThumbnailForRoom
    {
        ImageSource GenerateThumbnailForRoom(string roomGuid, Size pixelSize);
    }
}

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    public delegate bool GenerateThumbnailForRoomDelegate(string roomGuid, Size pixelSize, out ImageSource thumbnail, out ErrorDescription errDesc);
}
