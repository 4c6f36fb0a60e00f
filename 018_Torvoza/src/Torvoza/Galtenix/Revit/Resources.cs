using System.Resources;

namespace Torvoza.Galtenix.Revit
{
    /// <summary>
    /// The plug-in's resource accessor (the class a .resx generates), written from its caller: Cloud/RoomMarker
    /// writes RoomMarker, the room-marker family (.rfa), to a temp file and loads it. The family file itself is
    /// not in the tree, so no resource is embedded: reading it throws MissingManifestResourceException.
    /// </summary>
    internal static class Resources
    {
        private static readonly ResourceManager resourceManager =
            new ResourceManager("Torvoza.Galtenix.Revit.Resources", typeof(Resources).Assembly);

        internal static byte[] RoomMarker
        {
            get { return (byte[])resourceManager.GetObject("RoomMarker"); }
        }
    }
}
