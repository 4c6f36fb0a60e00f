using System.Collections.Generic;

namespace Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts.localization
{
    /// <summary>
    /// The names an add-on folder has in a home folder (Installer.PossibleAddOnFolderNames). The
    /// program names no language-specific folder, so each locale resolves to the first of them.
    /// </summary>
    public class AddOnFolderNamesRegister : ICanResolveAddOnFolderName
    {
        public static readonly AddOnFolderNamesRegister Instance = new AddOnFolderNamesRegister();

        public IEnumerable<string> AllPossibleNames => Installer.PossibleAddOnFolderNames;

        public string GetNameFor(Locale locale)
        {
            return Installer.PossibleAddOnFolderNames[0];
        }
    }
}
