using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using Xunit;

namespace Galtenix.Tests.DataTemplates
{
    /// <summary>
    /// At start the client's BootStrapper merges the dictionaries of every IHaveResourceDictionariesToRegister
    /// into the application's resources; a pack URI that names no compiled page throws there. WPF can't
    /// load under Mono (nor a type whose methods name its types), so the test reads the URI each registrator's
    /// GetDictionaries hands on from its IL and looks for that page in the named assembly's compiled resources. The
    /// ArchiCAD start likewise: GaltenixHandler creates GaltenixArchiCadApplication, whose constructor merges the
    /// add-in's own icon dictionary from the assembly its URI names (015 builds as dalveTro.dll).
    /// </summary>
    public class StartDictionariesTests
    {
        private const string PackPrefix = "pack://application:,,,/";

        [Theory]
        [InlineData("Desktop.Common", "Desktop.Common.Resources.ResourceDictionaryRegistration")]
        [InlineData("Desktop.Rooms", "Desktop.Rooms.Resources.RoomResourceDictionaries")]
        [InlineData("Desktop.Systems", "Desktop.Systems.Lists.ComponentListResourceDictionaryRegistrator")]
        [InlineData("dalveTro", "Torvoza.Galtenix.ArchiCAD.GaltenixArchiCadApplication", ".ctor")]
        public void EachRegisteredDictionaryIsACompiledPage(string assemblyName, string registratorName, string methodName = "GetDictionaries")
        {
            var uris = CompiledCode.Strings(assemblyName, registratorName, methodName, (metadata, il, i) => true)
                .Where(s => s.StartsWith(PackPrefix, StringComparison.Ordinal)).ToList();

            Assert.NotEmpty(uris);
            foreach (var uri in uris)
            {
                // "/Desktop.Rooms;component/Resources/RDRoomDataTemplates.xaml" -> assembly and page path.
                var rest = uri.Substring(PackPrefix.Length);
                var target = rest.Substring(0, rest.IndexOf(";component/", StringComparison.Ordinal));
                var page = rest.Substring(rest.IndexOf(";component/", StringComparison.Ordinal) + ";component/".Length);
                var baml = page.Substring(0, page.Length - ".xaml".Length).ToLowerInvariant() + ".baml";

                Assert.Contains(baml, CompiledPages(target));
            }
        }

        private static List<string> CompiledPages(string assemblyName)
        {
            var pages = new List<string>();
            using (var stream = Assembly.Load(assemblyName).GetManifestResourceStream(assemblyName + ".g.resources"))
            using (var reader = new ResourceReader(stream))
            {
                var entries = reader.GetEnumerator();
                while (entries.MoveNext())
                {
                    pages.Add((string)entries.Key);
                }
            }

            return pages;
        }
    }
}
