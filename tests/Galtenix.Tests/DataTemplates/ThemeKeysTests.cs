using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using System.Xml.Linq;
using Xunit;

namespace Galtenix.Tests.DataTemplates
{
    /// <summary>
    /// Every list (D5-D12, and the plug-ins' lists) builds its columns with 039 GridListView, which looks up a
    /// sort glyph and a header style by key in the resources around it; a missing glyph makes the column
    /// throw and a missing style leaves the header blank. Those keys must be in the theme page that 041's
    /// GaltenixApp merges and the plug-in hosts load. WPF can't load under Mono, so the test reads
    /// the keys GridListView passes to (Try)FindResource from its IL, the theme's pack URI from GaltenixApp's
    /// IL, and that page's x:Keys from its XAML.
    /// </summary>
    public class ThemeKeysTests
    {
        private const string PackPrefix = "pack://application:,,,/Frontend.Resources.WPF;component/";
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";

        [Fact]
        public void GridListViewLookupsAreKeysOfTheMergedTheme()
        {
            var lookups = KeysPassedToFindResource("Frontend.Controls.WPF", "Frontend.Controls.WPF.GridListView.GridListView");
            var theme = LoadedStrings("Frontend.Resources.WPF", "Frontend.Resources.WPF.GaltenixApp", ".ctor")
                .Single(s => s.StartsWith(PackPrefix, StringComparison.Ordinal)).Substring(PackPrefix.Length);
            var page = Path.Combine(RepositoryRoot(), "041_FrontendWPF", "Frontend.Resources.WPF", theme);
            var defined = XDocument.Load(page).Descendants()
                .Select(e => (string)e.Attribute(XName.Get("Key", XamlNamespace))).Where(k => k != null).ToList();

            Assert.NotEmpty(lookups);
            Assert.All(lookups, key => Assert.Contains(key, defined));
        }

        // A string loaded right before a call of a method named FindResource or TryFindResource.
        private static List<string> KeysPassedToFindResource(string assemblyName, string typeName)
        {
            return Scan(assemblyName, typeName, null, (metadata, il, i) =>
                i + 9 < il.Length && (il[i + 5] == 0x28 || il[i + 5] == 0x6F)
                && CalledName(metadata, BitConverter.ToInt32(il, i + 6)).EndsWith("FindResource", StringComparison.Ordinal));
        }

        private static List<string> LoadedStrings(string assemblyName, string typeName, string methodName)
        {
            return Scan(assemblyName, typeName, methodName, (metadata, il, i) => true);
        }

        private static List<string> Scan(string assemblyName, string typeName, string methodName, Func<MetadataReader, byte[], int, bool> take)
        {
            var strings = new List<string>();
            using (var pe = new PEReader(File.OpenRead(Assembly.Load(assemblyName).Location)))
            {
                var metadata = pe.GetMetadataReader();
                var type = metadata.TypeDefinitions.Select(metadata.GetTypeDefinition)
                    .Single(t => metadata.GetString(t.Namespace) + "." + metadata.GetString(t.Name) == typeName);
                foreach (var method in type.GetMethods().Select(metadata.GetMethodDefinition)
                    .Where(m => m.RelativeVirtualAddress != 0 && (methodName == null || metadata.GetString(m.Name) == methodName)))
                {
                    var il = pe.GetMethodBody(method.RelativeVirtualAddress).GetILBytes();
                    for (var i = 0; i + 4 < il.Length; i++)
                    {
                        // ldstr (0x72) takes a user-string token (table 0x70).
                        if (il[i] == 0x72 && il[i + 4] == 0x70 && take(metadata, il, i))
                        {
                            strings.Add(metadata.GetUserString(MetadataTokens.UserStringHandle(BitConverter.ToInt32(il, i + 1) & 0xFFFFFF)));
                        }
                    }
                }
            }

            return strings;
        }

        private static string CalledName(MetadataReader metadata, int token)
        {
            var handle = MetadataTokens.EntityHandle(token);
            switch (handle.Kind)
            {
                case HandleKind.MemberReference:
                    return metadata.GetString(metadata.GetMemberReference((MemberReferenceHandle)handle).Name);
                case HandleKind.MethodDefinition:
                    return metadata.GetString(metadata.GetMethodDefinition((MethodDefinitionHandle)handle).Name);
                default:
                    return string.Empty;
            }
        }

        private static string RepositoryRoot()
        {
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                if (Directory.Exists(Path.Combine(dir.FullName, "041_FrontendWPF")))
                {
                    return dir.FullName;
                }
            }

            throw new DirectoryNotFoundException("041_FrontendWPF not found above " + AppDomain.CurrentDomain.BaseDirectory);
        }
    }
}
