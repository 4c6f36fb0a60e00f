extern alias client;
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Xunit;

namespace Galtenix.Tests.Client
{
    public class AppUpdateInstallTests
    {
        // D2: the client's update run (AppUpdater.DoUpdateAppAsync) fetches the newer release's package from the
        // update location into the install folder's packages, unpacks it as that version's app folder and records
        // it in packages\RELEASES, so the next check finds nothing newer.
        [Fact]
        public void The_update_run_installs_the_newer_release_as_its_app_folder()
        {
            var location = Path.Combine(Path.GetTempPath(), "galtenix-install-" + Guid.NewGuid().ToString("N"));
            var install = Path.Combine(location, "galteNix");
            Directory.CreateDirectory(Path.Combine(install, "packages"));
            using (var package = new Ionic.Zip.ZipFile())
            {
                package.AddEntry("lib/net45/galteNix.exe", "version 1.5.2");
                package.Save(Path.Combine(location, "galteNix-1.5.2-full.nupkg"));
            }
            File.WriteAllText(Path.Combine(location, "RELEASES"), "0A1B galteNix-1.4.0-full.nupkg 100\n0A1C galteNix-1.5.2-full.nupkg 100\n");
            File.WriteAllText(Path.Combine(install, "packages", "RELEASES"), "0A1B galteNix-1.4.0-full.nupkg 100\n");
            var updaterType = typeof(client::Galtenix.Client.WCF.WcfServiceProvider).Assembly.GetType("Galtenix.Client.AppUpdater", true);
            var updater = (IDisposable)Activator.CreateInstance(updaterType, new object[] { new[] { "galteNix.exe", "-autoupdate" } });
            try
            {
                var run = (Task<Squirrel.ReleaseEntry>)updaterType.GetMethod("DoUpdateAppAsync", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(updater, new object[] { new Squirrel.UpdateManager(location, "galteNix", location) });
                Assert.Equal(new Version(1, 5, 2), run.Result.Version);

                Assert.True(File.Exists(Path.Combine(install, "packages", "galteNix-1.5.2-full.nupkg")));
                Assert.Equal("version 1.5.2", File.ReadAllText(Path.Combine(install, "app-1.5.2", "galteNix.exe")));
                Assert.Empty(new Squirrel.UpdateManager(location, "galteNix", location).CheckForUpdate().Result.ReleasesToApply);
            }
            finally
            {
                updater.Dispose();
                Directory.Delete(location, true);
            }
        }
    }
}
