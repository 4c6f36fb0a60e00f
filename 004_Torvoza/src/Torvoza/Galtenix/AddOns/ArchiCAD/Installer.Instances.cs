namespace Torvoza.Galtenix.AddOns.ArchiCAD
{
  using System.Collections.Generic;
  using System.Linq;
  using System.Security.Cryptography;
  using System.Text.RegularExpressions;
  using Infrastructure.Syntax;
  using Microsoft.Win32;
  using Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts;

  /// <summary>
  /// The installer's instances: every installation of a supported product and version found under
  /// Software\GRAPHISOFT, with the add-on folder the files are copied to.
  /// </summary>
  public partial class Installer
  {
    private Installer(RegistryKey graphisoftKey)
    {
      this.encryptionTool = MD5.Create();
      this.acInstances = new List<ArchiCadInstanceInfo>();
      foreach (string product in SupportedProducts)
      {
        using (RegistryKey productKey = graphisoftKey.OpenSubKey(product))
        {
          if (productKey == null)
          {
            continue;
          }

          ICanGetAddOnFolderPath folderPaths = GetAddOnFolderPathImplFactory.Build(productKey);
          foreach (string instanceName in productKey.GetSubKeyNames())
          {
            // The version is the first number of the instance name ("... 17.0.0 ..."); other
            // versions have no add-on to install.
            string version = SupportedVersions.FirstOrDefault(v => Regex.Match(instanceName, @"\d+").Value == v);
            if (version == null)
            {
              continue;
            }

            Result<string> addOnFolder = folderPaths.GetAddOnFolderPath(instanceName);
            var instance = new ArchiCadInstanceInfo(instanceName, addOnFolder.ValueOrDefault(), product == "ArchiCAD-64", version, this.encryptionTool);
            if (!addOnFolder.HasValue)
            {
              Maybe<string> homeFolder = folderPaths.GetHomeFolderPath(instanceName);
              instance.Exception = new AddOnFolderNotFound(homeFolder.HasValue ? homeFolder.Value : addOnFolder.Exception);
            }

            this.acInstances.Add(instance);
          }
        }
      }
    }
  }
}
