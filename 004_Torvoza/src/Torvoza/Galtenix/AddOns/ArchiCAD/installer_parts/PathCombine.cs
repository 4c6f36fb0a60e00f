/*
 * Declares a delegate that joins a home path and a child folder name into one string.
 */
namespace Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts
{
    public delegate string PathCombine(string home, string childFolder);
}
