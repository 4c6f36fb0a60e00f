/*
 * Maps a Locale to a folder name, and separately exposes the sequence AllPossibleNames.
 */
using System.Collections.Generic;

namespace Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts.localization
{
    public interface ICanResolveAddOnFolderName
    {
        IEnumerable<string> AllPossibleNames { get; }
        string GetNameFor(Locale locale);
    }
}
