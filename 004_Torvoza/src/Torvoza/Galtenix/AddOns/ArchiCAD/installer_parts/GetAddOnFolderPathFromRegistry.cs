/*
 * Declares a lookup as a delegate: an instance name in, an optional path string out as Maybe.
 */
using Infrastructure.Syntax;

namespace Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts
{
    public delegate Maybe<string> GetAddOnFolderPathFromRegistry(string acInstanceName);
}
