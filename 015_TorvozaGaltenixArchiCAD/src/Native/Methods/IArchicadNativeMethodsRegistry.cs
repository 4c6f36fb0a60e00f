/*
 * Declares creating a favorite from an element instance, creating an instance from a favorite in a
 * zone, and rendering a favorite's thumbnail as a WPF ImageSource. Each interface has a native
 * delegate that adds an ErrorDescription out parameter and returns a bool.
 */
namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    public interface ICanCreateFavoriteFromInstance
    {
        bool CreateFavoriteFromInstance(string elemGuid, string favoriteName);
    }

    public delegate bool CreateFavoriteFromInstanceDelegate(string elemGuid, string favoriteName, out ErrorDescription errDesc);

    public interface ICanCreateInstanceFromFavorite
    {
        bool CreateInstanceFromFavorite(string favoriteName, string zoneGuid, string promptString, out string instanceGuid);
    }

    /// <summary>
    /// The new instance's GUID comes back through out instanceGuid, and zoneGuid and promptString
    /// go in next to the favorite name.
    /// </summary>
    public delegate bool CreateInstanceFromFavoriteDelegate(string favoriteName, string zoneGuid, string promptString, out string instanceGuid, out ErrorDescription errDesc);

    public interface ICanGenerateThumbnailForFavorite
    {
        System.Windows.Media.ImageSource GenerateThumbnailForFavorite(string favoriteName, System.Windows.Size pixelSize);
    }

    public delegate bool GenerateThumbnailForFavoriteDelegate(string favoriteName, System.Windows.Size pixelSize, out System.Windows.Media.ImageSource thumbnail, out ErrorDescription errDesc);
}
