using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using System.Resources;
using Torvoza.Galtenix.ArchiCAD.Configuration;
using Xunit;

namespace Galtenix.Tests.DataTemplates
{
    /// <summary>
    /// At the ArchiCAD start (A1) GaltenixHandler creates GaltenixArchiCadApplication, whose constructor merges the
    /// add-in's own icon dictionary by an absolute pack URI; a URI whose assembly is not loadable or names no compiled
    /// page throws there. The type holds WPF fields Mono can't load, so the URI is read from the constructor's IL, as
    /// StartDictionariesTests does for the client's dictionaries.
    /// </summary>
    public class PlugInPackUriTests
    {
        private const string PackPrefix = "pack://application:,,,/";

        [Fact]
        public void The_ArchiCAD_application_merges_a_compiled_page_of_an_assembly_the_build_names_so()
        {
            var uris = ConstructorStrings(typeof(ArchicadConfiguration).Assembly, "Torvoza.Galtenix.ArchiCAD.GaltenixArchiCadApplication")
                .Where(s => s.StartsWith(PackPrefix, StringComparison.Ordinal)).ToList();

            Assert.NotEmpty(uris);
            foreach (var uri in uris)
            {
                var rest = uri.Substring(PackPrefix.Length);
                var split = rest.IndexOf(";component/", StringComparison.Ordinal);
                var target = rest.Substring(0, split);
                var page = rest.Substring(split + ";component/".Length);
                var baml = page.Substring(0, page.Length - ".xaml".Length).ToLowerInvariant() + ".baml";

                var pages = new List<string>();
                using (var stream = Assembly.Load(target).GetManifestResourceStream(target + ".g.resources"))
                using (var reader = new ResourceReader(stream))
                {
                    var entries = reader.GetEnumerator();
                    while (entries.MoveNext())
                    {
                        pages.Add((string)entries.Key);
                    }
                }

                Assert.Contains(baml, pages);
            }
        }

        private static List<string> ConstructorStrings(Assembly assembly, string typeName)
        {
            var strings = new List<string>();
            using (var pe = new PEReader(File.OpenRead(assembly.Location)))
            {
                var metadata = pe.GetMetadataReader();
                var type = metadata.TypeDefinitions.Select(metadata.GetTypeDefinition)
                    .Single(t => metadata.GetString(t.Namespace) + "." + metadata.GetString(t.Name) == typeName);
                foreach (var method in type.GetMethods().Select(metadata.GetMethodDefinition).Where(m => metadata.GetString(m.Name) == ".ctor"))
                {
                    var il = pe.GetMethodBody(method.RelativeVirtualAddress).GetILBytes();
                    for (var i = 0; i + 4 < il.Length; i++)
                    {
                        // ldstr (0x72) takes a user-string token (table 0x70).
                        if (il[i] == 0x72 && il[i + 4] == 0x70)
                        {
                            strings.Add(metadata.GetUserString(MetadataTokens.UserStringHandle(BitConverter.ToInt32(il, i + 1) & 0xFFFFFF)));
                        }
                    }
                }
            }

            return strings;
        }
    }
}
