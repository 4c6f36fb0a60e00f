using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Galtenix.Tests.DataTemplates
{
    /// <summary>
    /// The Revit plug-in's start (026 GaltenixRevitPlugin.OnStartup; its change-list button's switch alike)
    /// builds its ribbon buttons' images through RevitIconHelper, whose lookup (GaltenixRevitApplication.FindResource) throws for a key the host's dictionaries
    /// lack, so one missing icon stops the start and no ribbon is built. The helper casts each resource to a Viewbox
    /// and adds an overlay into the icon's Canvas. WPF can't load under Mono: the names are read from the plug-in's
    /// IL (strings passed to RevitIconHelper's Get*Icon), the dictionaries from GaltenixRevitApplication's
    /// constructor IL, and their entries from the XAML.
    /// </summary>
    public class RibbonIconKeysTests
    {
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";
        private const string PresentationNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        [Fact]
        public void The_Revit_start_finds_each_ribbon_icon_as_an_unshared_Viewbox_of_a_Canvas()
        {
            var names = new[] { "OnStartup", "StartStopChangeList" }.SelectMany(method => StringsBeforeCall("Torvoza.Galtenix.Revit.GaltenixRevitPlugin", method,
                called => called.StartsWith("RevitIconHelper.Get", StringComparison.Ordinal) && called.EndsWith("Icon", StringComparison.Ordinal))).ToList();
            var pages = StringsBeforeCall("Torvoza.Galtenix.Revit.GaltenixRevitApplication", ".ctor", called => true)
                .Where(s => s.EndsWith(".xaml", StringComparison.Ordinal));
            var entries = pages
                .SelectMany(page => XDocument.Load(Path.Combine(CompiledCode.RepositoryRoot(), "041_FrontendWPF", "Frontend.Resources.WPF", page)).Root.Elements())
                .Where(e => e.Attribute(XName.Get("Key", XamlNamespace)) != null)
                .ToDictionary(e => (string)e.Attribute(XName.Get("Key", XamlNamespace)));

            Assert.Contains("RoomIcon", names);
            Assert.Contains("ChangeListIcon", names);
            Assert.All(names.Distinct(), name =>
            {
                Assert.True(entries.ContainsKey(name), name + " is no key of the dictionaries the Revit host loads");
                var entry = entries[name];
                Assert.Equal(XName.Get("Viewbox", PresentationNamespace), entry.Name);
                Assert.Equal("False", (string)entry.Attribute(XName.Get("Shared", XamlNamespace)));
                Assert.Equal(XName.Get("Canvas", PresentationNamespace), entry.Elements().Single().Name);
            });
        }

        // Each string loaded in the method by ldstr whose next call (a string argument or two in between) the filter takes.
        private static List<string> StringsBeforeCall(string typeName, string methodName, Func<string, bool> takeCall)
        {
            return CompiledCode.Strings("Torvoza.Galtenix.Revit", typeName, methodName, (metadata, il, i) =>
            {
                var next = i + 5;
                while (next + 4 < il.Length && il[next] == 0x72 && il[next + 4] == 0x70)
                {
                    next += 5;
                }

                var called = CompiledCode.CalledName(metadata, il, next);
                return called != null && takeCall(called);
            });
        }
    }
}
