/*
 * Builds a GetAddOnFolderPathImpl whose registry lookups all read from the one productKey passed
 * in. Three registry readers bound to that key supply, for an instance name, the add-on folder
 * path, the home folder path and the locale as delegates. These are passed in with the folder-name
 * register and delegates over Path.Combine and Directory.Exists.
 */
namespace Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts
{
  using Microsoft.Win32;
  using System.IO;

  public static class GetAddOnFolderPathImplFactory
  {
    public static ICanGetAddOnFolderPath Build(RegistryKey productKey)
    {
      var folderNames = Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts.localization.AddOnFolderNamesRegister.Instance;
      var getAddOnFolderPathFromRegistry = new GetAddOnFolderPathFromRegistry(new Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts.registry.GetAddOnFolderPathFromRegistryImpl(productKey).GetAddOnFolderPath);
      var getHomeFolderPathFromRegistry = new GetHomeFolderPathFromRegistry(new Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts.registry.GetHomeFolderPathFromRegistryImpl(productKey).GetHomeFolderPath);
      var getLocalization = new GetLocalization(new Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts.registry.GetLocaleFromRegistryImpl(productKey).GetLocale);
      // The implementation receives path joining and the folder existence check as delegates
      // rather than calling Path and Directory itself.
      var pathCombine = new PathCombine((home, childFolder) => Path.Combine(home, childFolder));
      var directoryExists = new DirectoryExists(path => Directory.Exists(path));
      return new Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts.GetAddOnFolderPathImpl(folderNames, getAddOnFolderPathFromRegistry, getHomeFolderPathFromRegistry, getLocalization, pathCombine, directoryExists);
    }
  }
}
