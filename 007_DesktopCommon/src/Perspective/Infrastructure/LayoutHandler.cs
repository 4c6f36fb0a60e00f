using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Desktop.Common.MainViews;
using Desktop.Common.Registry;
using Languages;

namespace Desktop.Common.Perspective.Infrastructure
{
    /// <summary>
    /// The pane layouts of the perspectives: the built-in ones are the entry assembly's embedded
    /// ".xml" resources (root elements Name and PerspectiveTypeName), each the default of its
    /// perspective; the user's own arrangement of a perspective is kept per project in the
    /// registry.
    /// </summary>
    public class LayoutHandler
    {
        private readonly IAssemblyProvider assemblyProvider;
        private readonly IRegistryProvider registryProvider;
        private List<Layout> layouts;

        public LayoutHandler(IAssemblyProvider assemblyProvider, IRegistryProvider registryProvider)
        {
            this.assemblyProvider = assemblyProvider;
            this.registryProvider = registryProvider;
        }

        public IEnumerable<Layout> Layouts => layouts ?? (layouts = ReadBuiltInLayouts().ToList());

        /// <summary>
        /// The built-in default of the module's perspective; without one, a layout with no
        /// arrangement, so the panes open where the docking puts them.
        /// </summary>
        public Layout ReadLayoutFile(IPerspectiveModule module)
        {
            return Layouts.FirstOrDefault(l => l.ForPerspective == module.ModuleType && l.IsDefaultForType)
                   ?? new Layout(module.Title, module.ModuleType, string.Empty, true);
        }

        /// <summary>
        /// The arrangement the user saved for the perspective, under the default layout's name;
        /// null when none is saved.
        /// </summary>
        public Layout ReadUserPreferredLayout(IPerspectiveModule module, Layout defaultLayout)
        {
            var xml = registryProvider.ReadString(KeyFor(module.ModuleType));
            if (string.IsNullOrEmpty(xml))
            {
                return null;
            }

            return new Layout(defaultLayout?.Name ?? module.Title, module.ModuleType, xml, false);
        }

        public void SaveUserLayout(Layout layout)
        {
            if (layout == null)
            {
                return;
            }

            registryProvider.WriteString(KeyFor(layout.ForPerspective), layout.Xml);
        }

        private static Registry.Registry.Key KeyFor(ModuleType perspective)
        {
            return new Registry.Registry.Key("layout-" + perspective, false);
        }

        private IEnumerable<Layout> ReadBuiltInLayouts()
        {
            var assembly = assemblyProvider.GetEntryAssembly();
            if (assembly == null)
            {
                yield break;
            }

            foreach (var resourceName in assembly.GetManifestResourceNames().Where(r => r.EndsWith(".xml")))
            {
                var xml = ReadResource(assembly, resourceName);
                var root = XDocument.Parse(xml).Root;
                var typeName = root?.Element("PerspectiveTypeName")?.Value;
                if (typeName == null || !global::System.Enum.TryParse(typeName, out ModuleType perspective))
                {
                    continue;
                }

                yield return new Layout(Language.GetLang(root.Element("Name")?.Value ?? typeName), perspective, xml, true);
            }
        }

        private static string ReadResource(Assembly assembly, string resourceName)
        {
            using (var stream = assembly.GetManifestResourceStream(resourceName))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
