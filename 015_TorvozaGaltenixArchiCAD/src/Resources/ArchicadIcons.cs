/*
 * Exposes the icon resource key for a new favorite as a fixed string.
 */
namespace Torvoza.Galtenix.ArchiCAD.Resources
{
    internal static class ArchicadIcons
    {
        internal static string NewFavoriteIcon => "NewFavoriteIcon";
    }
}
