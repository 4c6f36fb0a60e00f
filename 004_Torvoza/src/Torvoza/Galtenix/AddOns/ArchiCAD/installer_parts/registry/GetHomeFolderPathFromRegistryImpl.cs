namespace Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts.registry
{
  using System.Linq;
  using Infrastructure.Syntax;
  using Microsoft.Win32;

  internal class GetHomeFolderPathFromRegistryImpl
  {
    private const string UNINSTALL_PATH = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
    private readonly RegistryKey productKey;
    public GetHomeFolderPathFromRegistryImpl(RegistryKey productKey)
    {
      this.productKey = productKey;
    }
    /// <summary>
    /// The install location Windows keeps for the program whose display name is the instance name;
    /// Nothing for a missing instance subkey or when no such program is registered.
    /// </summary>
    public Maybe<string> GetHomeFolderPath(string acInstanceName)
    {
      using (var productInstance = productKey.OpenSubKey(acInstanceName))
      using (var uninstall = Registry.LocalMachine.OpenSubKey(UNINSTALL_PATH))
      {
        if (productInstance == null || uninstall == null)
        {
          return Maybe<string>.Nothing;
        }

        var location = uninstall.GetSubKeyNames()
          .Select(name => uninstall.OpenSubKey(name))
          .Where(program => program != null && (program.GetValue("DisplayName") as string) == acInstanceName)
          .Select(program => program.GetValue("InstallLocation") as string)
          .FirstOrDefault(path => !string.IsNullOrEmpty(path));
        return Maybe.AThingOrNull(location);
      }
    }
  }
}
