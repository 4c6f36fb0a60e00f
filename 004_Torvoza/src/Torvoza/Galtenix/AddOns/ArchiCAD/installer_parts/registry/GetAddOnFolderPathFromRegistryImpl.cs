/*
 * Reads the add-on folder path of one instance from the product key, at the "Actual Path" value of
 * the instance's "Add-On Manager" subkey.
 */
namespace Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts.registry
{
  using Infrastructure.Syntax;
  using Microsoft.Win32;

  internal class GetAddOnFolderPathFromRegistryImpl
  {
    private readonly RegistryKey productKey;
    public GetAddOnFolderPathFromRegistryImpl(RegistryKey productKey)
    {
      this.productKey = productKey;
    }
    public Maybe<string> GetAddOnFolderPath(string acInstanceName)
    {
      var productInstance = productKey.OpenSubKey(acInstanceName);
      // A missing "Add-On Manager" subkey gives null through ?., and an absent value casts to
      // null; a value that is not a string makes the cast throw.
      var value = (string)productInstance.OpenSubKey("Add-On Manager")?.GetValue("Actual Path");
      return Maybe.AThingOrNull(value);
    }
  }
}
