/*
 * Declares a pluggable path check: a path string in, a bool out.
 */
namespace Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts
{
    public delegate bool DirectoryExists(string path);
}
