/*
 * Runs RevitPluginInstaller.Main in-process and checks its output and the folders it relies on.
 * Run swaps Console.Out for a StringWriter and restores it in finally, so the output is captured
 * even when Main throws. The second test checks that both output folders carry the installer and
 * one link assembly per Revit version.
 */
using System;
using System.IO;
using System.Reflection;
using Galtenix.Tests.DataTemplates;
using Torvoza.Galtenix;
using Xunit;

namespace Galtenix.Tests.Revit
{
    // The console installer RevitPluginInstaller.Main /c (/? needs an entry assembly, which a test host has not). No Revit is installed here.
    public class RevitPluginInstallerTests
    {
        private static int Run(string arg, out string output)
        {
            var old = Console.Out;
            var sw = new StringWriter();
            Console.SetOut(sw);
            try { return RevitPluginInstaller.Main(new[] { arg }); }
            finally { Console.SetOut(old); output = sw.ToString(); }
        }

        [Fact]
        public void Check_without_an_installed_Revit_answers_No_and_exits_1()
        {
            Assert.Equal(1, Run("/c", out var output));
            Assert.Equal("Any Revit products installed? No", output.Trim());
        }

        // Install reads galtenixRevitLink_<version>.dll beside itself; the client starts RevitPluginInstaller.exe from its own folder.
        [Fact]
        public void Installer_and_client_folders_hold_the_files_the_installer_reads()
        {
            var root = CompiledCode.RepositoryRoot();
            // The test's output path, taken relative to the test project folder, is reused under
            // each folder so that both are checked in the same build configuration.
            var outDir = AppDomain.CurrentDomain.BaseDirectory.Substring(Path.Combine(root, "tests", "Galtenix.Tests").Length).Trim('/', '\\');
            foreach (var folder in new[] { "035_TorvozaGaltenix", "014_Galtenix" })
            {
                var dir = Path.Combine(root, folder, outDir);
                Assert.True(File.Exists(Path.Combine(dir, "RevitPluginInstaller.exe")), dir);
                // Each versioned link file must be an assembly named Torvoza.Galtenix.Revit.
                foreach (var version in new[] { "Rv2015", "Rv2019", "Rv2021" })
                    Assert.Equal("Torvoza.Galtenix.Revit", AssemblyName.GetAssemblyName(Path.Combine(dir, "galtenixRevitLink_" + version + ".dll")).Name);
            }
        }
    }
}
