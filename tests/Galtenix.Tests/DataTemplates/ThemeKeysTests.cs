using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Galtenix.Tests.DataTemplates
{
    /// <summary>
    /// Every list (the client's and the plug-ins') builds its columns with 039 GridListView, which looks up a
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
            var theme = CompiledCode.Strings("Frontend.Resources.WPF", "Frontend.Resources.WPF.GaltenixApp", ".ctor", (metadata, il, i) => true)
                .Single(s => s.StartsWith(PackPrefix, StringComparison.Ordinal)).Substring(PackPrefix.Length);
            var page = Path.Combine(CompiledCode.RepositoryRoot(), "041_FrontendWPF", "Frontend.Resources.WPF", theme);
            var defined = XDocument.Load(page).Descendants()
                .Select(e => (string)e.Attribute(XName.Get("Key", XamlNamespace))).Where(k => k != null).ToList();

            Assert.NotEmpty(lookups);
            Assert.All(lookups, key => Assert.Contains(key, defined));
        }

        // A string loaded right before a call of a method named FindResource or TryFindResource.
        private static List<string> KeysPassedToFindResource(string assemblyName, string typeName)
        {
            return CompiledCode.Strings(assemblyName, typeName, null,
                (metadata, il, i) => CompiledCode.CalledName(metadata, il, i + 5)?.EndsWith("FindResource", StringComparison.Ordinal) == true);
        }
    }
}
