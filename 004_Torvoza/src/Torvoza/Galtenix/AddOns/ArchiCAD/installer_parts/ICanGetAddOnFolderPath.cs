/*
 * Pairs two lookups per instance name: the home folder path as a Maybe, and the add-on folder path
 * as a Result.
 */
using Infrastructure.Syntax;

namespace Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts
{
    public interface ICanGetAddOnFolderPath
    {
        Maybe<string> GetHomeFolderPath(string acInstanceName);
        Result<string> GetAddOnFolderPath(string acInstanceName);
    }
}
