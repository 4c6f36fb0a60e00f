using System;
using System.IO;
using Torvoza.Galtenix;
using Xunit;

namespace Galtenix.Tests.Revit
{
    // Job T2: the console installer RevitPluginInstaller.Main /c (/? needs an entry assembly, which a test host has not). No Revit is installed here.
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
    }
}
