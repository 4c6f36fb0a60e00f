using System;
using System.IO;
using System.Linq;
using Autodesk.RevitAddIns;
using Microsoft.Win32;
using Xunit;

namespace Galtenix.Tests.Revit
{
    // RevitPluginInstaller.exe installs, then /u removes, the plug-in for each Revit product set up on this
    // machine (listed under HKCU\Software\galtenix\RevitProducts for the add-in utility stand-in).
    public class RevitPluginInstallListTests
    {
        // The installer reads the plug-in files beside itself: it runs in a domain of its own, from the test folder
        // (the test host's copy of its assembly lies in a shadow folder without them).
        [Fact]
        public void Install_writes_and_uninstall_removes_the_manifest_of_each_listed_Revit()
        {
            var root = Path.Combine(Path.GetTempPath(), "galtenix-revit-" + Guid.NewGuid().ToString("N"));
            var products = Registry.CurrentUser.CreateSubKey(@"Software\galtenix\RevitProducts");
            var domain = AppDomain.CreateDomain("installer", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            var installer = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RevitPluginInstaller.exe");
            try
            {
                // 2019's add-in folder is missing: the installer writes nothing for it.
                Directory.CreateDirectory(Path.Combine(root, "2021"));
                foreach (var version in new[] { "2019", "2021" })
                {
                    using (var key = products.CreateSubKey(Path.GetFileName(root) + version))
                    {
                        key.SetValue("Name", "Autodesk Revit " + version);
                        key.SetValue("Version", version);
                        key.SetValue("AddInFolder", Path.Combine(root, version));
                    }
                }

                Assert.Equal(0, domain.ExecuteAssembly(installer, new string[0]));
                var addIn = AddInManifestUtility.GetRevitAddInManifest(Path.Combine(root, "2021", "galtenix.addin")).AddInApplications.Single();
                Assert.Equal("Torvoza.Galtenix.Revit.GaltenixRevitPlugin", addIn.FullClassName);
                Assert.EndsWith("galtenixRevitLink_Rv2021.dll", addIn.Assembly);
                Assert.False(Directory.Exists(Path.Combine(root, "2019")));

                Assert.Equal(0, domain.ExecuteAssembly(installer, new[] { "/u" }));
                Assert.Empty(Directory.GetFiles(root, "*", SearchOption.AllDirectories));
            }
            finally
            {
                AppDomain.Unload(domain);
                products.Dispose();
                using (var list = Registry.CurrentUser.OpenSubKey(@"Software\galtenix\RevitProducts", true))
                {
                    foreach (var version in new[] { "2019", "2021" })
                        list.DeleteSubKeyTree(Path.GetFileName(root) + version, false);
                }
                Directory.Delete(root, true);
            }
        }
    }
}
